/*
 * Actions for showing and closing error alerts and for reporting a successful product
 * registration.
 */
using Xamarin.Forms;

namespace Obroria.Redux.Actions.ErrorAlerts
{
    public class CloseErrorAlert : ReduxAction
    {
        /// <summary>
        /// PopModal tells the receiver whether to pop a modal page as well as closing the alert.
        /// </summary>
        public CloseErrorAlert(bool popModal)
        {
            PopModal = popModal;
        }

        public bool PopModal { get; }
    }

    public class ProductRegistrationSucceeded : ReduxAction
    {
        /// <summary>
        /// Both identifiers are optional and default to null.
        /// </summary>
        public ProductRegistrationSucceeded(string thingName = null, string modelNumber = null)
        {
            ThingName = thingName;
            ModelNumber = modelNumber;
        }

        public string ThingName { get; }

        public string ModelNumber { get; }
    }

    /// <summary>
    /// The constructor maps its error title and message onto Title and Description. The banner
    /// members are settable after construction, so a sender can make the same alert a colored
    /// banner with formatted text.
    /// </summary>
    public class ShowErrorAlert : ReduxAction
    {
        public ShowErrorAlert(string errorTitle, string errorMessage, string iconName = null, string videoUrl = null)
        {
            Title = errorTitle;
            Description = errorMessage;
            Icon = iconName;
            VideoUrl = videoUrl;
        }

        public string Title { get; }

        public string Description { get; }

        public string Icon { get; }

        public string VideoUrl { get; }

        public bool IsBanner { get; set; }

        public string FormattedString { get; set; }

        public Color BannerColor { get; set; }
    }
}
