namespace Obroria.Redux
{
    /// <summary>
    /// A value that may be absent. A plain value converts to Some, and null converts to None.
    /// </summary>
    public struct Option<T> : IOption
    {
        private readonly T _value;

        private Option(T value)
        {
            _value = value;
            IsSome = true;
        }

        public static Option<T> None => default;

        public static Option<T> Some(T value) => new Option<T>(value);

        public bool IsSome { get; }

        /// <summary>
        /// Only meaningful when IsSome is true; None gives the type's default.
        /// </summary>
        public T Value => _value;

        public object ObjectValue => _value;

        public static implicit operator Option<T>(T value) => value == null ? None : Some(value);

        public override string ToString() => IsSome ? $"Some({_value})" : "None";
    }
}
