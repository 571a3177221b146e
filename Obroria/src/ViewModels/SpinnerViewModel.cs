/*
 * An empty reactive view model with no state, commands or behaviour.
 */
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class SpinnerViewModel : ReactiveObject
    {
        public SpinnerViewModel()
        {
        }
    }
}
