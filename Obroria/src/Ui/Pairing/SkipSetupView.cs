/*
 * Builds the skip-setup popup's three buttons and stacks them in order, then binds each button to
 * its view model command while the view is active. The buttons exist before the view model is set.
 * The command bindings are made inside WhenActivated, so they hold only between activation and
 * deactivation.
 */
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Internationalization;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.Pairing
{
    /// <summary>
    /// The content of the skip-setup popup: connect a product, register one, or skip anyway.
    /// </summary>
    public class SkipSetupView : ObroriaContentView<SkipSetupViewModel>
    {
        public SkipSetupView(SkipSetupViewModel viewModel)
        {
            ConnectAProductButton = CreateButton("skip_setup_connect_product_button", "Adaptive_Button_Primary", nameof(ConnectAProductButton));
            RegisterAProductButton = CreateButton("skip_setup_register_product_button", "Adaptive_Button_Secondary", nameof(RegisterAProductButton));
            YesImSureButton = CreateButton("skip_setup_yes_im_sure_button", "Adaptive_Button_Modal_Outline", nameof(YesImSureButton));
            Content = new StackLayout { Spacing = 10, Margin = 20, Children = { ConnectAProductButton, RegisterAProductButton, YesImSureButton } };

            ViewModel = viewModel;
            // Each binding is added to this activation's disposable, so deactivating removes it
            // and a later activation binds afresh instead of stacking a second binding.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.ConnectAProductCommand, v => v.ConnectAProductButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.RegisterAProductCommand, v => v.RegisterAProductButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.YesImSureCommand, v => v.YesImSureButton).DisposeWith(disposable);
            });
        }

        public AdaptiveButton ConnectAProductButton { get; }

        public AdaptiveButton RegisterAProductButton { get; }

        public AdaptiveButton YesImSureButton { get; }

        /// <summary>
        /// The text falls back to the key itself when there is no string provider or it returns
        /// null. Style stays null when there is no running application, or the resource is missing
        /// or isn't a Style.
        /// </summary>
        static AdaptiveButton CreateButton(string textKey, string styleKey, string automationId) => new AdaptiveButton
        {
            Text = TranslateExtension.StringProviderService?.GetString(textKey) ?? textKey,
            Style = Application.Current?.Resources.TryGetValue(styleKey, out var style) == true ? style as Style : null,
            AutomationId = automationId
        };
    }
}
