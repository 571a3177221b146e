// Stand-in for FFImageLoading.Forms: an image source that reads a manifest resource of an assembly.
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class EmbeddedResourceImageSource : StreamImageSource
    {
        public EmbeddedResourceImageSource(string resourceName, Assembly assembly)
        {
            Stream = token => Task.FromResult<Stream>(assembly.GetManifestResourceStream(resourceName));
        }
    }
}
