/*
 * Backs the final pairing-complete screen. It records the user's first pairing time, shows a
 * product-specific illustration, and lets NextCommand advance the wizard by dispatching Next to
 * the store.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.User;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class FinalizingCompleteViewModel : ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> NextCommand;

        private ImageSource _finalizingCompleteImage;

        public ImageSource FinalizingCompleteImage { get => _finalizingCompleteImage; set => this.RaiseAndSetIfChanged(ref _finalizingCompleteImage, value); }

        public FinalizingCompleteViewModel(IAppStore store, IImageFileForModelNumber imageFileForModelNumber, IDurableWizardService durableWizardService, IUserService userService)
        {
            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;
            var popupData = userService.GetUserExperiencePopupData();

            // The date is written only when none is stored, so the first completed pairing keeps
            // its timestamp and later pairings leave it alone. This runs on construction, not when
            // Next is pressed.
            if (popupData.EarliestDevicePairDate == null)
            {
                userService.UpdateUserExperienceEarliestPairDate(DateTimeOffset.Now);
            }

            FinalizingCompleteImage = ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.IllustrationFinalizingComplete, modelType, ModelColor.Unspecified));

            NextCommand = ReactiveCommand.Create(() => store.Dispatch(new Next()));
        }
    }
}
