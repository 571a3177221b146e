/*
 * Names the page transition animations the app can choose from, including slides, fades, circular
 * and horizontal moves, coach-mark steps and a return to the root.
 */
namespace Obroria.Models
{
    public enum TransitionType
    {
        Default,
        SlideUp,
        SlideDown,
        SlideUpFade,
        SlideDownFade,
        SlideLeft,
        FadeIn,
        CustomSlideLeft,
        CustomSlideRight,
        CustomSlideUp,
        CustomSlideDown,
        CustomSlideUpFade,
        CustomSlideDownFade,
        CustomFadeIn,
        BackwardsCircular,
        Horizontal,
        BackHorizontal,
        BackToRoot,
        ForwardCircular,
        CoachMarkForwards,
        CoachMarkBackwards,
        CoachMarkBackwardsStack,
        Fade,
        FadeWrap,
        New
    }
}
