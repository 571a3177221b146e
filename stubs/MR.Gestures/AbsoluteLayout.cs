// Stand-in for MR.Gestures (Forms part): the AbsoluteLayout the XAML uses as a plain container.
namespace MR.Gestures
{
    public class AbsoluteLayout : Xamarin.Forms.AbsoluteLayout
    {
    }
}
