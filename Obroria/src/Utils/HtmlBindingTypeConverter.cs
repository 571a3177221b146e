/*
 * Claims bindings from a string to any WebViewSource type, with affinity 100, and wraps the string
 * as the HTML a web view loads.
 */
using System;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Utils
{
    /// <summary>
    /// Binds an HTML string to a web view's Source.
    /// </summary>
    public class HtmlBindingTypeConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) => fromType == typeof(string) && typeof(WebViewSource).IsAssignableFrom(toType) ? 100 : 0;

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            // A value that isn't a string gives a source whose Html is null; either way the
            // conversion reports success.
            result = new HtmlWebViewSource { Html = from as string };
            return true;
        }
    }
}
