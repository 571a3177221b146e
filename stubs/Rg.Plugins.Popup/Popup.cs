// Stand-in for Rg.Plugins.Popup: the entry points a platform head calls. Init starts a new activity's window with
// no popups; a back press goes to the top popup first.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>A new activity's window shows none of the popups an earlier activity had open.</summary>
        public static void Init(object activity, object savedInstanceState)
        {
            PopupNavigation.Instance.Clear();
        }

        /// <summary>
        /// With no popup open the back press is the caller's (backPressedHandler). Otherwise the top
        /// popup's OnBackButtonPressed decides: false closes it.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top == null)
            {
                backPressedHandler?.Invoke();
                return false;
            }
            if (!top.SendBackButtonPressed())
                PopupNavigation.Instance.RemovePageAsync(top);
            return true;
        }
    }
}
