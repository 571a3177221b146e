/*
 * Returns a random int, taking an exclusiveMinValue that defaults to -1.
 */
namespace Obroria.Utils
{
    public interface IRandomGenerator
    {
        int GetRandomInt(int exclusiveMinValue = -1);
    }
}
