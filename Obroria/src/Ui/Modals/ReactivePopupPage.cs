using ReactiveUI;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Obroria.Ui.Modals
{
    /// <summary>
    /// A popup page that is ReactiveUI's view for TViewModel; the view model is its binding context.
    /// </summary>
    public class ReactivePopupPage<TViewModel> : PopupPage, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(nameof(ViewModel), typeof(TViewModel), typeof(ReactivePopupPage<TViewModel>),
            propertyChanged: (b, o, n) => ((ReactivePopupPage<TViewModel>)b).BindingContext = n);

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }
    }
}
