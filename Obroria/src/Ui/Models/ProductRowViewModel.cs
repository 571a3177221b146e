/*
 * Settable data for one product row of the support page; it raises no change notifications, so
 * values set after binding do not reach the UI.
 */
using System.Windows.Input;
using Obroria.RobotCore.Content.Models;
using Xamarin.Forms;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// One product row of the support page.
    /// </summary>
    public class ProductRowViewModel
    {
        public ImageSource ImageSource { get; set; }

        public string ModelName { get; set; }

        public ModelType ModelType { get; set; }

        public string ModelNumber { get; set; }

        public ICommand SelectProductCommand { get; set; }
    }
}
