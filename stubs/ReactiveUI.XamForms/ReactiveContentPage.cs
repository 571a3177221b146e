// Stand-in for ReactiveUI.XamForms: a Forms ContentPage that is ReactiveUI's IViewFor<TViewModel>,
// its ViewModel kept in step with BindingContext; Appearing and Disappearing drive WhenActivated.
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    public class ReactiveContentPage<TViewModel> : ContentPage, IViewFor<TViewModel>
        where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(
            nameof(ViewModel), typeof(TViewModel), typeof(ReactiveContentPage<TViewModel>),
            propertyChanged: (b, o, n) => { if (b.BindingContext != n) b.BindingContext = n; });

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

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A context of another type, inherited from a parent, leaves the ViewModel as it is.
            if (BindingContext == null || BindingContext is TViewModel)
                ViewModel = (TViewModel)BindingContext;
        }
    }
}
