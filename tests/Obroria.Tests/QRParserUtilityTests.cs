/*
 * Checks that QRParserUtility.ParseQRUrl reads model, serial and Wi-Fi credentials out of a
 * robot's QR URL. It also checks that an empty text, a blank serial or a WIFI block without a
 * password throws InvalidQRCodeException.
 */
using Obroria.Utils;
using Xunit;

namespace Obroria.Tests
{
    public class QRParserUtilityTests
    {
        [Fact]
        public void ReadsModelSerialAndWifiFromTheRobotsCode()
        {
            // SKU gives ModelNumber and SN gives SerialNumber. The S and P parts of the WIFI value
            // give Ssid and Password, and its T part is not asserted.
            var result = QRParserUtility.ParseQRUrl("https://qr.example/p?SKU=R750&SN=SN123&WIFI=T:WPA;S:robot-ap;P:secret");

            Assert.Equal("R750", result.ModelNumber);
            Assert.Equal("SN123", result.SerialNumber);
            Assert.Equal("robot-ap", result.Ssid);
            Assert.Equal("secret", result.Password);
        }

        [Theory]
        [InlineData("")]
        [InlineData("https://qr.example/p?SKU=R750&SN=&WIFI=T:WPA;S:robot-ap;P:secret")]
        [InlineData("https://qr.example/p?SKU=R750&SN=SN123&WIFI=T:WPA;S:robot-ap")]
        public void RefusesACodeThatLacksAField(string url)
        {
            Assert.Throws<InvalidQRCodeException>(() => QRParserUtility.ParseQRUrl(url));
        }
    }
}
