/*
 * Hosts the schedule conflict alert body and, while the view is active, makes its button's Clicked
 * event run the view model's cancel command.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ScheduleConflictAlertContent : ObroriaContentView<ScheduleConflictAlertContentViewModel>
  {
    public ScheduleConflictAlertContent(ScheduleConflictAlertContentViewModel viewModel)
    {
      InitializeComponent();
      ViewModel = viewModel;

      // The binding is disposed on deactivation, so the view does not keep a stale subscription.
      this.WhenActivated(disposable =>
      {
        this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.PrimaryActionButton, "Clicked").DisposeWith(disposable);
      });
    }
  }
}
