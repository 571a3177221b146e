namespace Obroria.Ui.Models
{
    /// <summary>
    /// A country or a state of an address: its code and the name the pickers show.
    /// </summary>
    public class AddressStateOrCountry
    {
        public string Abbreviation { get; set; }

        public string Name { get; set; }

        public override string ToString() => Name;
    }
}
