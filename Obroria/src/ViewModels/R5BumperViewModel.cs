/*
 * Backs the bumper screen: it shows a bumper image, and its power-on command dispatches
 * ShowFindProductDetailsPage for the model type given to Initialize, with false as the second
 * argument.
 */
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.FindProductDetailsSelectionPage;
using Obroria.RobotCore.Content.Models;
using ReactiveUI;
using System.Reactive;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class R5BumperViewModel : ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> PowerOnButtonCommand;

        private ModelType _modelType;

        private IStringProvider _stringProvider;

        private ImageSource _r5BumperImage;

        public ImageSource R5BumperImage
        {
            get => _r5BumperImage;
            set => this.RaiseAndSetIfChanged(ref _r5BumperImage, value);
        }

        public R5BumperViewModel(IAppStore appStore, IStringProvider stringProvider)
        {
            _stringProvider = stringProvider;

            PowerOnButtonCommand = ReactiveCommand.Create(() => appStore.Dispatch(new ShowFindProductDetailsPage(_modelType, false)));
        }

        /// <summary>
        /// Call before the command runs; until then _modelType holds its default value. The image
        /// is loaded by file name.
        /// </summary>
        public void Initialize(ModelType modelType)
        {
            _modelType = modelType;

            this.R5BumperImage = ImageSource.FromFile("r5_bumper_image");
        }
    }
}
