// Stand-in for CleverCoder.Xamarin.NavigationDrawer: MappingEditPage names the namespace and uses none
// of its types, so this only makes the namespace exist.
namespace CleverCoder.Xamarin.NavigationDrawer
{
    static class NamespaceMarker
    {
    }
}
