/*
 * Hosts a caller-built maintenance information content view inside a popup whose layout comes from
 * compiled XAML.
 */
using Obroria.BusinessLogic;
using Obroria.Controls;
using Obroria.ExtensionMethods;
using Obroria.RealmModels;
using Obroria.RealmModels.Enums;
using Obroria.Strings;
using Obroria.ViewModels;
using Obroria.ViewModels.Enums;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.RealmModels.CommonEntity;

namespace Obroria.Ui.ProductControl.CrosswaveMaintenance
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    [ContentProperty( nameof(CrosswaveMaintenanceInformationContent) )]
    public partial class CrosswaveMaintenanceInformationModal : ObroriaPopup
    {
      
        /// <summary>
        /// Takes the content to show as its only argument, so every instance of this modal is bound
        /// to one content object chosen by the caller.
        /// </summary>
        public CrosswaveMaintenanceInformationModal( CrosswaveMaintenanceInformationContent infoContent )
        {
            // Builds the XAML-defined layout before any content is assigned to the popup.
            InitializeComponent();
            
            // Passes the caller's content to the inherited PopupContent property.
            PopupContent = infoContent;
        }
    }
}
