/*
 * Builds a compiled-XAML popup around the reset content passed to its constructor, loading the
 * popup's layout before showing that content in it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Controls;

namespace Obroria.Ui.ProductControl.CrosswaveMaintenance
{    
    /// <summary>
    /// Popup displayed when resetting a Crosswave accessory.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty(nameof(CrosswaveResetContent))]
    public partial class CrosswaveResetModal : ObroriaPopup
    {        
        public CrosswaveResetModal(CrosswaveResetContent content)
        {
            InitializeComponent();
            // Set only after InitializeComponent, so the content is assigned once the XAML layout
            // has loaded.
            PopupContent = content;
        }
    }
}
