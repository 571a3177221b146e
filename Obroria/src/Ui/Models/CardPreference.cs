namespace Obroria.Ui.Models
{
    /// <summary>
    /// Where a product family's card sits on the landing page and whether it shows.
    /// </summary>
    public class CardPreference
    {
        public CardPreference(int sortOrder, bool isVisible)
        {
            SortOrder = sortOrder;
            IsVisible = isVisible;
        }

        public int SortOrder { get; set; }

        public bool IsVisible { get; set; }
    }
}
