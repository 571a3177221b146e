using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using Xamarin.Forms;
using Obroria.Utils;

namespace Obroria.Ui
{
    /// <summary>
    /// Adds only the IReactiveObroriaContentPage marker to ObroriaContentPage.
    /// </summary>
    public class ReactiveObroriaContentPage<TViewModel> : ObroriaContentPage<TViewModel>, IReactiveObroriaContentPage
        where TViewModel : class
    {
    }
}
