/*
 * Untyped option view: whether a value exists, and that value as an object.
 */
namespace Obroria.Redux
{
    public interface IOption
    {
        bool IsSome { get; }

        object ObjectValue { get; }
    }
}
