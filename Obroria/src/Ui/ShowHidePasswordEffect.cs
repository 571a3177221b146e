/*
 * Routing effect found by the "Obroria.ShowHidePasswordEffect" id, carrying entry text and a tint
 * color.
 */
using Xamarin.Forms;

namespace Obroria.Ui
{
    public class ShowHidePasswordEffect : RoutingEffect
    {
        public string EntryText { get; set; }
        public Color TintColor { get; set; } = ObroriaColor.InactiveWhite;
        public ShowHidePasswordEffect() : base("Obroria.ShowHidePasswordEffect")
		{
		}
	}
}
