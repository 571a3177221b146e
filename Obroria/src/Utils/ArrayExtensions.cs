/*
 * Views an array as a non-generic IList, and counts it with 0 for a null array.
 */
using System.Collections;

namespace Obroria.Utils
{
    public static class ArrayExtensions
    {
        public static IList GetList<T>(this T[] array) => array;

        public static int GetCount<T>(this T[] array) => array?.Length ?? 0;
    }
}
