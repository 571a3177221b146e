/*
 * Popup view that shows a supplied content object and lets that content react when the popup is
 * closed, before the base closing logic runs.
 */
using System;
using Xamarin.Forms.Xaml;
using Obroria.Controls;
using Obroria.Ui.StylingModels.Views;


namespace Obroria.Ui.ProductControl.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditScheduleFanSpeedAndLightingView : ObroriaPopup
    {
        private readonly EditScheduleFanSpeedAndLightingContent _alertContent;

        public EditScheduleFanSpeedAndLightingView(EditScheduleFanSpeedAndLightingContent alertContent)
        {
            InitializeComponent();
            PopupContent = _alertContent = alertContent;
        }

        public override void ClosePopup(object sender, EventArgs e)
        {
            // The content is notified first; only then does the base class close the popup.
            _alertContent.OnClosePopup();
            base.ClosePopup(sender, e);
        }
    }
}
