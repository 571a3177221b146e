// Stand-in for PCLCrypto: the WinRT-style hash and MAC API, handing the work on to System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PCLCrypto
{
    public enum HashAlgorithm
    {
        Sha256
    }

    public enum MacAlgorithm
    {
        HmacSha256
    }

    public interface IHashAlgorithmProvider
    {
        byte[] HashData(byte[] data);
    }

    public interface IHashAlgorithmProviderFactory
    {
        IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm);
    }

    public interface ICryptographicKey
    {
    }

    public interface IMacAlgorithmProvider
    {
        ICryptographicKey CreateKey(byte[] keyMaterial);
    }

    public interface IMacAlgorithmProviderFactory
    {
        IMacAlgorithmProvider OpenAlgorithm(MacAlgorithm algorithm);
    }

    public interface ICryptographicEngine
    {
        byte[] Sign(ICryptographicKey key, byte[] data);
    }

    public interface ICryptographicBuffer
    {
        byte[] ConvertStringToBinary(string value, Encoding encoding);
    }

    public static class WinRTCrypto
    {
        public static IHashAlgorithmProviderFactory HashAlgorithmProvider { get; } = new Factory();

        public static IMacAlgorithmProviderFactory MacAlgorithmProvider { get; } = new Factory();

        public static ICryptographicEngine CryptographicEngine { get; } = new Engine();

        public static ICryptographicBuffer CryptographicBuffer { get; } = new Buffer();

        private sealed class Factory : IHashAlgorithmProviderFactory, IMacAlgorithmProviderFactory
        {
            /// <summary>
            /// Both overloads ignore the algorithm and give SHA-256 or HMAC-SHA256, where PCLCrypto
            /// opens the one named.
            /// </summary>
            public IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm) => new Sha256Provider();

            public IMacAlgorithmProvider OpenAlgorithm(MacAlgorithm algorithm) => new HmacSha256Provider();
        }

        private sealed class Sha256Provider : IHashAlgorithmProvider
        {
            public byte[] HashData(byte[] data) => SHA256.HashData(data);
        }

        private sealed class HmacSha256Provider : IMacAlgorithmProvider
        {
            public ICryptographicKey CreateKey(byte[] keyMaterial) => new HmacSha256Key((byte[])keyMaterial.Clone());
        }

        private sealed class HmacSha256Key : ICryptographicKey
        {
            public HmacSha256Key(byte[] material) => Material = material;

            public byte[] Material { get; }
        }

        private sealed class Engine : ICryptographicEngine
        {
            public byte[] Sign(ICryptographicKey key, byte[] data) => HMACSHA256.HashData(((HmacSha256Key)key).Material, data);
        }

        private sealed class Buffer : ICryptographicBuffer
        {
            public byte[] ConvertStringToBinary(string value, Encoding encoding) => encoding.GetBytes(value);
        }
    }
}
