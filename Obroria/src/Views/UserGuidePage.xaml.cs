/*
 * Shows the user guide in a PDF view and keeps a loading indicator in step with its load state. On
 * iOS, the view's load-started and load-completed events show and hide the indicator. The
 * navigating and navigated handlers do the same for web navigation, and the refresh handler
 * reloads the PDF.
 */
using System;
using Obroria.Controls;
using Obroria.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Ui;

namespace Obroria.Views
{
    public partial class UserGuidePage : ObroriaContentPage<UserGuideViewModel>
    {
        public UserGuidePage(UserGuideViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;

            // The indicator starts hidden, so only a load-started or navigating event makes it
            // visible.
            UserGuideLoading.IsVisible = false;
            if (Device.RuntimePlatform == Device.iOS)
            {
                UserGuidePdfView.OnPdfLoadCompleted_iOS += IosLoadCompleted;
                UserGuidePdfView.OnPdfLoadStarted_iOS += IosLoadStarted;
            }
        }

        void IosLoadStarted(object sender, EventArgs e)
        {
            UserGuideLoading.IsVisible = true;
        }

        void IosLoadCompleted(object sender, EventArgs e)
        {
            UserGuideLoading.IsVisible = false;

            // Both handlers are removed after the first completed load, so later reloads on iOS no
            // longer show the indicator.
            UserGuidePdfView.OnPdfLoadCompleted_iOS -= IosLoadCompleted;
            UserGuidePdfView.OnPdfLoadStarted_iOS -= IosLoadStarted;
        }
        

        void WebviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Leaving Cancel false lets every navigation go ahead.
            e.Cancel = false;
            UserGuideLoading.IsVisible = true;
        }

        void WebviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            UserGuideLoading.IsVisible = false;
          
            Console.WriteLine($"Web Navigation Result: {e.Result}");
            Console.WriteLine($"Web Url: {e.Url}");
        }

        void RefreshView_Refreshing(object sender, EventArgs e)
        {
           UserGuidePdfView.Reload();
        }

    }
}
