/*
 * Forwards errors, events and page views from the shared app code to App Center (Crashes and
 * Analytics), and sends events and page views to the Adobe ACPCore SDK as well. Each Track method
 * starts a new thread for the SDK calls and returns at once, so callers never wait and never get a
 * result or exception back. Exceptions inside that thread are caught and written to
 * StructuredLogger instead. Init only switches App Center Analytics on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Com.Adobe.Marketing.Mobile;
using Obroria.RobotCore;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using StructuredLogging;

namespace Obroria.Droid.Analytics
{
    using Analytics = Microsoft.AppCenter.Analytics.Analytics;

    public class AnalyticsService : IAnalyticsService
    {
        public void Init()
        {
            // The task from SetEnabledAsync is not awaited, so Init can return before enabling
            // completes.
            Analytics.SetEnabledAsync(true);
        }

        public void TrackError(Exception exception)
        {
            // A fresh thread per call keeps SDK work off the caller's thread; the closure captures
            // the exception and reads it when the thread runs.
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    Crashes.TrackError(exception);
                }
                catch(Exception e)
                {
                    StructuredLogger.Error("Unable to track the error: " + e, StructuredLogging.StructuredLog.SLogProductFamily.PfUnknown,
                    StructuredLogging.StructuredLog.SLogSubComponent.MobApp);
                }
            })).Start();
        }

        /// <summary>
        /// The overloads differ only in which extras go with the error: properties, attachments, or
        /// both.
        /// </summary>
        public void TrackError(Exception exception, Dictionary<string, string> properties)
        {
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    Crashes.TrackError(exception, properties);
                }
                catch(Exception e)
                {
                    StructuredLogger.Error("Unable to track the error: " + e, StructuredLogging.StructuredLog.SLogProductFamily.PfUnknown,
                    StructuredLogging.StructuredLog.SLogSubComponent.MobApp);
                }
            })).Start();
        }

        public void TrackError(Exception exception, ErrorAttachmentLog[] errorAttachments)
        {
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Null is passed for properties so that only the attachments go with the
                    // error.
                    Crashes.TrackError(exception, null, errorAttachments);
                }
                catch (Exception e)
                {
                    StructuredLogger.Error("Unable to track the error: " + e, StructuredLogging.StructuredLog.SLogProductFamily.PfUnknown,
                        StructuredLogging.StructuredLog.SLogSubComponent.MobApp);
                }
            })).Start();
        }

        public void TrackError(Exception exception, Dictionary<string, string> properties, ErrorAttachmentLog[] errorAttachments)
        {
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    Crashes.TrackError(exception, properties, errorAttachments);
                }
                catch(Exception e)
                {
                    StructuredLogger.Error("Unable to track the error: " + e, StructuredLogging.StructuredLog.SLogProductFamily.PfUnknown,
                    StructuredLogging.StructuredLog.SLogSubComponent.MobApp);
                }
            })).Start();
        }

        /// <summary>
        /// Both SDKs get the same data: the action as the event name, one property keyed by
        /// category with the label as its value, and one property under the fixed key "value". A
        /// null label or value becomes an empty string, e.g. ("Robot","Start",null,"3") sends Start
        /// with {Robot:"", value:"3"}. A null category, or a category equal to "value", makes the
        /// dictionary initializer throw, and the catch logs that.
        /// </summary>
        public void TrackEvent(string category, string action, string label, string value)
        {
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    Analytics.TrackEvent(action, new Dictionary<string, string>
                    {
                        { category, label ?? string.Empty },
                        { "value", value ?? string.Empty }
                    });

                    ACPCore.TrackAction(action, new Dictionary<string, string>
                    {
                        { category, label ?? string.Empty },
                        { "value", value ?? string.Empty }
                    });
                }
                catch (Exception e)
                {
                    StructuredLogger.Error("Unable to track the event: " + e, StructuredLogging.StructuredLog.SLogProductFamily.PfUnknown,
                        StructuredLogging.StructuredLog.SLogSubComponent.MobApp);
                }
            })).Start();
        }

        /// <summary>
        /// Unlike the string overload, the "value" key is only added when a value is given, e.g. 42
        /// adds "value":"42". With the default null, only the category property is sent.
        /// </summary>
        public void TrackEvent(string category, string action, string label = null, long? value = null)
        {
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    var labelValue = label ?? string.Empty;

                    if (value == null)
                    {
                        Analytics.TrackEvent(action, new Dictionary<string, string>
                        {
                            { category, labelValue }
                        });

                        ACPCore.TrackAction(action, new Dictionary<string, string>()
                        {
                            { category, labelValue }
                        });
                    }
                    else
                    {
                        Analytics.TrackEvent(action, new Dictionary<string, string>
                        {
                            { category, labelValue },
                            { "value", value.Value.ToString() }
                        });

                        ACPCore.TrackAction(action, new Dictionary<string, string>()
                        {
                            { category, labelValue },
                            { "value", value.Value.ToString() }
                        });
                    }
                }
                catch (Exception e)
                {
                    StructuredLogger.Error("Unable to track the event: " + e, StructuredLogging.StructuredLog.SLogProductFamily.PfUnknown,
                        StructuredLogging.StructuredLog.SLogSubComponent.MobApp);
                }
            })).Start();
        }

        public void TrackPageView(string pageName)
        {
            // Null, empty or whitespace names are dropped before any thread starts.
            if (string.IsNullOrWhiteSpace(pageName))
            {
                return;
            }

            new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Both SDKs get the name with " was visited." appended, e.g. "Home" becomes
                    // "Home was visited.". App Center records it as an event with no properties,
                    // and Adobe records it as a state with an empty context.
                    Analytics.TrackEvent($"{pageName} was visited.");
#pragma warning disable 618
                    // Warning 618 (use of an obsolete member) is disabled around this call only.
                    ACPCore.TrackState($"{pageName} was visited.", new Dictionary<string, string>());
#pragma warning restore 618
                }
                catch (Exception e)
                {
                    StructuredLogger.Error("Unable to track the event: " + e, StructuredLogging.StructuredLog.SLogProductFamily.PfUnknown,
                        StructuredLogging.StructuredLog.SLogSubComponent.MobApp);
                }
            })).Start();
        }
    }
}
