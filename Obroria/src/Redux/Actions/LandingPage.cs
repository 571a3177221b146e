/*
 * Actions from the landing page, carrying an optional model number or the URL of the chosen video.
 */
namespace Obroria.Redux.Actions.LandingPage
{
    public class AllVideosSelected : ReduxAction
    {
        /// <summary>
        /// A null model number is allowed and is the default.
        /// </summary>
        public AllVideosSelected(string modelNumber = null)
        {
            ModelNumber = modelNumber;
        }

        public string ModelNumber { get; }
    }

    public class LandingPageDashNagSkipped : ReduxAction
    {
    }

    public class LandingPageSkipButtonSelected : ReduxAction
    {
    }

    public class OpenNotificationPreferences : ReduxAction
    {
    }

    public class OpenVideo : ReduxAction
    {
        public OpenVideo(string selectedVideoUrl)
        {
            SelectedVideoUrl = selectedVideoUrl;
        }

        public string SelectedVideoUrl { get; }
    }
}
