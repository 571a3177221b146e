/*
 * Backs an information popup for one Crosswave maintenance item. SetMaintenanceType fills the
 * header, description and illustration for the chosen item, and the OK command dispatches
 * CloseMaintenanceTypeInformation.
 */
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ProductControl.Crosswave;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.Ui.Models;
using ReactiveUI;
using System.Reactive;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class CrosswaveMaintenanceInformationViewModel : ReactiveObject
    {
        // Private vars
        private CrosswaveMaintenanceType MaintenanceType = CrosswaveMaintenanceType.FILTER;
        private VeldeNex.IAppStore _store;
        private IStringProvider _stringProvider;
        private IStringNameForModelType _stringNameForModelType;
        // Tied to UI
        private ImageSource _imageSource;
        public ImageSource ImageSource { get => _imageSource; set => this.RaiseAndSetIfChanged(ref _imageSource, value); }

        private string _typeDescription;
        public string TypeDescription { get => _typeDescription; set => this.RaiseAndSetIfChanged(ref _typeDescription, value); }

        private string _typeInformationHeader;
        public string TypeInformationHeader { get => _typeInformationHeader; set => this.RaiseAndSetIfChanged(ref _typeInformationHeader, value); }

        public ReactiveCommand<Unit, Unit> OkCommand;

        public CrosswaveMaintenanceInformationViewModel(VeldeNex.IAppStore store, Obroria.Internationalization.IStringProvider stringProvider,
            IStringNameForModelType stringNameForModelType)
        {
            _store = store;
            _stringProvider = stringProvider;
            _stringNameForModelType = stringNameForModelType;
            // The popup does not close itself; the dispatched action is left to the store's
            // handlers.
            OkCommand = ReactiveCommand.Create(() => _store.Dispatch(new CloseMaintenanceTypeInformation()));
        }

        /// <summary>
        /// For the filter, brush and formula items, the description comes from model-specific text
        /// looked up for modelType. The formula clean history item uses a fixed string and ignores
        /// modelType. Any other enum value leaves the displayed properties unchanged.
        /// </summary>
        public void SetMaintenanceType(CrosswaveMaintenanceType type, ModelType modelType)
        {
            MaintenanceType = type;
            switch (type)
            {
                case CrosswaveMaintenanceType.FILTER:
                    TypeInformationHeader = _stringProvider.GetString("filter_info_header");
                    TypeDescription = _stringNameForModelType.GetMultisurfaceProductSpecificTextForModelType(StringNameForModelType.StringName.MultisurfaceFilterInfo, modelType);
                    // The string name is converted to a file-based ImageSource.
                    ImageSource = "illustration_crosswave_filter";
                    break;
                case CrosswaveMaintenanceType.BRUSH:
                    TypeInformationHeader = _stringProvider.GetString("brush_info_header");
                    TypeDescription = _stringNameForModelType.GetMultisurfaceProductSpecificTextForModelType(StringNameForModelType.StringName.MultisurfaceBrushInfo, modelType);
                    ImageSource = "illustration_crosswave_brush_roll";
                    break;
                case CrosswaveMaintenanceType.FORMULA:
                    TypeInformationHeader = _stringProvider.GetString("formula_info_header");
                    TypeDescription = _stringNameForModelType.GetMultisurfaceProductSpecificTextForModelType(StringNameForModelType.StringName.MultisurfaceFormulaInfo, modelType);
                    ImageSource = "illustration_crosswave_formula";
                    break;
                case CrosswaveMaintenanceType.FORMULACLEANHISTORY:
                    TypeInformationHeader = _stringProvider.GetString("formula_history_info_header");
                    TypeDescription = _stringProvider.GetString("crosswave_formula_history_info");
                    // The clean history item uses a generic icon rather than an item illustration.
                    ImageSource = "icon_white_other";
                    break;
            }
        }
    }
}
