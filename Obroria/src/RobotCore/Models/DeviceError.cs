/*
 * Builds display text for a device error code: the code, banner, title and message are looked up
 * by base model number and code through the app's string provider. Both constructors normalise an
 * empty code to the no-error code "E0" and then call Init, which leaves the text fields null for
 * that code. Any lookup failure is written to the console and swallowed, so a DeviceError is
 * always produced even without text.
 */
using System;
using StructuredLogging;
using StructuredLogging.User;
using Obroria.Constants;
using Obroria.Extensions;
using Obroria.RobotCore.Constants;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Utils;
using Obroria.UserBehavior;

namespace Obroria.RobotCore.Models
{
    public class DeviceError
    {
        /// <summary>
        /// Code meaning no error; ConnectedDevice.HasError compares against it after upper-casing,
        /// and Init compares case-insensitively.
        /// </summary>
        public static readonly string NoErrorCode = "E0";

        public string Code { get; private set; }
        public string Title { get; private set; }
        /// <summary>
        /// The only publicly settable text field, so callers can replace the looked-up banner.
        /// </summary>
        public string BannerText { get; set; }
        public string Message { get; private set; }
        public string BaseModelNumber { get; private set; }

        public string Name { get; private set; }

        public DeviceError(string errorCode, string baseModelNumber, string name)
        {
            Name = name;
            // Null or empty codes become NoErrorCode, so Init never receives a null code.
            Code = string.IsNullOrEmpty(errorCode) ? NoErrorCode : errorCode;
            BaseModelNumber = baseModelNumber;
            Init(Code, baseModelNumber);
        } 
        
        public DeviceError(ConnectedDevice connectedDevice)
        {
            Name = connectedDevice.Name;
            Code = string.IsNullOrEmpty(connectedDevice?.ErrorCode) ? NoErrorCode : connectedDevice.ErrorCode;
            // Prefers the device's stored base model; when that is empty it derives one from the
            // model number, which can still be null for an unknown model.
            var baseModel = string.IsNullOrEmpty(connectedDevice.BaseModelNumber)
                ? ConnectedDevice.GetProductTypeOrNull(connectedDevice.ModelNumber)?.BaseModelNumber
                : connectedDevice.BaseModelNumber;
            BaseModelNumber = baseModel;
            Init(Code, baseModel);
        }

        private void Init(string code, string baseModelNumber)
        {
            try //Just eat any errors and let the app run anyway
            {
                // For the no-error code no text is looked up, so BannerText, Title and Message
                // stay null.
                if (code.Equals(NoErrorCode, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                 // Lookups run banner, title, message in that order; if one throws, the fields set
                 // before it keep their values and the rest stay null.
                 BannerText = Obroria.Internationalization.StringProviderEx.GetErrorCodeBannerText(Obroria.Internationalization.TranslateExtension.StringProviderService,
                                     baseModelNumber, code);
                 Title = Obroria.Internationalization.StringProviderEx.GetErrorCodeTitleText(Obroria.Internationalization.TranslateExtension.StringProviderService,
                    baseModelNumber, code);
                Message = Obroria.Internationalization.StringProviderEx.GetErrorCodeMessage(Obroria.Internationalization.TranslateExtension.StringProviderService,
                   baseModelNumber, code);
            }
            catch (Exception e)
            {
                System.Console.Write(e);
            }
        }

    }
}
