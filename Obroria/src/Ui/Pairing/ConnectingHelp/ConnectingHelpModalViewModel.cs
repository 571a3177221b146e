/*
 * Supplies the title and up to three help paragraphs for the pairing help modal. The texts are
 * picked for the model type of the product in the current durable wizard session. An OK command
 * dispatches a store action that dismisses the modal. All texts are set once in the constructor,
 * and each setter raises ReactiveUI property-changed notifications so bindings pick them up. The
 * third paragraph is optional and drives its own visibility flag.
 */
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Pairing.Spotting;
using ReactiveUI;

namespace Obroria.Ui.Pairing.ConnectingHelp
{
    public class ConnectingHelpModalViewModel: ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> OkCommand;

        private string _helpText1;
        public string HelpText1 
        {
            get => _helpText1;
            set => this.RaiseAndSetIfChanged(ref _helpText1, value);
        } 
        
        private string _helpText2;
        public string HelpText2 
        {
            get => _helpText2;
            set => this.RaiseAndSetIfChanged(ref _helpText2, value);
        }
        
        private bool _isHelpText3Visible = false;
        private string _helpText3;
        public string HelpText3 
        {
            get => _helpText3; 
            set
            {
                this.RaiseAndSetIfChanged(ref _helpText3, value);
                // Visibility follows the text on every set: null or empty hides the third
                // paragraph, and any other text shows it.
                IsHelpText3Visible = !string.IsNullOrEmpty(value);
            }
        }

        public bool IsHelpText3Visible
        {
            get => _isHelpText3Visible;
            set => this.RaiseAndSetIfChanged(ref _isHelpText3Visible, value);
        }
        
        private string _title;
        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }
       
        public ConnectingHelpModalViewModel(IAppStore store, 
                                            IStringNameForModelType stringNameForModelType,
                                            IDurableWizardService durableWizardService)
        {
            // Executing the command only dispatches the action. What happens to the modal
            // afterwards is up to how the store handles it.
            OkCommand = ReactiveCommand.Create(() => store.Dispatch(new Redux.Actions.TurnOnRobotWifiInstructionPage.DismissPairingHelpModal()));
            // Read once, this model type selects the product-specific variant of each string
            // below.
            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;
            
            Title = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.PairingHelpTitle, modelType);
            HelpText1 = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.PairingHelpBody1, modelType);
            HelpText2 = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.PairingHelpBody2, modelType);
            // Only the third paragraph uses the OrEmpty lookup. When the result is null or empty,
            // the HelpText3 setter hides that paragraph.
            HelpText3 = stringNameForModelType.GetProductSpecificTextForModelTypeOrEmpty(StringNameForModelType.StringName.PairingHelpBody3, modelType);
        }
    }
}
