// Stand-in for Rg.Plugins.Popup: the sides a MoveAnimation moves from and to.
namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Top,
        Right,
        Bottom
    }
}
