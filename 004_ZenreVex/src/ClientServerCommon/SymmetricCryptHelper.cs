using System.Security.Cryptography;

namespace ClientServerCommon
{
    /// <summary>
    /// AES (CBC, PKCS7 padding) with a given key and IV, e.g. for the content of locked packs.
    /// </summary>
    public static class SymmetricCryptHelper
    {
        public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(key, iv))
                return encryptor.TransformFinalBlock(data, 0, data.Length);
        }

        public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(key, iv))
                return decryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }
}
