/*
 * Reports whether an image ships with this app as a drawable resource.
 */
using System.IO;
using Android.App;
using Android.Content;
using Obroria.Utils;

namespace Obroria.Droid.Utils
{
    public class ImageHelper : IImageHelper
    {
        public bool ImageExists(string imageName)
        {
            Context context = Application.Context;
            var res = context.Resources;

            // Resource names are looked up without extension and in lowercase, so "Logo.png"
            // becomes "logo". GetIdentifier returns 0 when there is no match.
            var name = Path.GetFileNameWithoutExtension(imageName);
            var resID = res.GetIdentifier(name.ToLower(), "drawable", context.PackageName);
            return resID != 0;
        }
    }
}
