/*
 * Gives the shared code Android's default font family and the user's system font scale.
 */
using Android.Content.Res;
using Obroria.Utils;

namespace Obroria.Droid.Utils
{
    public class PlatformService : BasePlatformService
    {
        #region Abstract implementation
        public override string GetPlatformDefaultFontFamily()
        {
            return "sans-serif";
        }

        public override float GetPlatformFontScale()
        {
            var conf = Resources.System.Configuration;
            // A non-positive scale falls back to 1.0, e.g. 1.3 is returned as is and 0 gives 1.0.
            if(conf.FontScale > 0)
            {
                return conf.FontScale;
            }
            return 1.0f;
        }

        #endregion
    }
}
