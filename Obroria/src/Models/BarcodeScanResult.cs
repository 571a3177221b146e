namespace Obroria.Models
{
    /// <summary>
    /// Pairs the detected barcode type with the text read from it.
    /// </summary>
    public class BarcodeScanResult
    {
        /// <summary>
        /// The type of barcode scanned.
        /// </summary>
        public ObroriaBarcodeTypes BarcodeType { get; set; }
        /// <summary>
        /// The string value of the barcode.
        /// </summary>
        public string Value { get; set; }
    }
}
