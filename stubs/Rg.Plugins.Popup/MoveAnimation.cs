// Stand-in for Rg.Plugins.Popup: slides the popup's content in from one edge and out to another with Forms
// animations, fading the page background with it when HasBackgroundAnimation is set.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public class MoveAnimation : IPopupAnimation
    {
        Color _background;

        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public uint DurationIn { get; set; } = 300;
        public uint DurationOut { get; set; } = 300;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
        public bool HasBackgroundAnimation { get; set; } = true;

        public void Preparing(View content, PopupPage page)
        {
            _background = page.BackgroundColor;
            if (HasBackgroundAnimation && !_background.IsDefault)
                page.BackgroundColor = _background.MultiplyAlpha(0);
            if (content != null)
                (content.TranslationX, content.TranslationY) = Offset(PositionIn, page);
        }

        public void Disposing(View content, PopupPage page)
        {
            page.BackgroundColor = _background;
            if (content != null)
                content.TranslationX = content.TranslationY = 0;
        }

        public Task Appearing(View content, PopupPage page) =>
            Task.WhenAll(FadeBackground(page, 0, 1, DurationIn, EasingIn),
                         content?.TranslateTo(0, 0, DurationIn, EasingIn) ?? Task.CompletedTask);

        public Task Disappearing(View content, PopupPage page)
        {
            var (x, y) = Offset(PositionOut, page);
            return Task.WhenAll(FadeBackground(page, 1, 0, DurationOut, EasingOut),
                                content?.TranslateTo(x, y, DurationOut, EasingOut) ?? Task.CompletedTask);
        }

        /// <summary>Where the content stands just outside the page on that side; Center stays in place.</summary>
        static (double, double) Offset(MoveAnimationOptions position, Page page)
        {
            switch (position)
            {
                case MoveAnimationOptions.Left: return (-page.Width, 0);
                case MoveAnimationOptions.Right: return (page.Width, 0);
                case MoveAnimationOptions.Top: return (0, -page.Height);
                case MoveAnimationOptions.Bottom: return (0, page.Height);
                default: return (0, 0);
            }
        }

        Task FadeBackground(Page page, double from, double to, uint duration, Easing easing)
        {
            if (!HasBackgroundAnimation || _background.IsDefault)
                return Task.CompletedTask;
            var done = new TaskCompletionSource<bool>();
            new Animation(v => page.BackgroundColor = _background.MultiplyAlpha(v), from, to, easing)
                .Commit(page, nameof(FadeBackground), length: duration, finished: (v, c) => done.TrySetResult(c));
            return done.Task;
        }
    }
}
