/*
 * Wraps a back button in a reusable view. Three bindable properties set the button's icon, width
 * and visibility, and a tap handed to BackButton_Clicked is re-raised through OnBackButtonClicked.
 * Later changes reach the button through OnPropertyChanged, while the constructor copies the
 * starting icon and width.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewNavigationControl : ContentView
    {
        public static readonly BindableProperty ButtonWidthProperty =
            BindableProperty.Create("ButtonWidth", typeof(int), typeof(WebViewNavigationControl), 36,
                BindingMode.TwoWay);

        public static readonly BindableProperty HasBackButtonProperty =
            BindableProperty.Create("HasBackButton", typeof(bool), typeof(WebViewNavigationControl), true,
                BindingMode.TwoWay);

        /// <summary>
        /// The default FileImageSource is created once here, so every control left at the default
        /// shares that one object.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create("ImageSource", typeof(FileImageSource), typeof(WebViewNavigationControl),
                new FileImageSource { File = "icon_navigation_back" },
                BindingMode.TwoWay);

        public event BackButtonHandler OnBackButtonClicked;

        public int ButtonWidth
        {
            get => (int)GetValue(ButtonWidthProperty);
            set => SetValue(ButtonWidthProperty, value);
        }

        public bool HasBackButton
        {
            get => (bool)GetValue(HasBackButtonProperty);
            set => SetValue(HasBackButtonProperty, value);
        }

        public FileImageSource ImageSource
        {
            get => (FileImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public virtual void BackButton_Clicked(object sender, EventArgs e)
        {
            // The incoming sender is passed on unchanged rather than this control; with no
            // subscribers the tap is simply dropped.
            OnBackButtonClicked?.Invoke(sender, e);
        }

        public WebViewNavigationControl()
        {
            // InitializeComponent creates BackButton from the XAML, so it must run before the
            // button is touched.
            InitializeComponent();

            // OnPropertyChanged only fires when a value changes, so defaults such as the 36 width
            // are copied by hand here.
            BackButton.ImageSource = ImageSource;
            BackButton.WidthRequest = ButtonWidth;
        }

        public delegate void BackButtonHandler(object sender, EventArgs e);

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ImageSourceProperty.PropertyName)
            {
                BackButton.ImageSource = ImageSource;
            }

            if (propertyName == ButtonWidthProperty.PropertyName)
            {
                BackButton.WidthRequest = ButtonWidth;
            }

            if (propertyName == HasBackButtonProperty.PropertyName)
            {
                BackButton.IsVisible = HasBackButton;
            }
        }
    }
}
