/*
 * Backs the page where a robot is named during pairing. The constructor fills the title, body,
 * placeholder and product image from the model type and color held by the durable wizard service.
 * NextCommand renames the robot through the things service and then dispatches completion actions
 * to the store. If the rename fails, a modal lets the user continue or try again.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.Firmware;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Modals;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.Provisioning
{
    public class NameRobotViewModel : ReactiveObject
    {
        private readonly IModalPresenter _modalPresenter;
        private readonly IThingsService _thingsService;
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        /// <summary>
        /// The order matters. The modal returns the index of the chosen option: index 0 lets
        /// pairing continue without the name, and index 1 runs NextCommand again.
        /// </summary>
        public static string[] UpdateNamedFailedOptions = { "error_saving_durable_name_while_pairing_continue", "finalizing_error_alert_tryagain" };

        private readonly IAppStore _store;

        public ReactiveCommand<Unit, Unit> NextCommand;

        private readonly IAnalyticsService _analyticsService;
        private readonly IStringNameForModelType _stringNameForModelType;

        // Properties
        private string _name;

        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        private string _nameTitle;

        public string NameTitle
        {
            get => _nameTitle;
            set => this.RaiseAndSetIfChanged(ref _nameTitle, value);
        }

        private string _nameBody;

        public string NameBody
        {
            get => _nameBody;
            set => this.RaiseAndSetIfChanged(ref _nameBody, value);
        }

        private string _namePlaceholder;
        public string NamePlaceholder
        {
            get => _namePlaceholder;
            set => this.RaiseAndSetIfChanged(ref _namePlaceholder, value);
        }

        private ImageSource _productImage;

        public ImageSource ProductImage
        {
            get => _productImage;
            set => this.RaiseAndSetIfChanged(ref _productImage, value);
        }

        public NameRobotViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            IImageFileForModelNumber imageFileForModelNumber,
            IStringNameForModelType stringNameForModelType,
            IThingsService thingsService,
            IModalPresenter modalPresenter,
            IDurableWizardService durableWizardService)
        {
            _thingsService = thingsService;
            _store = store;
            _analyticsService = analyticsService;
            _stringNameForModelType = stringNameForModelType;
            _modalPresenter = modalPresenter;

            // Exposes the store's spinner-visibility projection as an observable, so the page
            // follows global loading state and not this command.
            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            // DurableInfo and its ProductType must already be set when this view model is built,
            // because every display string and the image are chosen from them here.
            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;
            var modelColor = durableWizardService.DurableInfo.ProductType.ModelColor;

            ProductImage = ImageSource.FromFile(
                imageFileForModelNumber.GetProductSpecificImageFileName(
                    ImageFileForModelNumber.ImageName.LargeDurableImage,
                    modelType,
                    modelColor));

            NameTitle = _stringNameForModelType.GetProductSpecificTextForModelType(
                StringNameForModelType.StringName.NameRobotTitle,
                modelType);

            NameBody = _stringNameForModelType.GetProductSpecificTextForModelType(
                StringNameForModelType.StringName.NameRobotBody,
                modelType);

            NamePlaceholder = _stringNameForModelType.GetProductSpecificTextForModelType(
                    StringNameForModelType.StringName.NameRobotPlaceholder,
                    modelType);

            NextCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // A null or empty name skips the rename and goes straight to UpdateNameComplete.
                // This path does not dispatch Finished and does not record the analytics event.
                if (string.IsNullOrEmpty(Name))
                {
                    _store.Dispatch(new UpdateNameComplete());
                    return;
                }

                // The thing to rename is identified by ThingNameForRobot taken from the current
                // store state, not by anything entered on this page.
                var wifiSSID = _store.Project((ref State x) => x.ThingNameForRobot);

                bool result = await _thingsService.UpdateFriendlyName(wifiSSID, Name);
                if (!result)
                {
                    var options = new ModalOptions
                    {
                        ModalKey = "ErrorSavingDurableNameWhilePairingModal",
                        TitleToken = "error_dialog_title",
                        BodyToken = "error_saving_durable_name_while_pairing_body",
                        OptionsTokens = UpdateNamedFailedOptions,
                        ModalIcon = "icon_warning"
                    };

                    var resultIndex = await _modalPresenter.PresentMultiOptionModal(options);

                    // If the modal is dismissed (null or -1), the command returns without
                    // dispatching anything, so the user stays on this page and can edit the name.
                    if (!resultIndex.HasValue || resultIndex == -1)
                    {
                        return;
                    }
                    else if (resultIndex == 1)
                    {
                        // Awaits a full re-run of this command with the current Name, which may
                        // have changed. Any failure there is handled by that run's own modal.
                        await NextCommand.Execute();
                        return;
                    }
                }

                // Reached on success, or after a failed rename when option 0 (continue) is chosen.
                // In both cases Finished is dispatched before UpdateNameComplete.
                _store.Dispatch(new Finished());
                _store.Dispatch(new UpdateNameComplete());

                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.NameRobotPage, AnalyticsConstants.Pairing.NameRobotPageNext);
            });
        }
    }
}
