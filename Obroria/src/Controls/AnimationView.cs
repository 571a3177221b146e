/*
 * Holds a video resource name and a play state for the platform renderer to act on. The view draws
 * nothing itself. Source and CurrentVideoStatus are plain bindable properties, with no change
 * callbacks in this class.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// Plays the video resource named by Source; CurrentVideoStatus starts, pauses and stops it
    /// (through the platform renderer).
    /// </summary>
    public class AnimationView : View
    {
        public enum VideoStatus
        {
            Playing,
            Paused,
            Stopped
        }

        /// <summary>
        /// Has no default, so Source is null until it is set.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(AnimationView));
        /// <summary>
        /// Starts Stopped. TwoWay lets a status written by the renderer flow back to the bound
        /// source, not only from the source to the view.
        /// </summary>
        public static readonly BindableProperty CurrentVideoStatusProperty = BindableProperty.Create(nameof(CurrentVideoStatus), typeof(VideoStatus), typeof(AnimationView), VideoStatus.Stopped, BindingMode.TwoWay);

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public VideoStatus CurrentVideoStatus
        {
            get => (VideoStatus)GetValue(CurrentVideoStatusProperty);
            set => SetValue(CurrentVideoStatusProperty, value);
        }
    }
}
