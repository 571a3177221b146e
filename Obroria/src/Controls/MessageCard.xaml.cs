/*
 * Turns a message card into a swipe-to-reveal drawer. Bindable properties carry an image, three
 * texts and two commands, and OnPropertyChanged copies them into named child views. A horizontal
 * pan slides the message container and the clear button left together, limited to the button's
 * width, and on release the drawer snaps fully open or closed. IsDrawerOpen is shared state: the
 * snap methods write it, and a tap reads it to choose between closing the drawer and running
 * ClickCommand.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Obroria.Controls
{
    public partial class MessageCard : RelativeLayout
    {
        #region Custom properties

        /// <summary>
        /// None of the six properties has a default value, so each reads as null until it is set.
        /// </summary>
        public static readonly BindableProperty MessageImageProperty =
            BindableProperty.Create(
                nameof(MessageImage),
                typeof(ImageSource),
                typeof(MessageCard)
            );

        public static readonly BindableProperty MessageTitleProperty =
            BindableProperty.Create(
                nameof(MessageTitle),
                typeof(string),
                typeof(MessageCard)
            );

        public static readonly BindableProperty MessageDescriptionProperty =
            BindableProperty.Create(
                nameof(MessageDescription),
                typeof(string),
                typeof(MessageCard)
            );

        public static readonly BindableProperty MessageDeliveryProperty =
            BindableProperty.Create(
                nameof(MessageDelivery),
                typeof(string),
                typeof(MessageCard)
            );

        public static readonly BindableProperty ClickCommandProperty =
            BindableProperty.Create(
                nameof(ClickCommand),
                typeof(ICommand),
                typeof(MessageCard)
            );

        public static readonly BindableProperty CloseCommandProperty =
            BindableProperty.Create(
                nameof(CloseCommand),
                typeof(ICommand),
                typeof(MessageCard)
            );

        public ImageSource MessageImage
        {
            get { return (ImageSource) GetValue(MessageImageProperty); }
            set { SetValue(MessageImageProperty, value); }
        }

        public string MessageTitle
        {
            get { return (string) GetValue(MessageTitleProperty); }
            set { SetValue(MessageTitleProperty, value); }
        }

        public string MessageDescription
        {
            get { return (string) GetValue(MessageDescriptionProperty); }
            set { SetValue(MessageDescriptionProperty, value); }
        }

        public string MessageDelivery
        {
            get { return (string) GetValue(MessageDeliveryProperty); }
            set { SetValue(MessageDeliveryProperty, value); }
        }

        public ICommand ClickCommand
        {
            get { return (ICommand) GetValue(ClickCommandProperty); }
            set { SetValue(ClickCommandProperty, value); }
        }

        public ICommand CloseCommand
        {
            get { return (ICommand) GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }

        #endregion

        /// <summary>
        /// Only MoveDrawerToOpen and MoveDrawerToClose change this flag, so pan updates in progress
        /// do not affect it.
        /// </summary>
        private bool IsDrawerOpen;

        public MessageCard()
        {
            InitializeComponent();

            // Pan events drive the drawer, while the tap gesture below drives clicks.
            PanGesture.PanUpdated += PanUpdated;

            // https://github.com/xamarin/Xamarin.Forms/issues/11648

            Xamarin.Forms
                .Application
                .Current
                .On<Xamarin.Forms.PlatformConfiguration.iOS>()
                .SetPanGestureRecognizerShouldRecognizeSimultaneously(true);

            // Set control based on properties

            MessageImageView.Source = MessageImage ?? "";

            // Null values become empty strings here, but later updates in OnPropertyChanged copy
            // the value without that substitution.
            MessageTitleView.Text = MessageTitle ?? "";

            MessageDescriptionView.Text = MessageDescription ?? "";

            MessageDeliveryView.Text = MessageDelivery ?? "";

            // The tap goes through MessageClicked, not straight to ClickCommand, so an open drawer
            // can catch the tap first; ClickCommand is read when the tap happens.
            MessageContainerClickedGesture.Command = new Command(MessageClicked);

            // The clear button runs CloseCommand directly and does not change IsDrawerOpen.
            ClearButton.Command = CloseCommand;
        }

        /// <summary>
        /// The base call runs first, then each branch copies one matching bindable property into
        /// its view; other property names fall through untouched.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == MessageImageProperty.PropertyName)
            {
                MessageImageView.Source = MessageImage;
            }

            if (propertyName == MessageTitleProperty.PropertyName)
            {
                MessageTitleView.Text = MessageTitle;
            }

            if (propertyName == MessageDescriptionProperty.PropertyName)
            {
                MessageDescriptionView.Text = MessageDescription;
            }

            if (propertyName == MessageDeliveryProperty.PropertyName)
            {
                MessageDeliveryView.Text = MessageDelivery;
            }

            if (propertyName == ClickCommandProperty.PropertyName)
            {
                // The gesture still points at MessageClicked, which picks up the new ClickCommand
                // on the next tap.
                MessageContainerClickedGesture.Command = new Command(MessageClicked);
            }

            if (propertyName == CloseCommandProperty.PropertyName)
            {
                ClearButton.Command = CloseCommand;
            }
        }

        /// <summary>
        /// TotalX is clamped between -buttonWidth and 0, so the card only slides left and never
        /// past the button. For example, with a 90-wide button, TotalX -120 becomes -90 and TotalX
        /// 30 becomes 0.
        /// </summary>
        private void PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            var dataX = e.TotalX;
            var buttonWidth = ClearButton.Width;
            // This is read before this event moves anything, so on Completed it holds the offset
            // from the last Running update.
            var buttonX = ClearButton.TranslationX;

            if (dataX > 0)
            {
                dataX = 0;
            }

            if (dataX < -buttonWidth)
            {
                dataX = -buttonWidth;
            }

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    ClearButton.TranslationX = dataX;
                    MessageContainer.TranslationX = dataX;
                    break;
                case GestureStatus.Completed:
                    // The drawer opens only if it was dragged past about two thirds of the button
                    // width. With width 90 the limit is -59.4: an offset of -40 closes and -70
                    // opens.
                    if (buttonX > -buttonWidth * 0.66)
                    {
                        MoveDrawerToClose();
                    }
                    else
                    {
                        MoveDrawerToOpen();
                    }

                    break;
            }
        }

        private void MoveDrawerToClose()
        {
            // The animations are not awaited, so IsDrawerOpen changes at once, before the 100 ms
            // slide finishes.
            ClearButton.TranslateTo(x: 0, y: 0, length: 100, easing: Easing.CubicIn);
            MessageContainer.TranslateTo(x: 0, y: 0, length: 100, easing: Easing.CubicIn);

            IsDrawerOpen = false;
        }

        private void MoveDrawerToOpen()
        {
            // The width is read at call time, so the open position follows the button's current
            // layout.
            var buttonWidth = ClearButton.Width;

            ClearButton.TranslateTo(x: -buttonWidth, y: 0, length: 100, easing: Easing.CubicIn);
            MessageContainer.TranslateTo(x: -buttonWidth, y: 0, length: 100, easing: Easing.CubicIn);

            IsDrawerOpen = true;
        }

        /// <summary>
        /// obj is the parameter the tap gesture passes, and it is forwarded unchanged to
        /// ClickCommand.
        /// </summary>
        private void MessageClicked(object obj)
        {
            if (IsDrawerOpen)
            {
                MoveDrawerToClose();
            }
            else
            {
                ClickCommand?.Execute(obj);
            }
        }
    }
}
