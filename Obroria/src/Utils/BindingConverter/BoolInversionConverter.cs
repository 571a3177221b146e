/*
 * Claims only bool-to-bool bindings, with affinity 100 for those and 0 for any other pair, and
 * passes on the negated value.
 */
using System;
using ReactiveUI;

namespace Obroria.Utils.BindingConverter
{
    /// <summary>
    /// Binds a bool to its opposite.
    /// </summary>
    public class BoolInversionConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) => fromType == typeof(bool) && toType == typeof(bool) ? 100 : 0;

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            // A null or non-bool value makes the cast throw instead of returning false.
            result = !(bool)from;
            return true;
        }
    }
}
