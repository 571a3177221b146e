/*
 * Stores per-page navigation bar settings as bindable properties that can be set on any Page: icon
 * and text colors, gradient ends, toolbar background, bar, toolbar, status bar and bottom bar
 * colors, translucency, border visibility, a main-navigation-bar flag and a flag that disables the
 * system back button. Each property has static Get/Set helpers that read or write the value on the
 * given page, so each page in the stack keeps its own settings. Within this class, only the
 * back-button flag is read, in OnBackButtonPressed, where it is checked against the current page.
 * A static switch can also stop size changes from reaching the base layout.
 */
using System.Runtime.CompilerServices;
using Obroria.Models;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class ObroriaNavigationPage : NavigationPage
    {
        /// <summary>
        /// The property is registered under the name "IconColor" and defaults to white, so any page
        /// where it is never set reports white.
        /// </summary>
        public static readonly BindableProperty BarIconColorProperty =
            BindableProperty.CreateAttached("IconColor", typeof(Color), typeof(Page), Color.White);
        public static void SetIconColor(Page page, Color barTintColor) => page.SetValue(BarIconColorProperty, barTintColor);
        public static Color GetIconColor(Page page) => (Color)page.GetValue(BarIconColorProperty);

        /// <summary>
        /// Also defaults to white, which matches the BarTextColor that the root-page constructor
        /// sets.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.CreateAttached("TextColor", typeof(Color), typeof(Page), Color.White);

		public static void SetTextColor(Page page, Color barTextColor) => page.SetValue(TextColorProperty, barTextColor);

		public static Color GetTextColor(Page page) => (Color)page.GetValue(TextColorProperty);

        /// <summary>
        /// These static colors are shared by every instance and are not bindable, so changing the
        /// bindable gradient properties below does not affect them.
        /// </summary>
        public static readonly Color GradientStartColor = ObroriaColor.DarkBlueGradientStart;
        public static readonly Color GradientEndColor = ObroriaColor.DarkBlueGradientEnd;
        public static readonly Color IconColor = Color.White;
        
        /// <summary>
        /// Uses Create rather than CreateAttached, but the Transition property below reads and
        /// writes it on the navigation page itself, not on a child page.
        /// </summary>
        public static readonly BindableProperty TransitionTypeProperty =
            BindableProperty.Create("Transition", typeof(TransitionType), typeof(Page),
                                    TransitionType.Default);

        /// <summary>
        /// Color.Default is the default here, so a page that never sets a gradient can be told
        /// apart from one that sets a real color.
        /// </summary>
        public static readonly BindableProperty GradientColorStartProperty =
           BindableProperty.Create("GradientColorStart", typeof(Color), typeof(Page), Color.Default);

        public static readonly float TitleFontSize = 19;
		public TransitionType Transition
		{
			get { return (TransitionType)GetValue(TransitionTypeProperty); }
			set { SetValue(TransitionTypeProperty, value); }
		}

		public static readonly BindableProperty GradientColorEndProperty =
			BindableProperty.Create("GradientColorEnd", typeof(Color), typeof(Page), Color.Default);

        public static Color GetGradientColorStart(Page page)
        {
            return (Color)page.GetValue(GradientColorStartProperty);
        }

        public static void SetGradientColorStart(Page page, Color color)
        {
            page.SetValue(GradientColorStartProperty, color);
        }

        public static Color GetGradientColorEnd(Page page)
        {
            return (Color)page.GetValue(GradientColorEndProperty);
        }

        public static void SetGradientColorEnd(Page page, Color color)
        {
            page.SetValue(GradientColorEndProperty, color);
        }

		/// <summary>
		/// Holds a string rather than a color and defaults to an empty string.
		/// </summary>
		public static readonly BindableProperty ToolbarBackgroundProperty =
			BindableProperty.CreateAttached("BarBackground", typeof(string), typeof(Page), string.Empty);

        public static string GetToolbarBackground(Page page)
        {
            return (string)page.GetValue(ToolbarBackgroundProperty);
        }

        public static void SetToolbarBackground(Page page, string value)
        {
            page.SetValue(ToolbarBackgroundProperty, value);
        }

		/// <summary>
		/// Registered under the name "HasMainNavigationBar"; the Get/Set helpers below use the
		/// longer name.
		/// </summary>
		public static readonly BindableProperty HasObroriaMainNavigationBarProperty =
			BindableProperty.Create("HasMainNavigationBar", typeof(bool), typeof(Page), defaultValue: false);

		public static bool GetHasObroriaMainNavigationBar(Page page)
		{
			return (bool)page.GetValue(HasObroriaMainNavigationBarProperty);
		}

        public static void SetHasObroriaMainNavigationBar(Page page, bool value)
        {
			page.SetValue(HasObroriaMainNavigationBarProperty, value);
        }

		public static readonly BindableProperty IsBarTranslucentProperty =
                BindableProperty.CreateAttached("IsBarTranslucent", typeof(bool), typeof(Page), false);


		public static void SetIsBarTranslucent(Page page, bool isBarTranslucent) => page.SetValue(IsBarTranslucentProperty, isBarTranslucent);


		public static bool GetIsBarTranslucent(Page page) => (bool)page.GetValue(IsBarTranslucentProperty);

		public static readonly BindableProperty IsBarBorderVisibleProperty =
				BindableProperty.CreateAttached("IsBarBorderVisible", typeof(bool), typeof(Page), false);


		public static void SetIsBarBorderVisible(Page page, bool isBarBorderVisible) => page.SetValue(IsBarBorderVisibleProperty, isBarBorderVisible);


		public static bool GetIsBarBorderVisible(Page page) => (bool)page.GetValue(IsBarBorderVisibleProperty);

		/// <summary>
		/// Defaults to the same dark blue that the root-page constructor uses as the page
		/// background.
		/// </summary>
		public static readonly BindableProperty BarColorProperty =
				BindableProperty.CreateAttached("BarColor", typeof(Color), typeof(Page), ObroriaColor.DarkBlueGradientStart);


		public static void SetBarColor(Page page, Color color) => page.SetValue(BarColorProperty, color);


		public static Color GetBarColor(Page page) => (Color)page.GetValue(BarColorProperty);

		/// <summary>
		/// Defaults to transparent, as does the status bar color below.
		/// </summary>
		public static readonly BindableProperty ToolBarColorProperty =
			  BindableProperty.CreateAttached("ToolBarColor", typeof(Color), typeof(Page), Color.Transparent);


		public static void SetToolBarColor(Page page, Color color) => page.SetValue(ToolBarColorProperty, color);

		public static Color GetToolBarColor(Page page) => (Color)page.GetValue(ToolBarColorProperty);

		public static readonly BindableProperty StatusBarColorProperty =
				BindableProperty.CreateAttached("StatusBarColor", typeof(Color), typeof(Page), Color.Transparent);


		public static void SetStatusBarColor(Page page, Color color) => page.SetValue(StatusBarColorProperty, color);


		public static Color GetStatusBarColor(Page page) => (Color)page.GetValue(StatusBarColorProperty);

		/// <summary>
		/// The bottom bar color
		/// </summary>
		public static readonly BindableProperty BottomBarColorProperty =
				BindableProperty.CreateAttached("BottomBarColor", typeof(Color), typeof(Page), Color.Black);


		public static void SetBottomBarColor(Page page, Color color) => page.SetValue(BottomBarColorProperty, color);


		public static Color GetBottomBarColor(Page page) => (Color)page.GetValue(BottomBarColorProperty);

		/// <summary>
		/// The system back button disabled
		/// </summary>
		public static readonly BindableProperty SystemBackButtonDisabledProperty =
				BindableProperty.CreateAttached("SystemBackButtonDisabled", typeof(bool), typeof(Page), false);


		public static void SetSystemBackButtonDisabled(Page page, bool systemBackButtonDisabled) => page.SetValue(SystemBackButtonDisabledProperty, systemBackButtonDisabled);


		public static bool GetSystemBackButtonDisabled(Page page) => (bool)page.GetValue(SystemBackButtonDisabledProperty);

		/// <summary>
		/// This flag is static, so setting it affects every ObroriaNavigationPage at once, not only
		/// one instance.
		/// </summary>
		public static bool IgnoreLayoutChange { get; set; } = false;

		/// <summary>
		/// When IgnoreLayoutChange is true, the base NavigationPage never hears about the new width
		/// and height, so its children keep their previous layout until a later size change arrives
		/// with the flag cleared.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
            if (!IgnoreLayoutChange)
            {
                base.OnSizeAllocated(width, height);
            }
		}

		/// <summary>
		/// This constructor only sets the automation identifier; it does not apply the dark blue
		/// background or white bar text that the root-page constructor sets.
		/// </summary>
		public ObroriaNavigationPage() : base()
		{
			AutomationId = "Obroria Navigation Bar";
		}

		/// <summary>
		/// This constructor does not set AutomationId, so pages built this way are not tagged with
		/// the automation identifier.
		/// </summary>
		public ObroriaNavigationPage(Page root) : base(root)
		{
            this.BackgroundColor = ObroriaColor.DarkBlueGradientStart;
            this.BarTextColor = Color.White;

		}

        /// <summary>
        /// Checks the flag on CurrentPage, meaning the top page of the stack. For example, if the
        /// top page has SystemBackButtonDisabled set to true, the method returns true, which marks
        /// the press as handled, so the page is not popped. Otherwise the base class handles the
        /// press as usual.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (GetSystemBackButtonDisabled(this.CurrentPage))
            {
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
    }
}
