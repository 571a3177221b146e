/*
 * Shape used for indicators: circle or square.
 */
namespace Obroria.Controls
{
    public enum IndicatorsShape
    {
        Circle,
        Square
    }
}
