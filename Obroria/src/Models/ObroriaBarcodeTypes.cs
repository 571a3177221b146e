/*
 * Recognised barcode kinds: QR code, or unknown for anything else.
 */
namespace Obroria.Models
{
    public enum ObroriaBarcodeTypes
    {
        QRCode,
        Unknown
    }
}
