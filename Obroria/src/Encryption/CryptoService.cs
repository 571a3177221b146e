using System.Text;
using PCLCrypto;

namespace Obroria.Encryption
{
    public class CryptoService : ICryptoService
    {
        /// <summary>
        /// Opens a new SHA-256 provider on each call. The result is always 32 bytes.
        /// </summary>
        public byte[] Sha256HashData(byte[] value )
        {
            // Create a SHA256 hash object.
            IHashAlgorithmProvider cryptoProvider = WinRTCrypto.HashAlgorithmProvider.OpenAlgorithm(HashAlgorithm.Sha256);
            // Hash the input.
            byte[] hashedData = cryptoProvider.HashData(value);

            return hashedData;
        }

        public byte[] Sha256HashData(string value)
        {
            // Text is hashed as its UTF-8 bytes, so a null string throws here.
            var valueBytes = Encoding.UTF8.GetBytes(value);
            return Sha256HashData(valueBytes);
        }

        /// <summary>
        /// Signs the supplied <code>input</code> with HMAC-SHA256 using the specified key material.
        /// </summary>
        /// <param name="keyMaterial">The bytes to use as the key during the signing phase.</param>
        /// <param name="input">The data to sign.</param>
        /// <returns>The signature of <code>input</code>, as a byte array.</returns>
        public byte[] Sha256HashData(byte[] keyMaterial, string input)
        {
            IMacAlgorithmProvider macAlgorithmProvider = WinRTCrypto.MacAlgorithmProvider.OpenAlgorithm(MacAlgorithm.HmacSha256);
            ICryptographicKey macKey = macAlgorithmProvider.CreateKey(keyMaterial);
            // Input is encoded as UTF-8, the same as the string hash overload. The signature is 32
            // bytes.
            byte[] signature = WinRTCrypto.CryptographicEngine.Sign(macKey, WinRTCrypto.CryptographicBuffer.ConvertStringToBinary(input, Encoding.UTF8));
            return signature;
        }
    }
}
