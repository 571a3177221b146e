/*
 * Builds a group of toggle buttons from a list of RadioButtonContent items and keeps exactly one
 * visually selected, in sync with the two-way bindable SelectedButton. OnPropertyChanged is the
 * hub: a new list becomes the layout's items source and gets the stored width and height, while
 * changes to SelectedButton, the size or the padding walk the ToggleButton children of
 * RadioButtonContainer and restyle them. A click clears every child, selects the clicked button,
 * then sets SelectedButton to the item whose Tag matches the button's Extras. Buttons and items
 * are linked only through that Extras/Tag comparison.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioGroupToggleButtons : FlexLayout
    {
        /// <summary>
        /// Only assigning a new list reaches OnPropertyChanged and rebuilds the buttons; changing
        /// the existing list's contents does not.
        /// </summary>
        public static readonly BindableProperty RadioButtonListProperty =
            BindableProperty.Create(
                nameof(RadioButtonList),
                typeof(List<RadioButtonContent>),
                typeof(RadioGroupToggleButtons),
                defaultValue: new List<RadioButtonContent>()
            );

        /// <summary>
        /// TwoWay, so a selection made by clicking flows back to whatever is bound to this
        /// property.
        /// </summary>
        public static readonly BindableProperty SelectedButtonProperty =
            BindableProperty.Create(
                nameof(SelectedButton),
                typeof(RadioButtonContent),
                typeof(RadioGroupToggleButtons),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );

        /// <summary>
        /// A width of 0 means keep the button's own width, because SetButtonDimensions applies only
        /// positive values; ButtonHeight works the same way.
        /// </summary>
        public static readonly BindableProperty ButtonWidthProperty =
            BindableProperty.Create(
                nameof(ButtonWidth),
                typeof(int),
                typeof(RadioGroupToggleButtons),
                defaultValue: 0
            );

        public static readonly BindableProperty ButtonHeightProperty =
            BindableProperty.Create(
                nameof(ButtonHeight),
                typeof(int),
                typeof(RadioGroupToggleButtons),
                defaultValue: 0
            );

        public static readonly BindableProperty ButtonPaddingProperty =
            BindableProperty.Create(
                nameof(ButtonPadding),
                typeof(Thickness),
                typeof(RadioGroupToggleButtons),
                defaultValue: new Thickness(0)
            );

        public List<RadioButtonContent> RadioButtonList
        {
            get => (List<RadioButtonContent>)GetValue(RadioButtonListProperty);
            set => SetValue(RadioButtonListProperty, value);
        }

        public RadioButtonContent SelectedButton
        {
            get => (RadioButtonContent)GetValue(SelectedButtonProperty);
            set => SetValue(SelectedButtonProperty, value);
        }

        public int ButtonWidth
        {
            get => (int)GetValue(ButtonWidthProperty);
            set => SetValue(ButtonWidthProperty, value);
        }

        public int ButtonHeight
        {
            get => (int)GetValue(ButtonHeightProperty);
            set => SetValue(ButtonHeightProperty, value);
        }

        public Thickness ButtonPadding
        {
            get => (Thickness)GetValue(ButtonPaddingProperty);
            set => SetValue(ButtonPaddingProperty, value);
        }

        public RadioGroupToggleButtons()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == RadioButtonListProperty.PropertyName)
            {
                // The children are regenerated from the list, so any size set on the previous
                // buttons is lost.
                BindableLayout.SetItemsSource(this, RadioButtonList);

                // Reapplies the stored width and height to the buttons that were just created.
                SetButtonDimensions(ButtonWidth, ButtonHeight);
            }

            else if (propertyName == SelectedButtonProperty.PropertyName)
            {
                // A null SelectedButton deselects every button.
                SetButtonSelected(SelectedButton);
            }

            else if (propertyName == ButtonWidthProperty.PropertyName ||
                     propertyName == ButtonHeightProperty.PropertyName)
            {
                SetButtonDimensions(ButtonWidth, ButtonHeight);
            }

            else if (propertyName == ButtonPaddingProperty.PropertyName)
            {
                SetButtonPadding(ButtonPadding);
            }
        }

        /// <summary>
        /// Handler for a toggle button click; a sender that is not a ToggleButton is ignored.
        /// </summary>
        void OnToggleButtonClicked(object sender, EventArgs e)
        {
            ToggleButton senderButton = sender as ToggleButton;

            if (senderButton != null)
            {
                // Clearing every child first leaves only the clicked button selected.
                foreach (var child in RadioButtonContainer.Children)
                {
                    if (child is ToggleButton button)
                    {
                        button.IsSelected = false;
                    }
                }

                senderButton.IsSelected = true;

                // For example, with item tags a, b and c and a clicked button whose Extras is b,
                // SelectedButton becomes item b. That fires SelectedButtonProperty, and
                // SetButtonSelected then reselects the same button. If no tag matches,
                // SelectedButton keeps its old value while the clicked button still looks
                // selected.
                foreach (var item in RadioButtonList)
                {
                    if (senderButton.Extras == item.Tag)
                    {
                        SelectedButton = item;
                        break;
                    }
                }
            }
        }

        void SetButtonSelected(RadioButtonContent buttonContent)
        {
            foreach (var child in RadioButtonContainer.Children)
            {
                if (child is ToggleButton senderButton)
                {
                    // The item's Tag is compared with each button's Extras using ==, and every
                    // button that does not match is deselected.
                    if (buttonContent != null && senderButton.Extras == buttonContent.Tag)
                    {
                        senderButton.IsSelected = true;
                    }
                    else
                    {
                        senderButton.IsSelected = false;
                    }
                }
            }
        }

        void SetButtonDimensions(int width, int height)
        {
            foreach (var child in RadioButtonContainer.Children)
            {
                if (child is ToggleButton button)
                {
                    // For example, width 0 and height 40 set only HeightRequest to 40, so the
                    // width request stays untouched.
                    if (width > 0) button.WidthRequest = width;
                    if (height > 0) button.HeightRequest = height;
                }
            }
        }

        void SetButtonPadding(Thickness padding)
        {
            foreach (var child in RadioButtonContainer.Children)
            {
                if (child is ToggleButton button)
                {
                    // The padding reaches only the buttons that exist at this moment.
                    button.Padding = padding;
                }
            }
        }
    }
}
