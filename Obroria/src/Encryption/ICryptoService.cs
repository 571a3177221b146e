/*
 * SHA-256 hashing of a string, of raw bytes, or of input with a key.
 */
namespace Obroria.Encryption
{
    public interface ICryptoService
    {
        byte[] Sha256HashData(string value);
       
        byte[] Sha256HashData(byte[] value);

        byte[] Sha256HashData(byte[] key, string input);
    }
}
