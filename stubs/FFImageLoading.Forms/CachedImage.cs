// Stand-in for FFImageLoading.Forms: the image view the XAML and code use (Source, Aspect); Forms' own
// Image does the work.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
