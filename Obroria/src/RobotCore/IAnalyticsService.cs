using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;

namespace Obroria.RobotCore
{
    /// <summary>
    /// The two TrackEvent overloads differ only in value type, so TrackEvent(c, a, null, null) is
    /// ambiguous and will not compile; cast the null. Likewise, TrackError(ex, null) matches both
    /// the properties overload and the attachments overload. Attachments use the AppCenter Crashes
    /// ErrorAttachmentLog type.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Init();

        /// <summary>
        /// Tracks the page view.
        /// </summary>
        /// <param name="pageName">Name of the page.</param>
        void TrackPageView(string pageName);

        /// <summary>
        /// Tracks the event.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="action">The action.</param>
        /// <param name="label">The label.</param>
        /// <param name="value">The value (integer).</param>
        void TrackEvent(string eventCategory, string action, string label = null, long? value = null);

        /// <summary>
        /// Tracks the event.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="action">The action.</param>
        /// <param name="label">The label.</param>
        /// <param name="value">The value (string)</param>
        void TrackEvent(string category, string action, string label, string value);

        /// <summary>
        /// Tracks a custom error event and sends the crash report via the platform provider.
        /// This method will attempt to send the crash report from the next app session if no network connectivity is available at the moment.
        /// </summary>
        /// <param name="exception">The exception.</param>
        void TrackError(System.Exception exception);

        /// <summary>
        /// Tracks a custom error event and sends the crash report via the platform provider.
        /// This method will attempt to send the crash report from the next app session if no network connectivity is available at the moment.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="properties">The custom properties.</param>
        void TrackError(System.Exception exception, Dictionary<string, string> properties);

        /// <summary>
        /// Tracks an error event and sends the error along with any attachments
        /// allocated via the platform provider.
        /// This method will attempt to send the crash report from the next app session if no network connectivity is available at the moment.
        /// </summary>
        void TrackError(Exception exception, ErrorAttachmentLog[] errorAttachments);

        /// <summary>
        /// Tracks an error event and sends the error along with any attachments
        /// allocated via the platform provider.
        /// This method will attempt to send the crash report from the next app session if no network connectivity is available at the moment.
        /// </summary>
        /// <param name="properties">The custom properties.</param>
        void TrackError(Exception exception, Dictionary<string, string> properties, ErrorAttachmentLog[] errorAttachments);
    }
}
