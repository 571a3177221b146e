/*
 * The four scroll directions: left, right, up and down.
 */
namespace Obroria.Controls
{
    public enum ScrollDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
