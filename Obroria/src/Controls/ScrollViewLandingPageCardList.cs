/*
 * An ItemsScrollView subclass with no members of its own.
 */
namespace Obroria.Controls
{
    public class ScrollViewLandingPageCardList : ItemsScrollView
    {
    }
}
