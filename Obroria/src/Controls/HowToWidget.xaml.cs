/*
 * Shows a titled, horizontally scrolling list of video content items, plus a tappable "all videos"
 * element, all driven by bindable properties. Each property setter stores its value in the
 * bindable-property system. The property-changed override then copies the new value onto the named
 * child controls from the XAML part: the scroll view, the title label and a gesture recognizer.
 * The children hold no binding of their own, so they only change when these properties change.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HowToWidget : StackLayout
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                "Title", typeof(string), typeof(HowToWidget), string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// Assigning a different list raises a change and resets the scroll view's items. Adding or
        /// removing items in the current list raises no change on this property.
        /// </summary>
        public static readonly BindableProperty VideoContentListProperty =
            BindableProperty.Create(
                "VideoContentList", typeof(List<RobotCore.Content.Models.VideoContent>), typeof(HowToWidget), new List<RobotCore.Content.Models.VideoContent>(), BindingMode.TwoWay);

        public static readonly BindableProperty VideoSelectedCommandProperty =
            BindableProperty.Create(
                "VideoSelectedCommand", typeof(ICommand), typeof(HowToWidget), null, BindingMode.TwoWay);

        public static readonly BindableProperty AllVideosCommandProperty =
            BindableProperty.Create(
                "AllVideosCommand", typeof(ICommand), typeof(HowToWidget), null, BindingMode.TwoWay);

        /// <summary>
        /// This value is read only when AllVideosCommand changes. It must therefore be set before,
        /// or together with, the command to reach the gesture recognizer.
        /// </summary>
        public static readonly BindableProperty AllVideosCommandParameterProperty =
            BindableProperty.Create(
                "AllVideosCommandParameter", typeof(object), typeof(HowToWidget), null, BindingMode.TwoWay);


        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public List<RobotCore.Content.Models.VideoContent> VideoContentList
        {
            get => (List<RobotCore.Content.Models.VideoContent>)GetValue(VideoContentListProperty);
            set => SetValue(VideoContentListProperty, value);
        }

        public ICommand VideoSelectedCommand
        {
            get => (ICommand)GetValue(VideoSelectedCommandProperty);
            set => SetValue(VideoSelectedCommandProperty, value);
        }

        public ICommand AllVideosCommand
        {
            get => (ICommand)GetValue(AllVideosCommandProperty);
            set => SetValue(AllVideosCommandProperty, value);
        }

        public object AllVideosCommandParameter
        {
            get => GetValue(AllVideosCommandParameterProperty);
            set => SetValue(AllVideosCommandParameterProperty, value);
        }

        public HowToWidget()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matches the changed property's name against each registered name and forwards only that
        /// one value to its child control.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == VideoContentListProperty.PropertyName)
            {
                HorizontalVideoScroll.ItemsSource = VideoContentList;
            }
            else if (propertyName == TitleProperty.PropertyName)
            {
                TitleLabel.Text = Title;
            }
            else if (propertyName == VideoSelectedCommandProperty.PropertyName)
            {
                // A null command is not forwarded, so the scroll view keeps whatever command it
                // had before.
                if (VideoSelectedCommand != null)
                {
                    HorizontalVideoScroll.SelectedCommand = VideoSelectedCommand;
                }
            }
            else if (propertyName == AllVideosCommandProperty.PropertyName)
            {
                if (AllVideosCommand != null)
                {
                    AllVideosGR.Command = AllVideosCommand;

                    // A null parameter leaves the recognizer's earlier parameter in place rather
                    // than clearing it.
                    if (AllVideosCommandParameter != null)
                    {
                        AllVideosGR.CommandParameter = AllVideosCommandParameter;
                    }
                }
            }
        }
    }
}
