using System.Reflection;

namespace Obroria.Utils
{
    public static class ObjectExtensions
    {
        private static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// A shallow copy: a new object with the same field values (a value or a string is itself).
        /// </summary>
        public static T Copy<T>(this T value)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            return (T)MemberwiseCloneMethod.Invoke(value, null);
        }
    }
}
