/*
 * Plays a bundled raw video resource, named by AnimationView.Source, inside a FrameLayout, and
 * maps the element's CurrentVideoStatus onto start, pause and rewind. On the first attach the
 * renderer turns the resource name into an android.resource URI. ResponsiveVideoView reads the
 * video's pixel size from its metadata before passing the URI on to the base VideoView. The
 * renderer then copies the display size into the view, so OnMeasure can scale the video to fill
 * it. While the status is Playing, a Completion handler tracked by the subscribed flag restarts
 * the video so it loops; Paused, Stopped and Dispose detach it.
 */
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Util;
using Android.Widget;
using Obroria.Controls;
using StructuredLogging;
using System;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
using Uri = Android.Net.Uri;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.AnimationView), typeof(Obroria.Droid.CustomRenderers.AnimationViewRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class AnimationViewRenderer : ViewRenderer<AnimationView, FrameLayout>
    {
        /// <summary>
        /// Null until an element with a non-empty Source is attached; SetVideoStatus and the
        /// completion handler do nothing while it is null.
        /// </summary>
        private ResponsiveVideoView videoView;
        /// <summary>
        /// True while VideoView_Completion is attached to videoView.Completion, so the handler is
        /// never added twice or removed when absent.
        /// </summary>
        bool subscribed = false;

        public AnimationViewRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<AnimationView> e)
        {
            base.OnElementChanged(e);

            // Builds the native view only on an attach with no native control yet; an empty Source
            // leaves Control null and videoView unset.
            if (e.NewElement != null && Control == null)
            {
                var element = Element as AnimationView;
                if (!string.IsNullOrEmpty(element.Source))
                {
                    videoView = new ResponsiveVideoView(Context);
                    // Source is a raw resource entry name; GetIdentifier returns 0 when no
                    // resource of that name exists.
                    var id = Resources.GetIdentifier(element.Source, "raw", Context.PackageName);
                    var res = Context.Resources;

                    var uri = new Uri.Builder()
                        .Scheme(ContentResolver.SchemeAndroidResource)
                        .Authority(res.GetResourcePackageName(id))
                        .AppendPath(res.GetResourceTypeName(id))
                        .AppendPath(res.GetResourceEntryName(id))
                        .Build();

                    // The override reads the video's width and height before its base call, so
                    // videoWidth and videoHeight are filled in before the check below.
                    videoView.SetVideoURI(uri);

                    var control = new FrameLayout(Context);
                    // If reading the metadata failed, both sizes stay 0 and the video view is
                    // never added to the layout.
                    if (videoView.videoWidth > 0 && videoView.videoHeight > 0)
                    {
                        DisplayMetrics displayMetrics = this.Context.Resources.DisplayMetrics;
                        var height = displayMetrics.HeightPixels;
                        var width = displayMetrics.WidthPixels;
                        // The full display size in pixels becomes the target box that OnMeasure
                        // scales the video into.
                        videoView.viewWidth = width;
                        videoView.viewHeight = height;

                        control.AddView(videoView, new FrameLayout.LayoutParams(videoView.Width, videoView.Height)
                        {
                            Gravity = Android.Views.GravityFlags.CenterHorizontal | Android.Views.GravityFlags.Bottom
                        });
                    }

                    // The FrameLayout becomes the native control even when it holds no video, so
                    // Control is non-null afterwards and this setup does not run again.
                    SetNativeControl(control);

                    // Applies whatever status the element already has, so an element created as
                    // Playing starts at once.
                    SetVideoStatus(element.CurrentVideoStatus);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only status changes are handled here; a Source change after the first attach is not
            // reloaded.
            if (e.PropertyName == AnimationView.CurrentVideoStatusProperty.PropertyName)
            {
                var element = Element as AnimationView;
                SetVideoStatus(element.CurrentVideoStatus);
            }
        }

        /// <summary>
        /// Playing attaches the loop handler and starts playback. Paused detaches it and pauses in
        /// place. Stopped detaches it, pauses and seeks to 0, so the next Start begins at the
        /// beginning.
        /// </summary>
        public void SetVideoStatus(AnimationView.VideoStatus status)
        {
            if (videoView != null)
            {
                switch (status)
                {
                    case AnimationView.VideoStatus.Playing:

                        if (!subscribed)
                        {
                            videoView.Completion += VideoView_Completion;
                            subscribed = true;
                        }

                        videoView.Start();

                        break;
                    case AnimationView.VideoStatus.Paused:

                        if (subscribed)
                        {
                            videoView.Completion -= VideoView_Completion;
                            subscribed = false;
                        }

                        // Pause is only called while the video is actually playing.
                        if (videoView.IsPlaying)
                            videoView.Pause();

                        break;
                    case AnimationView.VideoStatus.Stopped:

                        if (subscribed)
                        {
                            videoView.Completion -= VideoView_Completion;
                            subscribed = false;
                        }

                        if (videoView.IsPlaying)
                            videoView.Pause();
                        videoView.SeekTo(0);

                        break;
                }
            }
        }

        /// <summary>
        /// Detaches the loop handler before disposing the video view; an exception from this or
        /// from the base disposal is logged at debug level and swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (videoView != null)
                    {
                        if (subscribed)
                        {
                            videoView.Completion -= VideoView_Completion;
                            subscribed = false;
                        }

                        videoView.Dispose();
                    }
                }
                base.Dispose(disposing);
            }
            catch (Exception e)
            {
	            StructuredLogger.Debug("Crashed in Dispose of AnimationViewRenderer " + e.Message);	
            }
        }

        /// <summary>
        /// Loops playback by rewinding to 0 and starting again; it is attached only while the
        /// status is Playing.
        /// </summary>
        private void VideoView_Completion(object sender, EventArgs e)
        {
            if (videoView != null)
            {
                videoView.SeekTo(0);
                videoView.Start();
            }
        }
    }

    /// <summary>
    /// VideoView that records the source video's pixel size and a target view size. It measures
    /// itself to scale the video toward that target while keeping the video's aspect ratio.
    /// </summary>
    public class ResponsiveVideoView: VideoView
    {
        /// <summary>
        /// Pixel size of the video, taken from its metadata; both stay 0 when reading fails.
        /// </summary>
        public int videoWidth;
        public int videoHeight;
        /// <summary>
        /// Target size in pixels, set by the renderer to the display size.
        /// </summary>
        public int viewWidth;
        public int viewHeight;

        public ResponsiveVideoView(Context context) : base(context)
        {

        }

        public override void SetVideoURI(Uri uri)
        {
            try
            {
                // The retriever returns width and height as strings; a missing or non-numeric
                // value makes int.Parse throw, which is logged as a warning.
                var metaRetriever = new MediaMetadataRetriever();
                metaRetriever.SetDataSource(this.Context, uri);
                // get the height and width of the video
                videoWidth = int.Parse(metaRetriever.ExtractMetadata(MetadataKey.VideoWidth));
                videoHeight = int.Parse(metaRetriever.ExtractMetadata(MetadataKey.VideoHeight));
            }
            catch (Exception e)
            {
	            StructuredLogger.Warn("An error occurred while trying to display a video on Android: " + e.Message);
            }

            // Runs even when reading the metadata failed, so the video source is still set.
            base.SetVideoURI(uri);
        }

        // Without this, the VideoPlayer does not know how large it should be
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int height;
            int width;
            // xPanning is the height gap and yPanning the width gap between the target and the
            // video, in pixels; whichever gap is larger decides which side drives the scaling.
            var xPanning = viewHeight - videoHeight;
            var yPanning = viewWidth- videoWidth;

            /* To preserve the aspect ratio of the video, we must calculate the zoom (scale) required to fit the size of the screen */
            if (xPanning > yPanning)
            {
                // scale video object to fill height of phone
                height = videoHeight + (xPanning + (yPanning / 2));
                // Example: a 1080x1920 target and a 720x1280 video give xPanning 640 and yPanning
                // 360. Height is then 1280 + (640 + 180) = 2100, and width is round(720 / 1280 *
                // 2100) = 1181.
                width = (int)Math.Round(((double)videoWidth / videoHeight) * height);
            }
            else
            {
                //scale video object to fill width of phone
                width = videoWidth + yPanning + xPanning / 2;
                // Width-driven branch, also taken when both gaps are equal; it uses the same
                // formula with the roles swapped, and height follows from the video's aspect
                // ratio.
                height = (int)Math.Round(((double)videoHeight / videoWidth) * width);
            }


            SetMeasuredDimension(width, height);
        }
    }
}
