/*
 * Marker for view models; it adds nothing to ReactiveUI's IActivatableViewModel.
 */
using ReactiveUI;

namespace Obroria.Ui
{
    public interface IViewModelBase : IActivatableViewModel
    {
    }
}
