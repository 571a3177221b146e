using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A button with a short one-line label (a fan speed of the cleaning settings); the Android head
    /// draws it as a Button.
    /// </summary>
    public class SingleLineButton : Button
    {
    }
}
