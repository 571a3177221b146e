/*
 * Axis of a carousel view: horizontal or vertical.
 */
namespace Obroria.Controls
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical

    }
}
