/*
 * Provides a popup page, hosted by Rg.Plugins.Popup, whose content is placed in a ContentView from
 * the XAML. It also has one button, CloseModalButton, that can be hidden or restyled as a back
 * button through two bindable properties. OnPropertyChanged applies these changes to the button
 * only when a property actually changes.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty("PopupContent")]
	public partial class ObroriaPopup : PopupPage
	{
        public static readonly BindableProperty HasBackButtonProperty =
            BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(ObroriaPopup), 
                                            defaultValue: false);
		/// <summary>
		/// Defaults to true. The default does not pass through OnPropertyChanged, so the button
		/// keeps its XAML-declared visibility until the value is changed.
		/// </summary>
		public static readonly BindableProperty HasCloseButtonProperty =
			BindableProperty.CreateAttached("HasCloseButton", typeof(bool), typeof(ObroriaPopup),
											defaultValue: true);

        public bool HasBackButton
        {
            get { return (bool)GetValue(HasBackButtonProperty); }
            set { SetValue(HasBackButtonProperty, value); }
        }
		public bool HasCloseButton
		{
            get { return (bool)GetValue(HasCloseButtonProperty); }
            set { SetValue(HasCloseButtonProperty, value); }
		}

		/// <summary>
		/// ContentProperty points at this property, so the child elements in XAML are placed into
		/// the inner ContentView instead of replacing the popup's own Content.
		/// </summary>
		public View PopupContent
		{
			get => ContentView.Content;
			set => ContentView.Content = value;
		}

		public ObroriaPopup()
		{
            InitializeComponent();
		}

        /// <summary>
        /// Pops the top entry of the popup stack, which is the most recently pushed popup and not
        /// necessarily this instance. It is async void so that it can serve directly as an event
        /// handler.
        /// </summary>
        public virtual async void ClosePopup(object sender, EventArgs e)
		{
			await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			// Setting HasBackButton to true swaps the icon and adds a left margin of 20 on iOS and
			// 0 elsewhere, with a top margin of 10. Setting it back to false does not restore the
			// original icon or margin.
			if (propertyName == HasBackButtonProperty.PropertyName)
			{
                if (HasBackButton)
                {
                    CloseModalButton.ImageSource = "icon_navigation_back";
					int horizontalmargin = Device.RuntimePlatform == Device.iOS ? 20 : 0;
					CloseModalButton.Margin = new Thickness(horizontalmargin, 10, 0, 0);
                }
			}
			else if (propertyName == HasCloseButtonProperty.PropertyName)
			{
				CloseModalButton.IsVisible = HasCloseButton;
			}
		}
	}
}
