/*
 * Holds one JSON-deserialized entry with a sort position and a visibility flag.
 */
using Newtonsoft.Json;

namespace Obroria.Ui.Account
{
    public class ProductSummaryCardRaw
	{
		[JsonProperty("SortOrder")]
		public int SortOrder { get; set; }

		[JsonProperty("IsVisible")]
		public bool IsVisible { get; set; }
	}
}
