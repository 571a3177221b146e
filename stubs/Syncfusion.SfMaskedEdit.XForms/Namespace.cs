// Stand-in for Syncfusion.SfMaskedEdit.XForms: AirEditSchedulePage names the namespace
// Syncfusion.XForms.MaskedEdit and uses none of its types, so this only makes the namespace exist.
namespace Syncfusion.XForms.MaskedEdit
{
    static class NamespaceMarker
    {
    }
}
