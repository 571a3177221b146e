namespace Obroria.Ui.Models
{
    /// <summary>
    /// A state or country of an address: its abbreviation and its name.
    /// </summary>
    public class AddressStateOrCountry
    {
        public string Abbreviation { get; set; }

        public string Name { get; set; }
    }
}
