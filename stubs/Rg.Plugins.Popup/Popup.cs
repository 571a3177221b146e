// Stand-in for Rg.Plugins.Popup: the entry points a platform head calls. Without a device there is
// nothing to set up; a back press goes to the top popup first.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(object activity, object savedInstanceState)
        {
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
