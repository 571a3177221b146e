/*
 * Part of the DurableSettingsContentView partial class: it hands ApplyButton to its
 * ObroriaContentView base through the OnButton override.
 */
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl
{
    public partial class DurableSettingsContentView : ObroriaContentView<DurableSettingsContentViewModel>
	{
		protected override Button OnButton => ApplyButton;
    }
}
