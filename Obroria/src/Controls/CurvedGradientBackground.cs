namespace Obroria.Controls
{
    /// <summary>
    /// The dark blue gradient that history pages lay behind their content.
    /// </summary>
    public class CurvedGradientBackground : GradientContentView
    {
        public CurvedGradientBackground()
        {
            GradientStartColor = ObroriaColor.DarkBlueGradientStart;
            GradientEndColor = ObroriaColor.DarkBlueGradientEnd;
        }
    }
}
