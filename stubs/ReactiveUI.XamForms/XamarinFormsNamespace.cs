// Stand-in for ReactiveUI.XamForms: ManageDashReplenishmentSettingsPage names the namespace
// ReactiveUI.XamarinForms (the later name of this package) and uses no type from it, so
// this only makes the namespace exist.
namespace ReactiveUI.XamarinForms
{
    static class NamespaceMarker
    {
    }
}
