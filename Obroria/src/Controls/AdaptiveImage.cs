/*
 * Keeps a cached image's measured size in proportion to its natural size while fitting it into the
 * available space. OnMeasure takes the base request as the natural size and rescales it to
 * whichever constraints are bounded.
 */
using System;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class AdaptiveImage : FFImageLoading.Forms.CachedImage
    {
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var sizeRequest = base.OnMeasure(widthConstraint, heightConstraint);

            // An unmeasured image gives 0/0, which is NaN, and in that case the base request is
            // returned unchanged.
            var aspect = sizeRequest.Request.Width / sizeRequest.Request.Height;

            if (Double.IsNaN(aspect))
            {
                return sizeRequest;
            }

            // With only the width bounded, the height follows from it: a 200x100 image given width
            // 300 measures 300x150.
            if (Double.IsInfinity(heightConstraint))
            {
                if (Double.IsInfinity(widthConstraint))
                {
                    widthConstraint = sizeRequest.Request.Width;
                    heightConstraint = sizeRequest.Request.Height;
                }
                else
                {
                    heightConstraint = widthConstraint * sizeRequest.Request.Height / sizeRequest.Request.Width;
                }
            }
            else if (Double.IsInfinity(widthConstraint))
            {
                widthConstraint = heightConstraint * sizeRequest.Request.Width / sizeRequest.Request.Height;
            }
            else
            {
                // When both sides are bounded, the image scales by the tighter side: 200x100 in
                // 300x300 has aspect 2, which is at least 1, so scale = 300/200 = 1.5, giving
                // 300x150.
                var constraintAspect = widthConstraint / heightConstraint;

                var scale = aspect >= constraintAspect
                    ? widthConstraint / sizeRequest.Request.Width
                    : heightConstraint / sizeRequest.Request.Height;

                widthConstraint = sizeRequest.Request.Width * scale;
                heightConstraint = sizeRequest.Request.Height * scale;
            }

            sizeRequest = new SizeRequest(new Size(widthConstraint, heightConstraint));

            return sizeRequest;
        }
    }
}
