/*
 * Turns the options into one button per token plus the close X, and turns the first press into one
 * nullable result: the button's position, or null for the X. Completion is set only once, so later
 * presses have no effect. When WillCompleteHandler is set, its returned value becomes the result
 * in place of the pressed index.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obroria.Internationalization;
using Obroria.Ui.Modals;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    /// <summary>
    /// The translated texts and buttons of a multi-option modal. A button (or the close X, as null)
    /// runs the options' WillCompleteHandler while IsCompleting, then completes Completion.
    /// </summary>
    public class MultiOptionModalViewModel : ReactiveObject
    {
        public class Option
        {
            public string Text { get; set; }

            public ICommand Command { get; set; }

            public Style Style { get; set; }
        }

        readonly ModalOptions _options;
        readonly TaskCompletionSource<int?> _completion = new TaskCompletionSource<int?>();
        bool _isCompleting;

        public MultiOptionModalViewModel(ModalOptions options, IStringProvider stringProvider)
        {
            _options = options;
            // Null or empty tokens pass through as they are. A token the provider has no string
            // for, or a missing provider, shows the token itself.
            string Translate(string token) => string.IsNullOrEmpty(token) ? token : stringProvider?.GetString(token) ?? token;

            Title = Translate(options.TitleToken);
            Body = Translate(options.BodyToken);
            // A null token list gives no buttons. Only the first button gets the primary style and
            // every later one the secondary: tokens [Yes, No] give Yes at index 0 as primary and
            // No at index 1 as secondary.
            Options = (options.OptionsTokens ?? new string[0]).Select((token, index) => new Option
            {
                Text = Translate(token),
                Command = new Command(async () => await Complete(index)),
                Style = (Style)(index == 0 ? Find("Adaptive_Button_Primary") : Find("Adaptive_Button_Secondary"))
            }).ToList();
            CloseCommand = new Command(async () => await Complete(null));
        }

        /// <summary>
        /// Gives null when no application is running or the key is absent, so the Style cast above
        /// yields a null style rather than throwing.
        /// </summary>
        static object Find(string key) => Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;

        public Task<int?> Completion => _completion.Task;

        public string Title { get; }

        public string Body { get; }

        public string ModalIcon => _options.ModalIcon;

        public TextAlignment BodyTextAlignment => _options.AlignBodyStart ? TextAlignment.Start : TextAlignment.Center;

        public List<Option> Options { get; }

        public ICommand CloseCommand { get; }

        public bool IsButtonXToCloseVisible => _options.ShowXToClose;

        public bool FullPageModal => _options.FullPageModal;

        public bool BackButtonDisabled => _options.BackButtonDisabled;

        public bool IsCompleting
        {
            get => _isCompleting;
            set => this.RaiseAndSetIfChanged(ref _isCompleting, value);
        }

        async Task Complete(int? index)
        {
            // A second tap while the handler is awaited, or after a result exists, is dropped, so
            // the first choice wins.
            if (IsCompleting || _completion.Task.IsCompleted)
                return;
            IsCompleting = true;
            // Completion receives the handler's answer, which may differ from the pressed index.
            var result = _options.WillCompleteHandler == null ? index : await _options.WillCompleteHandler(index);
            IsCompleting = false;
            _completion.TrySetResult(result);
        }
    }
}
