/*
 * Actions that control the message banner. MessageBanner bundles the text, its data type, a
 * Xamarin.Forms color and a visibility flag, so one dispatch sets all four. The two hide actions
 * carry nothing.
 */
using Obroria.Ui.Alerts;
using Xamarin.Forms;

namespace Obroria.Redux.Actions.MessageBanners
{
    public class HideMessageBanner : ReduxAction
    {
    }

    public class HideOfflineBanner : ReduxAction
    {
    }

    public class MessageBanner : ReduxAction
    {
        public MessageBanner(string message, MessageBannerDataType messageBannerDataType, Color messageBannerColor, bool messageBannerVisible)
        {
            Message = message;
            MessageBannerDataType = messageBannerDataType;
            MessageBannerColor = messageBannerColor;
            // Visibility travels with the other values, so this same action type can also describe
            // a banner that is hidden.
            MessageBannerVisible = messageBannerVisible;
        }

        public string Message { get; }

        public MessageBannerDataType MessageBannerDataType { get; }

        public Color MessageBannerColor { get; }

        public bool MessageBannerVisible { get; }
    }
}
