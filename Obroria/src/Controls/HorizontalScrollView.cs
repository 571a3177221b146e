/*
 * Adds nothing to ItemsScrollView; its stack follows the inherited Orientation.
 */
namespace Obroria.Controls
{
    public class HorizontalScrollView : ItemsScrollView
    {
    }
}
