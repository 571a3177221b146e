using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using StructuredLogging;
using System.Collections.Generic;

namespace Obroria.Models
{
    /// <summary>
    /// Basic record class supporting structural equality and hash code
    /// generation, as well as a ToString implementation that renders the
    /// type and members as JSON.
    /// </summary>
    public abstract class Record
    {
        /// <summary>
        /// Getter cache keyed by runtime type, filled on the first use of each type. Records are made on the UI thread
        /// and on message threads at once, so the cache is a concurrent one (a plain dictionary was corrupted for good).
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<Type, Func<object, object[]>> _getValues = new System.Collections.Concurrent.ConcurrentDictionary<Type, Func<object, object[]>>();

        // Language extension trick using Lazy<T>
        // Simply use ValuesFor(obj)
        public static Lazy<object[]> ValuesFor(object o)
        {
            // Only the getter is built here. Property reads are deferred through Lazy because this
            // runs in the base constructor, before derived fields and constructor bodies have set
            // their values.
            var type = o.GetType();
            if (!_getValues.ContainsKey(type))
            {
                _getValues[type] = RecordUtil.BuildValuesGetterForType(type);
            }
            // Values are read once, on the first Equals or GetHashCode, and then cached. Later
            // property changes are not seen, so a record must not change after it has been
            // compared or hashed.
            return new Lazy<object[]>(() => _getValues[type](o));
        }

        private readonly Lazy<object[]> _values;

        /// <summary>
        /// GetType on this returns the derived type, even inside the base constructor.
        /// </summary>
        protected Record() => _values = ValuesFor(this);

        private static Func<object, object, bool> _equality = RecordUtil.EqualityFunction<Record>(o => o._values.Value);

        public override bool Equals(object obj) => _equality(this, obj);

        public override int GetHashCode() => RecordUtil.GetHashCode(_values.Value);

        public override string ToString() => RecordUtil.ToString(this);
    }

    /// <summary>
    /// A collection of useful static methods.
    /// </summary>
    public static class RecordUtil
    {
        /// <summary>
        /// Use all tested values to build a hash function. This is intentionally
        /// not the same as the value returned by base.GetHashCode().
        /// </summary>
        /// <param name="values">Null values hash to 0</param>
        /// <returns></returns>
        public static int GetHashCode(Object[] values)
        {
            // Order-sensitive mix seeded with int.MinValue that wraps on overflow. Empty input
            // gives int.MinValue. One element with hash h gives 1610612736 + h, since MinValue <<
            // 6 is 0 and MinValue >> 2 is -536870912. Null elements count as 0.
            return values.Aggregate(int.MinValue, (acc, obj) =>
                {
                    unchecked
                    {
                        var one = obj == null ? 0 : SequenceAwareHashCode(obj);
                        return acc + (one) + ((acc << 6) + (acc >> 2));
                    }
                });
        }

        private class SequenceAwareComparer : IEqualityComparer<object>
        {
            public bool Equals(object x, object y)
            {
                return SequenceAwareEquality(x, y);
            }

            public int GetHashCode(object obj)
            {
                // SequenceEqual only calls Equals, so this plain hash is not consulted there.
                return obj.GetHashCode();
            }
        }

        private static SequenceAwareComparer _seqAwareComparer = new SequenceAwareComparer();

        /// <summary>
        /// The project's JSON settings are applied when this class is first used,
        /// since the DefaultSettings setter may be mutated as with any other library.
        /// </summary>
        static RecordUtil()
        {
            // Replaces JsonConvert.DefaultSettings for the whole process, not just for records.
            // Output has no $type entries, is indented, and writes enums as camelCase names, so
            // WEEK becomes "week". InitializeJsonSettings has an empty body; calling it only
            // forces this constructor to run.
            JsonConvert.DefaultSettings = () => {
                var settings = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None,
                    Formatting = Formatting.Indented
                };
                settings.Converters.Add(
                    new Newtonsoft.Json.Converters.StringEnumConverter { NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy() }
                );
                return settings;
            };
        }

        /// <summary>
        /// Compare two object arrays, calling the recursive one SequenceAwareEquality
        /// on each member of each array.
        /// </summary>
        /// <param name="one">Null values are compared with object.Equals</param>
        /// <param name="two">Null values are compared with object.Equals</param>
        /// <returns></returns>
        public static bool Equals(object[] one, object[] two)
        {
            // Both arrays must be non-null. Elements are compared by position, so both sides need
            // the same getter order, which the same-type check in EqualityFunction ensures.
            if (one.Length != two.Length)
            {
                return false;
            }
            else
            {
                for (var i = 0; i < one.Length; i++)
                {
                    var left = one[i];
                    var right = two[i];
                    if (!SequenceAwareEquality(left, right)) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Provides convenient structural equality, both for records and arrays.
        ///
        /// Not needed by users of this utility class.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="getValues">Used to extract values from records</param>
        /// <returns></returns>
        public static Func<object, object, bool> EqualityFunction<T>(Func<T, object[]> getValues)
        {
            return (object one, object two) =>
            {
                // Reference equality is checked first, which also makes two nulls equal.
                if (one == two) return true;
                if (one is T && two is T)
                {
                    // The runtime types must match exactly, so a derived instance never equals its
                    // base, even with identical values.
                    if (one.GetType() != two.GetType()) return false;
                    var left = (T)one;
                    var right = (T)two;
                    var l_values = getValues(left);
                    var r_values = getValues(right);
                    // Resolves to the object[] overload above, not to object.Equals.
                    return Equals(l_values, r_values);
                }
                return false;
            };
        }

        /// <summary>
        /// This allows comparison of two sequences, which can't normally be
        /// compared by the reference Equals method.
        ///
        /// Not needed by users of this utility class.
        /// </summary>
        /// <param name="one">Null values are compared with object.Equals</param>
        /// <param name="two">Null values are compared with object.Equals</param>
        /// <returns></returns>
        private static bool SequenceAwareEquality(object one, object two)
        {
            // Any sequence, strings included, is compared element by element in order, recursing
            // into nested sequences. The same items in a different enumeration order compare
            // unequal. A sequence compared against null or a non-sequence logs a warning and is
            // unequal.
            if (one is System.Collections.IEnumerable one_) {
                var left = one_.Cast<object>();
                var two_ = two as System.Collections.IEnumerable;
                if (two_ == null) {
                    StructuredLogger.Warn("something is null unexpectedly",
                        StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown, StructuredLog.SLogCode.Unknown,
                        "", null);
                    return false;
                }
                var right = two_.Cast<object>();
                return left.SequenceEqual(right, _seqAwareComparer);
            }
            else return object.Equals(one, two);
        }

        /// <summary>
        /// This replaces the GetHashCode method when the item being hashed is a
        /// sequence or a primitive. Strings are enumerable but are hashed
        /// directly, so the order of the pattern matches is important.
        ///
        /// Not needed by users of this utility class.
        /// </summary>
        /// <param name="obj">null returns 0</param>
        /// <returns></returns>
        private static int SequenceAwareHashCode(Object obj)
        {
            switch (obj)
            {
                case null:
                    return 0;
                case string s:
                    return s.GetHashCode();
                case System.Collections.IEnumerable e:
                    // Non-string sequences hash their elements recursively, in order.
                    return GetHashCode(e.Cast<Object>().ToArray());
                default:
                    return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Ensures the project's JSON settings have been applied.
        /// </summary>
        public static void InitializeJsonSettings()
        {
        }

        /// <summary>
        /// Just a wrapper around JSON.Net.
        /// </summary>
        /// <param name="o">The object to serialize</param>
        /// <returns>A printable representation of the object</returns>
        public static string ToString(object o)
        {
            try
            {
                // Any serializer exception falls back to the reflection listing below.
                return JsonConvert.SerializeObject(o);
            }
            catch
            {
                return NoJsonToString(o);
            }
        }

        /// <summary>
        /// In cases in which we can't convert the record to json
        /// due to mono/xamarin limits on introspection, we have
        /// a manual fallback - it's not a great fallback yet, it just
        /// gives the properties.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string NoJsonToString(object o)
        {
            var t = o.GetType();
            var st = new System.Text.StringBuilder();
            // Output looks like (Point  X=1 Name="a" Tags=[x, y]), with two spaces after the type
            // name, strings quoted and sequences joined. Null values print as empty.
            st.Append("(" + t.Name + " ");
            foreach (PropertyInfo p in t.GetTypeInfo().GetProperties())
            {
                var val = p.GetValue(o);
                switch (val)
                {
                    case string s: val = $"\"{val}\""; break;
                    case System.Collections.IEnumerable e: {
                        val = "[" + string.Join(", ", e.Cast<Object>()) + "]";
                        break;
                    }
                }
                st.Append($" {p.Name}={val}");
            }
            st.Append(")");
            return st.ToString();
        }

        /// <summary>
        /// Gets the value of each public property in the type used to create it,
        /// via reflection
        ///
        /// </summary>
        /// <param name="input"></param>
        /// <returns>Gets array containing evaluated thunks for each property in record</returns>
        public static Func<object, object[]> BuildValuesGetterForType(Type input)
        {
            // Includes public properties, inherited ones too. Each is read on every evaluation, so
            // a getter that throws makes Equals and GetHashCode throw.
            var properties = input.GetTypeInfo().GetProperties();
            var getters = properties.Select(FromPropBasic).ToArray();
            return (o) => getters.Select(g => g(o)).ToArray();
        }

        /// <summary>
        /// Equivalent of a getter, as was replaced with the more direct method
        /// below.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private static Func<object, object> FromPropBasic(PropertyInfo p) => p.GetValue;

        /// <summary>
        /// This uses the CreateDelegate method to make a Func (MSIL compiled idential
        /// to a compiled C# lambda) from this particular syntax. We initially
        /// thought it was worth something, but it doesn't effect performance
        /// measurably.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private static Func<object, object> FromPropDelegate(PropertyInfo p)
            {
            var declr = p.DeclaringType;
            var method = p.GetGetMethod();
            var ret = method.ReturnType;
            var funcT = typeof(Func<,>);
            var funcId = funcT.MakeGenericType(declr, ret);

            var delg = method.CreateDelegate(funcId);
            return (o) => delg.DynamicInvoke(new object[]{o});
        }

        /// <summary>
        /// As a basic inquiry into whether CreateDelegate changed anything
        /// performance wise, we use a magic trick here to make a dynamically
        /// typed delegate with more casting overhead. Seems to be the same.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static Func<object, object> FromPropDelegateAlt(PropertyInfo p)
        {
            var declr = p.DeclaringType;
            var method = p.GetGetMethod();
            var ret = method.ReturnType;
            // Looked up by name at run time, so renaming FromPropDelegateTyped breaks this call.
            var staticMethod = typeof(RecordUtil).GetRuntimeMethod("FromPropDelegateTyped", new [] {typeof(MethodInfo)});
            var typed = staticMethod.MakeGenericMethod(declr, ret);
            return (Func<object, object>)typed.Invoke(null, new object[]{method});
        }

        public static Func<object, object> FromPropDelegateTyped<T,P>(MethodInfo mi)
        {
            // Objects not of type T throw InvalidCastException when the returned function runs.
            var delg = (Func<T,P>)mi.CreateDelegate(typeof(Func<T,P>));
            return (o) => delg((T)o);
        }
    }

}
