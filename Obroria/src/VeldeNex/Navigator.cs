using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obroria.Controls;
using Obroria.Models;
using Obroria.Ui;
using Obroria.Ui.Hamburger;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SimpleInjector;
using StructuredLogging;
using Xamarin.Forms;

namespace Obroria.VeldeNex
{
    /// <summary>
    /// Wraps Xamarin.Forms and Rg.Plugins.Popup navigation and runs registered handlers before a
    /// page is shown.
    /// </summary>
    public class Navigator
    {
        public TransitionType CurrentTransitionType { get; set; }

        /// <summary>
        /// Returns null unless the main page, or a RootPage's Detail, is a ObroriaNavigationPage.
        /// </summary>
        public ObroriaNavigationPage CurrentNavigationPage
        {
            get
            {
                switch (Application.Current.MainPage)
                {
                    case RootPage rootPage when rootPage.Detail is ObroriaNavigationPage navigationPage:
                        return navigationPage;
                    case ObroriaNavigationPage navigationPage:
                        return navigationPage;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// With a RootPage, navigation happens inside its Detail so the menu stays in place.
        /// Requires Application.Current.MainPage to be set.
        /// </summary>
        public INavigation Navigation
        {
            get
            {
                switch (Application.Current.MainPage)
                {
                    case RootPage rootPage:
                        return rootPage.Detail.Navigation;
                    default:
                        return Application.Current.MainPage.Navigation;
                }
            }
        }

        public IReadOnlyList<PopupPage> PopupStack => PopupNavigation.Instance.PopupStack;

        /// <summary>
        /// Keyed by the exact runtime page type, so handlers registered for a base type do not run
        /// for derived pages. Entries are never removed.
        /// </summary>
        Dictionary<Type, List<System.Action>> _transitionHandlers = new Dictionary<Type, List<System.Action>>();

        List<System.Action> HandlersFor<TPage>() where TPage : Page => HandlersFor(typeof(TPage));

        /// <summary>
        /// A lookup also stores an empty list, so every pushed type gets an entry even without
        /// handlers.
        /// </summary>
        List<System.Action> HandlersFor(Type pageType)
        {
            if (!_transitionHandlers.TryGetValue(pageType, out List<System.Action> handlers))
            {
                handlers = new List<System.Action>();
                _transitionHandlers[pageType] = handlers;
            }

            return handlers;
        }

        /// <summary>
        /// Registering the same action twice makes it run twice on each push.
        /// </summary>
        public void RegisterTransitionHandler<TPage>(System.Action handler) where TPage : Page => RegisterTransitionHandler(typeof(TPage), handler);
        public void RegisterTransitionHandler(Type pageType, System.Action handler)
        {
            HandlersFor(pageType).Add(handler);
        }

        void HandlePushTo(Page page) => HandlePushTo(page.GetType());
        /// <summary>
        /// Each handler's exception is logged and swallowed, so one failing handler neither stops
        /// the others nor cancels the navigation.
        /// </summary>
        void HandlePushTo(Type pageType)
        {
            List<System.Action> handlers = HandlersFor(pageType);
            foreach (System.Action handler in handlers)
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    StructuredLogger.Error($"Error in transition handler for {pageType}: {e}");
                }
            }
        }

        public async Task PopAsync(bool animated = true)
        {
            // This check prevents ArgumentException when cant pop any more.
            if (Navigation.NavigationStack.Any())
            {
                await Navigation.PopAsync(animated);
            }
        }

        /// <summary>
        /// Only pops modals; does nothing when the modal stack is empty.
        /// </summary>
        public async Task PopTopOfStackAsync(bool animated = true)
        {
            if(Navigation.ModalStack.Any())
            {
                await PopModalAsync(animated);
            }
        }

        public async Task PopModalAsync(bool animated = true)
        {
            // This check prevents ArgumentException when cant pop modal any more.
            if (Navigation?.ModalStack?.Any() == true)
            {
                await Navigation.PopModalAsync(animated);
            }
        }
        public async Task PopPopupAsync(bool animated = true)
        {
            // This check prevents ArgumentException when cant pop popup any more.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await Navigation.PopPopupAsync(animated);
            }
        }
        public async Task PopToRootAsync(bool animated = true)
        {
            await Navigation.PopToRootAsync(animated);
        }

        public async Task PopAllPopupAsync(bool animated = true)
        {
            // This check prevents ArgumentException when cant pop popup any more.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await Navigation.PopAllPopupAsync(animated);
            }
        }
        /// <summary>
        /// Handlers run before the push; OnNavigationComplete runs after it finishes.
        /// </summary>
        public async Task PushAsync(Page page, bool animated = true)
        {
            HandlePushTo(page);

            await Navigation.PushAsync(page, animated);

            (page as INavigationMonitor)?.OnNavigationComplete();
        }

        /// <summary>
        /// The modal gets its own ObroriaNavigationPage, so pages pushed from it stay in the
        /// modal. OnNavigationComplete is not called here.
        /// </summary>
        public async Task PushModalAsync(Page page, bool animated = true)
        {
            HandlePushTo(page);

            var nav = new ObroriaNavigationPage(page);
            await Navigation.PushModalAsync(nav, animated);
        }

        public async Task PushPopupAsync(PopupPage page, bool animated = true)
        {
            HandlePushTo(page);

            await Navigation.PushPopupAsync(page, animated);
        }


        /// <summary>
        /// Last() throws on an empty navigation stack.
        /// </summary>
        public void RemoveFromStack()
        {
            var page = Navigation.NavigationStack.Last();
            Navigation.RemovePage(page);
        }

        /// <summary>
        /// Runs on the main thread and always returns true, even when the stack has one page or
        /// none and nothing is removed. Example: [A, B, C] becomes [A, C].
        /// </summary>
        public async Task<bool> RemovePreviousPageFromStack()
        {
            var tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(() =>
            {
                if (Navigation.NavigationStack.Count > 1)
                {
                    var page = Navigation.NavigationStack.ElementAt(Navigation.NavigationStack.Count - 2);
                    Navigation.RemovePage(page);
                }
                tcs.TrySetResult(true);
            });

            return await tcs.Task;
        }


        public void SetCurrentPageTitle(string title)
        {
            if (Navigation.NavigationStack.Any())
            {
                var page = Navigation.NavigationStack.LastOrDefault();
                page.Title = title;
            }
        }

        /// <summary>
        /// Only the first page is removed: [Root] becomes [P], but [Root, X] becomes [X, P].
        /// </summary>
        public async Task UpdateMainPage(Page page, bool animated = true)
        {
            HandlePushTo(page);

            NavigationPage.SetHasBackButton(page, false);
            await Navigation.PushAsync(page, animated);

            Navigation.RemovePage(Navigation.NavigationStack.First());
        }
        /// <summary>
        /// Replaces the whole main page, dropping every stack. No transition handlers run.
        /// </summary>
        public async Task<bool> SetMainPageNoMenu(Page page)
        {
            var tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                ObroriaNavigationPage nav = new ObroriaNavigationPage(page);
                Application.Current.MainPage = nav;
                tcs.TrySetResult(true);
            });
            return await tcs.Task;
        }
        /// <summary>
        /// A fresh MenuPage is resolved from the container on every call.
        /// </summary>
        public async Task<bool> SetMainPageWithMenu(Container container, Page page)
        {
            var tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                ObroriaNavigationPage nav = new ObroriaNavigationPage(page);
                var tabbedNav = new RootPage
                {
                    Master = container.GetInstance<MenuPage>(),
                    Detail = nav
                };

                Application.Current.MainPage = tabbedNav;
                (page as INavigationMonitor)?.OnNavigationComplete();
                tcs.TrySetResult(true);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Not marshalled to the main thread, so the caller must already be on it.
        /// </summary>
        public void StartInitialization(Page page)
        {
            Application.Current.MainPage = page;
        }

        public void DisableHamburgerMenu()
        {
            if (Application.Current.MainPage is RootPage tabs)
            {
                tabs.IsGestureEnabled = false;
            }
        }

        public void EnableHamburgerMenu()
        {
            if (Application.Current.MainPage is RootPage tabs)
            {
                tabs.IsGestureEnabled = true;
            }
        }

        /// <summary>
        /// The top page of the current navigation stack, or null when it is empty.
        /// </summary>
        public Page CurrentPage => Navigation.NavigationStack.LastOrDefault();

        /// <summary>
        /// The page the user sees: the top popup, else the top modal, else the current page.
        /// </summary>
        public Task<Page> ActivePage()
        {
            Page page = PopupStack.LastOrDefault()
                ?? (Navigation.ModalStack.LastOrDefault() as NavigationPage)?.CurrentPage
                ?? Navigation.ModalStack.LastOrDefault()
                ?? CurrentPage;
            return Task.FromResult(page);
        }

        /// <summary>
        /// The main stack first, then the stack of each open modal.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<Page>> NavigationStacks =>
            new[] { Navigation.NavigationStack }
                .Concat(Navigation.ModalStack.Select(modal => modal.Navigation.NavigationStack))
                .ToList();

        /// <summary>
        /// Starts the pop of the top popup, modal or page and reports whether there was one to
        /// pop; the root page is never popped.
        /// </summary>
        public bool Pop()
        {
            if (PopupStack.Any())
            {
                _ = PopPopupAsync();
            }
            else if (Navigation.ModalStack.Any())
            {
                _ = PopModalAsync();
            }
            else if (Navigation.NavigationStack.Count > 1)
            {
                _ = PopAsync();
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes every popup and modal and pops the main stack to its root.
        /// </summary>
        public async Task ClearPageStack()
        {
            await PopAllPopupAsync(false);
            while (Navigation.ModalStack.Any())
            {
                await PopModalAsync(false);
            }

            await PopToRootAsync(false);
        }

        /// <summary>
        /// The last page of that exact type in the current stack, or null.
        /// </summary>
        public Task<Page> GetPageFromStack(Type pageType) =>
            Task.FromResult(Navigation.NavigationStack.LastOrDefault(page => page.GetType() == pageType));

        /// <summary>
        /// Replaces the main page; with withMenu the page sits under the hamburger menu.
        /// </summary>
        public Task<bool> SetMainPage(Page page, bool withMenu) =>
            withMenu ? SetMainPageWithMenu(ObroriaApp.Current.Container, page) : SetMainPageNoMenu(page);

        /// <summary>
        /// The landing page under the hamburger menu, as after sign-in.
        /// </summary>
        public Task<bool> SetMainMenu() =>
            SetMainPageWithMenu(ObroriaApp.Current.Container, ObroriaApp.Current.Container.GetInstance<Obroria.Ui.Landing.LandingPage>());

        /// <summary>
        /// Uses the last occurrence of the page. Throws if the page is absent and does nothing if
        /// it is already on top. Example: [A, B, C, D] to B removes C, then pops D.
        /// </summary>
        public Task PopToAsync(Page page)
        {
            int originalStackSize = Navigation.NavigationStack.Count - 1;
            var lastIndex = Array.LastIndexOf(Navigation.NavigationStack.ToArray(), page);
            if(lastIndex < 0)
            {
                throw new InvalidOperationException($"Navigation stack does not contain page {page}");
            }

            if(lastIndex == originalStackSize)
            {
                return Task.CompletedTask;
            }

            // If we're popping more than one page, we need to remove the other pages (otherwise they get animated independently)
            for(int i = lastIndex + 1; i < originalStackSize; originalStackSize = Navigation.NavigationStack.Count - 1)
            {
                Navigation.RemovePage(Navigation.NavigationStack[i]);
            }

            return Navigation.PopAsync();
        }
    }
}
