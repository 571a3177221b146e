using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;

namespace Obroria.Controls
{
    /// <summary>
    /// Slides a popup up from the bottom edge and back down when it closes.
    /// </summary>
    public class BottomSheetAnimation : MoveAnimation
    {
        public BottomSheetAnimation()
        {
            PositionIn = MoveAnimationOptions.Bottom;
            PositionOut = MoveAnimationOptions.Bottom;
        }
    }
}
