/*
 * Android navigation page renderer that styles the window's status and navigation bars and the
 * toolbar for the current page, reading attached properties from ObroriaNavigationPage. It also
 * picks fragment animations based on App.Navigator.CurrentTransitionType. On first attach it
 * updates the bars and subscribes to push, pop, pop-to-root and appearing events on the navigation
 * page that App.Navigator reports as current, which is not necessarily Element. Dispose detaches
 * those handlers. Each event reruns UpdateNavigationBar, which re-reads the current page, locates
 * the toolbar by searching upward through parent views, and rebuilds the custom title and logo
 * views.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using Obroria.Controls;
using Obroria.Models;
using Obroria.Ui.Hamburger;
using Java.Lang;
using StructuredLogging;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.ObroriaNavigationPage), typeof(Obroria.Droid.CustomRenderers.ObroriaNavigationPageRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class ObroriaNavigationPageRenderer : Xamarin.Forms.Platform.Android.AppCompat.NavigationPageRenderer
    {
        /// <summary>
        /// This value is static, so it is shared by every renderer instance. SetupPageTransition
        /// sets it per transition, and TransitionDuration returns it.
        /// </summary>
        private static int animationDuration = longAnimation;
        private static readonly int longAnimation = 1200;
        private static readonly int shortAnimation = 300;

        private FormsAppCompatActivity _activity;
        private NavigationPage _navPage;
        private NavigationPage _subscribedNavPage;
        private Page _currentPage;
        private Toolbar _toolbar;
        private AppCompatImageView _toolbarLogoImage;
        private AppCompatTextView titleView;

        /// <summary>
        /// Element is viewed as IPageController so that OnLayout can set ContainerArea.
        /// </summary>
        private IPageController PageController => Element;
        
        public ObroriaNavigationPageRenderer(Context context) : base(context)
        {
            
        }
        
        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);

            // Subscription happens only on first attach. A later element swap does not
            // resubscribe.
            if (e.OldElement != null)
                return;

            UpdateNavigationBar();
            
            // _navPage is filled by UpdateNavigationBar from App.Navigator.CurrentNavigationPage.
            // When it is null, no events are subscribed.
            if (_navPage == null)
                return;
            
            // _navPage is reassigned on every UpdateNavigationBar call. Keeping the subscribed
            // page separately makes Dispose unsubscribe from the same instance it subscribed to.
            _subscribedNavPage = _navPage;
            _navPage.Pushed += OnPushed;
            _navPage.Popped += OnPopped;
            _navPage.PoppedToRoot += OnPoppedToRoot;
            _navPage.Appearing += OnAppearing;

        }
        
        protected override int TransitionDuration
        {
            // The getter returns the shared static value. The setter ignores the incoming value
            // and passes the current static value to the base.
            get => animationDuration;
            set => base.TransitionDuration = animationDuration;
        }

        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            // Each case sets the enter, exit, pop-enter and pop-exit animation resources, where 0
            // means no animation for that slot. A type not listed here leaves the transaction
            // untouched and keeps the previous duration.
            switch (App.Navigator.CurrentTransitionType)
            {
                case TransitionType.BackwardsCircular:
                    animationDuration = longAnimation;
                    transaction.SetCustomAnimations(Resource.Animation.push_in_anim, Resource.Animation.push_out_anim, Resource.Animation.push_in_anim, Resource.Animation.push_out_anim);
                    break;
                case TransitionType.Horizontal:
                    animationDuration = longAnimation;
                    transaction.SetCustomAnimations(Resource.Animation.push_in_anim, Resource.Animation.push_download_hub_out_anim, Resource.Animation.push_in_anim, Resource.Animation.push_download_hub_out_anim);
                    break;
                case TransitionType.BackHorizontal:
                case TransitionType.BackToRoot:
                    animationDuration = longAnimation;
                    transaction.SetCustomAnimations(Resource.Animation.pop_in_anim, 0, Resource.Animation.pop_in_anim, 0);
                    break;
                case TransitionType.ForwardCircular:
                    animationDuration = longAnimation;
                    transaction.SetCustomAnimations(Resource.Animation.pop_in_anim, Resource.Animation.pop_to_top_anim, Resource.Animation.push_in_anim, Resource.Animation.pop_to_top_anim);
                    break;
                case TransitionType.CoachMarkForwards:
                    animationDuration = longAnimation;
                    transaction.SetCustomAnimations(0, Resource.Animation.pop_to_top_anim, 0, Resource.Animation.pop_to_top_anim);
                    break;
                case TransitionType.CoachMarkBackwards:
                case TransitionType.CoachMarkBackwardsStack:
                    animationDuration = longAnimation;
                    transaction.SetCustomAnimations(0, Resource.Animation.push_out_anim, 0, Resource.Animation.push_out_anim);
                    break;
                case TransitionType.Fade:
                case TransitionType.FadeWrap:
                    animationDuration = shortAnimation;
                    transaction.SetCustomAnimations(Resource.Animation.pop_in_anim, Resource.Animation.push_out_anim, Resource.Animation.pop_in_anim, Resource.Animation.push_out_anim);
                    break;
                case TransitionType.New:
                    animationDuration = shortAnimation;
                    // A push uses the two-argument form, which sets only the enter and exit
                    // animations. A pop slides the old page out with no enter animation.
                    if (isPush)
                    {
                        transaction.SetCustomAnimations(Resource.Animation.slide_up_anim, Resource.Animation.slide_in_place_anim);
                    }
                    else
                    {
                        transaction.SetCustomAnimations(0, Resource.Animation.slide_out_anim, 0, Resource.Animation.slide_out_anim);
                    }
                    break;
            }

            // Resetting here makes any chosen type apply to a single transition. Unless the
            // navigator sets another type, the next transition uses the New animations.
            App.Navigator.CurrentTransitionType = TransitionType.New;
            base.SetupPageTransition(transaction, isPush);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // The static flag is true only while base.OnLayout runs, and is read by
            // ObroriaNavigationPage.
            Controls.ObroriaNavigationPage.IgnoreLayoutChange = true;
            base.OnLayout(changed, l, t, r, b);
            Controls.ObroriaNavigationPage.IgnoreLayoutChange = false;

            var height = b - t;
            // The container area is the renderer's full size converted from pixels to
            // density-independent units. For example, 1080 by 1920 px at density 3 gives 360 by
            // 640.
            PageController.ContainerArea = new Rectangle(0, 0, Context.FromPixels(r - l), Context.FromPixels(height));
            
            for (int i = 0; i < ChildCount; i++)
            {
                Android.Views.View view = GetChildAt(i);
                if (!(view is Toolbar))
                {
                    // Every non-toolbar child is laid out from the origin to r, b, so page content
                    // covers the toolbar's area instead of starting below it.
                    view.Layout(0, 0, r, b);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only when disposing and only if a page was subscribed. Nulling
            // the field prevents a second Dispose from unsubscribing again.
            if (disposing && _subscribedNavPage != null)
            {
                _subscribedNavPage.Pushed -= OnPushed;
                _subscribedNavPage.Popped -= OnPopped;
                _subscribedNavPage.PoppedToRoot -= OnPoppedToRoot;
                _subscribedNavPage.Appearing -= OnAppearing;
                _subscribedNavPage = null;
            }
            
            base.Dispose(disposing);
        }
        
        private void OnAppearing(object sender, System.EventArgs e)
        {
            UpdateNavigationBar();

            // Appearing and both pop handlers re-enable the master-detail swipe gesture when the
            // main page is a RootPage. OnPushed does not.
            if (Application.Current.MainPage is RootPage rootPage)
                ((MasterDetailPage)rootPage).IsGestureEnabled = true;
        }

        private void OnPushed(object sender, NavigationEventArgs e)
        {
            UpdateNavigationBar();
        }
        
        private void OnPopped(object sender, NavigationEventArgs e)
        {
            UpdateNavigationBar();
            
            if (Application.Current.MainPage is RootPage rootPage)
                ((MasterDetailPage)rootPage).IsGestureEnabled = true;
        }
        
        private void OnPoppedToRoot(object sender, NavigationEventArgs e)
        {
            UpdateNavigationBar();
            
            if (Application.Current.MainPage is RootPage rootPage)
                ((MasterDetailPage)rootPage).IsGestureEnabled = true;
        }

        private void FindToolbar(ViewGroup viewGroup)
        {
            // FindViewById searches the group's descendants for the action_bar id, and the search
            // repeats on each parent group until a match is found or a parent is not a ViewGroup.
            // If the found view is not a Toolbar, the cast throws before assignment. The exception
            // is logged and _toolbar keeps its earlier value.
            try
            {
                _toolbar = (Toolbar)viewGroup.FindViewById(Resource.Id.action_bar);

                if (_toolbar != null)
                    return;

                if (viewGroup.Parent == null)
                    return;

                if (viewGroup.Parent is ViewGroup parentViewGroup)
                    FindToolbar(parentViewGroup);
            }
            catch (System.Exception ex)
            {
                StructuredLogger.Warn($"Failed to find toolbar in viewgroup: {ex}");
            }
        }

        private void UpdateNavigationBar()
        {
            // Context must be a FormsAppCompatActivity, otherwise the cast throws.
            _activity = (FormsAppCompatActivity)Context;
            _navPage = App.Navigator.CurrentNavigationPage;
            // With no current navigation page, the application's main page is styled instead.
            _currentPage = _navPage != null ? _navPage.CurrentPage : Application.Current.MainPage;

            if (_currentPage == null)
                return;

            // Window bar colors are set for every page. Toolbar styling happens only when the page
            // shows a navigation bar and a toolbar was found.
            UpdateBottomBarColor();
            UpdateStatusBarColor();

            if (NavigationPage.GetHasNavigationBar(_currentPage))
            {
                //Find action bar for changes any action bar interface
                FindToolbar(this);

                if (_toolbar != null)
                {
                    UpdateToolBarColor();
                    UpdateTextColor();
                    UpdateIconColor();
                    SetToolbarLogo();
                }
            }
        }

        private void SetToolbarLogo()
        {
            var toolbarLogoImageName = ObroriaNavigationPage.GetToolbarBackground(_currentPage);

            // The previous logo view is removed first so repeated updates do not stack logos in
            // the toolbar.
            if (_toolbarLogoImage != null)
            {
                _toolbar.RemoveView(_toolbarLogoImage);
                _toolbarLogoImage = null;
            }

            if (!string.IsNullOrEmpty(toolbarLogoImageName))
            {
                _toolbarLogoImage = new AppCompatImageView(Context);
                _toolbarLogoImage.SetPadding(5, 5, 5, 5);
                _toolbarLogoImage.LayoutParameters = new LinearLayoutCompat.LayoutParams(LinearLayoutCompat.LayoutParams.MatchParent, LinearLayoutCompat.LayoutParams.MatchParent);
                // The ToolbarBackground name is resolved as a drawable resource in this package.
                _toolbarLogoImage.SetImageResource(Resources.GetIdentifier(toolbarLogoImageName, "drawable", Context.PackageName));
                _toolbarLogoImage.SetScaleType(Android.Widget.ImageView.ScaleType.CenterInside);
                _toolbar.AddView(_toolbarLogoImage);
            }
        }

        private void UpdateToolBarColor()
        {
            Color toolBarColor = ObroriaNavigationPage.GetToolBarColor(_currentPage);
            _toolbar.SetBackgroundColor(toolBarColor.ToAndroid());
        }

        private void UpdateStatusBarColor()
        {
            Color statusBarColor = ObroriaNavigationPage.GetStatusBarColor(_currentPage);
            _activity.Window.SetStatusBarColor(statusBarColor.ToAndroid());
        }

        private void UpdateBottomBarColor()
        {
            Color navBarColor = ObroriaNavigationPage.GetBottomBarColor(_currentPage);
            _activity.Window.SetNavigationBarColor(navBarColor.ToAndroid());
        }
        
        private void UpdateTextColor()
        {
            Color textColor = ObroriaNavigationPage.GetTextColor(_currentPage);

            // Color.Default falls back to white, and the same rule is applied to the custom title
            // view below.
            if (textColor == Color.Default)
            {
                //set default of white
                _toolbar.SetTitleTextColor(Color.White.ToAndroid());
            }
            else
            {
                //set page specific
                _toolbar.SetTitleTextColor(textColor.ToAndroid());
            }

            var title = _currentPage.Title;

            // A fresh title view replaces the one added on the previous update, so there is at
            // most one.
            if (titleView != null)
            {
                _toolbar.RemoveView(titleView);
                titleView = null;
            }

            if (!string.IsNullOrEmpty(title))
            {
                titleView = new AppCompatTextView(Context);
                titleView.Text = title;
                // The end padding mirrors the toolbar's start inset used with a navigation icon.
                // For example, a 72 px inset gives 72 px of end padding, so centered text is
                // offset equally from both sides.
                titleView.SetPadding(titleView.PaddingStart, titleView.PaddingTop, (int)_toolbar.ContentInsetStartWithNavigation, titleView.PaddingBottom);
                titleView.LayoutParameters = new Android.Widget.RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                titleView.Gravity = GravityFlags.Center;
                // The title gets a fixed accessibility label, like the one given to the back
                // button below.
                titleView.ContentDescription = "NavigationBarTitle";
                titleView.Typeface = Typeface.CreateFromAsset(Context.Assets, "Montserrat-Regular.ttf");
                titleView.SetTextSize(ComplexUnitType.Sp, (float)ObroriaNavigationPage.TitleFontSize);

                if (textColor == Color.Default)
                {
                    titleView.SetTextColor(Color.White.ToAndroid());
                }
                else
                {
                    titleView.SetTextColor(textColor.ToAndroid());
                }

                _toolbar.AddView(titleView);
            }
        }
        
        /// <summary>
        /// This method is async void, so UpdateNavigationBar returns before the delayed part runs.
        /// By then the renderer may be disposed, which the catch logs at debug level.
        /// </summary>
        private async void UpdateIconColor()
        {
            try
            {
                //Menu items may lag behind the page's toolbar items, so wait briefly before reading them
                if (_toolbar.Menu == null)
                    return;
                
                // For example, a page with two toolbar items whose menu still shows none waits 200
                // ms once, then continues whatever the count is.
                if (_toolbar.Menu.Size() != _currentPage.ToolbarItems.Count)
                    await Task.Delay(200);

                // Pages marked as having the main navigation bar use the shared static IconColor.
                // Other pages use their own attached icon color.
                var iconColor = ObroriaNavigationPage.GetHasObroriaMainNavigationBar(_currentPage) ? ObroriaNavigationPage.IconColor : ObroriaNavigationPage.GetIconColor(_currentPage);

                //Find back button and set this AccessibilityLabel to allow for Appium testing
                for (int i = 0; i < _toolbar.ChildCount; i++)
                {
                    var childView = _toolbar.GetChildAt(i);
                    // Only the first image button child is treated as the back button and
                    // labelled.
                    if (childView is AppCompatImageButton)
                    {
                        childView.ContentDescription = "BackButton";
                        break;
                    }
                }

                //Find icon and set to color
                for (int i = 0; i < _toolbar.Menu.Size(); i++)
                {
                    var menuItem = _toolbar.Menu.GetItem(i);
                    // Menu items without an icon, such as text-only items, are skipped.
                    if (menuItem.Icon != null)
                    {
                        if (iconColor == Color.Default)
                        {
                            //set default of white
                            menuItem.Icon.SetTint(Color.White.ToAndroid());
                        }
                        else
                        {
                            //set page specific
                            menuItem.Icon.SetTint(iconColor.ToAndroid());
                        }
                    }
                }
            }
            catch (System.ObjectDisposedException ex)
            {
                StructuredLogger.Debug($"Attempting to access a disposed object to update the icon color: {ex}");
            }
        }
    }
}
