using System;
using StructuredLogging;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obroria.Models
{
    /// <summary>
    /// Similar in spirit to a record, Our custom system also provides
    /// structural equality, a useful ToString method, and
    /// good hash code support. It is a class instead of a struct is
    /// because it uses default initial values for the fields.
    ///
    /// Unlike Record, ManualRecord is given its values by the derived
    /// class instead of reading them by reflection.
    ///
    /// Intended usage example:
    ///
    /// public class DeviceInfo : ManualRecord
    /// {
    ///   public DeviceInfo(object[] values) : base(values) { }
    ///   public DeviceInfo() : base() { }
    ///
    ///   public readonly string MqttTopic;
    ///   public readonly string Name;
    ///
    ///   public Dictionary<string, string> AttributesByTopic {
    ///     get {
    ///       var tokens = MqttTopic.Split('/');
    ///       return new Dictionary<string, string> {
    ///         { "model", tokens[tokens.Length - 2] },
    ///         { "serial", tokens[tokens.Length - 3] }
    ///       };
    ///     }
    ///   }
    /// }
    /// </summary>
    public abstract class ManualRecord
    {
        private readonly object[] _values;

        /// <summary>
        /// Allows a class to use a custom values getter.
        /// </summary>
        /// <param name="values"></param>
        protected ManualRecord(params object[] values)
        {
            // Keeps the array itself, not a copy. Values are fixed at construction, so later field
            // changes do not affect equality. A derived base() call gives an empty array, which
            // makes all instances of that type equal.
            this._values = values;
        }

        // Uses the same language extension as in Record
        private static Func<object, object, bool> _equality = RecordUtil.EqualityFunction<ManualRecord>(o => o._values);


        /// <summary>
        /// Equal only for the same runtime type with element-wise equal values.
        /// </summary>
        public override bool Equals(object obj) => _equality(this, obj);

        public override int GetHashCode() => RecordUtil.GetHashCode(_values);

        /// <summary>
        /// Serializes public members, not the private values array.
        /// </summary>
        public override string ToString() => RecordUtil.ToString(this);
    }
}
