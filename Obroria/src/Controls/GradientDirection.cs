/*
 * Axis along which a gradient runs: horizontal or vertical.
 */
namespace Obroria.Controls
{
    public enum GradientDirection
    {
        Horizontal,
        Vertical
    }
}
