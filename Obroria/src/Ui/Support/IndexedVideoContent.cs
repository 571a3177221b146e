/*
 * Describes one video entry for binding. Index, Title, VideoUrl and ImageUrl are plain
 * auto-properties that raise no change notification, while OpenVideoPlayerCommand, a command
 * taking an int, notifies bindings when it is replaced.
 */
using System.Reactive;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.Support
{
    public class IndexedVideoContent: ReactiveObject
    {
        public ReactiveCommand<int, Unit> _openVideoPlayerCommand;
        public int Index { get; set; }
        public string Title { get; set; }
        public string VideoUrl { get; set; }
        public string ImageUrl { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged only when the new command differs from the current
        /// one.
        /// </summary>
        public ReactiveCommand<int, Unit> OpenVideoPlayerCommand
        {
            get => _openVideoPlayerCommand;
            set => this.RaiseAndSetIfChanged(ref _openVideoPlayerCommand, value);
        }
    }
}
