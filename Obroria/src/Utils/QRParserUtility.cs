/*
 * Parses a scanned QR code URL into model number, serial number, Wi-Fi SSID and password. It
 * throws InvalidQRCodeException when the URL is malformed or any of the four fields is missing.
 */
using System;
using System.Linq;
using System.Web;
using StructuredLogging;

namespace Obroria.Utils
{
    public class QRParserUtility
    {
        public class QRParseResult
        {
            public string ModelNumber { get; set; }
            public string SerialNumber { get; set; }
            public string Ssid { get; set; }
            public string Password { get; set; }
        }

        public static QRParseResult ParseQRUrl(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                // ParseQueryString URL-decodes the values, and a missing key yields null.
                var queryParams = HttpUtility.ParseQueryString(uri.Query);

                // "&SKU=<model>&SN=<serial>&WIFI=T:WPA;S:<ssid>;P:<password>"
                string modelNumber = string.IsNullOrEmpty(queryParams["SKU"]) ? null : queryParams["SKU"];
                string serialNumber = string.IsNullOrEmpty(queryParams["SN"]) ? null : queryParams["SN"];
                string wifiInfo = queryParams["WIFI"];
                // Example: WIFI=T:WPA;S:net;P:pass1234 splits into three parts, giving ssid "net"
                // and password "pass1234"; parts without an S: or P: prefix are ignored.
                var wiFiInfos = wifiInfo?.Split(';') ?? new string[0];
                string ssid = wiFiInfos.FirstOrDefault(s => s.StartsWith("S:", StringComparison.Ordinal))?.Substring(2);
                string password = wiFiInfos.FirstOrDefault(s => s.StartsWith("P:", StringComparison.Ordinal))?.Substring(2);

                // A field made only of whitespace fails here, even though the empty checks above
                // let it through.
                if (string.IsNullOrWhiteSpace(modelNumber) || string.IsNullOrWhiteSpace(serialNumber) ||
                    string.IsNullOrWhiteSpace(ssid) || string.IsNullOrWhiteSpace(password))
                {
                    StructuredLogger.Error("Error parsing QR code");
                    throw new InvalidQRCodeException();
                }

                return new QRParseResult
                {
                    ModelNumber = modelNumber,
                    SerialNumber = serialNumber,
                    Ssid = ssid,
                    Password = password
                };
            }
            catch (UriFormatException exception)
            {
                // The InvalidQRCodeException thrown inside the try is not caught here, because
                // this handler only takes UriFormatException.
                StructuredLogger.Error($"Error from scanning QR code URI: {exception}");
                throw new InvalidQRCodeException();
            }
        }
    }

    public class InvalidQRCodeException : Exception
    {
        public InvalidQRCodeException() : base("Invalid QR Code") { }
    }
}
