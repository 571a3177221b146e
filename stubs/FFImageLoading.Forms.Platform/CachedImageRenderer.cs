// Stand-in for FFImageLoading.Forms.Platform (Android): Init readies the renderer; the host draws no images.
namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(bool? enableFastRenderer) => IsInitialized = true;
    }
}
