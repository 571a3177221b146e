/*
 * Describes one selectable user-guide entry. ImageSource, Name and SelectUserGuideCommand raise
 * change notifications through RaiseAndSetIfChanged, so bound views refresh when they change.
 * UserGuideUrl and Url are plain public fields, so bindings do not observe changes to them.
 */
using ReactiveUI;
using System.Reactive;
using Xamarin.Forms;

namespace Obroria.Ui.Support
{
    public class SupportProductSelectedUserGuideViewModel : ReactiveObject
    {
        private ImageSource _imageSource;
        private string _name;
        private ReactiveCommand<SupportProductSelectedUserGuideViewModel, Unit> _selectUserGuideCommand;

        public string UserGuideUrl;
        public string Url;

        public ImageSource ImageSource
        {
            get => _imageSource;
            set => this.RaiseAndSetIfChanged(ref _imageSource, value);
        }
        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }
        /// <summary>
        /// The command's parameter type is this view model, so a binding can pass the chosen entry
        /// itself as the argument.
        /// </summary>
        public ReactiveCommand<SupportProductSelectedUserGuideViewModel, Unit> SelectUserGuideCommand
        {
            get => _selectUserGuideCommand;
            set => this.RaiseAndSetIfChanged(ref _selectUserGuideCommand, value);
        }
    }
}
