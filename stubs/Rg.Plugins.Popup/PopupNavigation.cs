// Stand-in for Rg.Plugins.Popup: the stack of open popups. A pushed popup joins the application's tree,
// runs its animation and gets Appearing; a removed one gets Disappearing and leaves the tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public sealed class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> _stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => _stack.AsReadOnly();

        internal void Clear() => _stack.Clear();

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page))
                throw new InvalidOperationException("The page is already in the popup stack");
            _stack.Add(page);
            page.Parent = Application.Current;
            var animation = Animation(page, animate);
            animation?.Preparing(page.Content, page);
            page.SendAppearing();
            if (animation != null)
                await animation.Appearing(page.Content, page);
        }

        /// <summary>Animations run only on a page that has been given a size, that is one on a screen.</summary>
        static IPopupAnimation Animation(PopupPage page, bool animate) =>
            animate && page.Width > 0 && page.Height > 0 ? page.Animation : null;

        public Task PopAsync(bool animate = true)
        {
            if (_stack.Count == 0)
                throw new InvalidOperationException("No popup to pop");
            return RemovePageAsync(_stack.Last(), animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            if (_stack.Count == 0)
                throw new InvalidOperationException("No popup to pop");
            foreach (var page in _stack.AsEnumerable().Reverse().ToList())
                await RemovePageAsync(page, animate);
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_stack.Contains(page))
                throw new InvalidOperationException("The page is not in the popup stack");
            var animation = Animation(page, animate);
            if (animation != null)
                await animation.Disappearing(page.Content, page);
            page.SendDisappearing();
            _stack.Remove(page);
            animation?.Disposing(page.Content, page);
            page.Parent = null;
        }
    }
}
