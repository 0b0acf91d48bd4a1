using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BravaTo.Encryptor
{
    /// <summary>
    /// Encrypts the downloaded catalog and supervisor files (.evt) and gives back readable copies.
    /// AES-256 (CBC, PKCS7); the key is derived (PBKDF2) from the passphrase and the admin-build flag,
    /// the passphrase being the appSetting CatalogEncryptionPassphrase, else the product passphrase,
    /// so a file decrypts only with the flag it was encrypted with. The file holds the random IV, then the cipher text.
    /// </summary>
    public class EncryptDecrypt
    {
        private const string Passphrase = "Ralvibex.OutboundEmailValidation.Catalog";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("BravaTo.Encryptor.EVT");

        /// <summary>
        /// Writes the encrypted copy of plainFilePath to encryptedFilePath; isAdminBuild is "Y" or "N"
        /// </summary>
        public void EncryptFile(string plainFilePath, string encryptedFilePath, string isAdminBuild)
        {
            using (Aes aes = CreateAes(isAdminBuild))
            using (FileStream output = File.Create(encryptedFilePath))
            {
                // The IV goes into the file unencrypted, ahead of the cipher text. DecryptFile
                // reads it back from that position, so it must be written first.
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                using (FileStream input = File.OpenRead(plainFilePath))
                {
                    input.CopyTo(crypto);
                }
            }
        }

        /// <summary>
        /// Returns the path of a readable, decrypted copy of encryptedFilePath (a new temporary file)
        /// </summary>
        public string DecryptFile(string encryptedFilePath, string isAdminAccess = "N")
        {
            // On success the plain copy stays on disk, and nothing here removes it.
            string decryptedFilePath = Path.GetTempFileName();
            try
            {
                using (Aes aes = CreateAes(isAdminAccess))
                using (FileStream input = File.OpenRead(encryptedFilePath))
                {
                    // Reads one block of IV (BlockSize 128 bits / 8 = 16 bytes). leaveOpen is true
                    // so that input stays open for the CryptoStream below.
                    aes.IV = new BinaryReader(input, Encoding.UTF8, true).ReadBytes(aes.BlockSize / 8);
                    using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    using (FileStream output = File.Create(decryptedFilePath))
                    {
                        crypto.CopyTo(output);
                    }
                }
            }
            catch
            {
                // The temp file already exists before decryption starts, so it is deleted on any
                // failure, such as a wrong key or flag, before the exception is rethrown.
                File.Delete(decryptedFilePath);
                throw;
            }
            return decryptedFilePath;
        }

        private static Aes CreateAes(string isAdminBuild)
        {
            Aes aes = Aes.Create();
            // Appending the flag makes "Y" and "N" derive different keys. The salt, the 1000
            // iterations and the 32-byte length must match on both sides, or decryption fails with
            // a padding error.
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes((ConfigurationManager.AppSettings["CatalogEncryptionPassphrase"] ?? Passphrase) + isAdminBuild, Salt, 1000))
            {
                aes.Key = key.GetBytes(32);
            }
            return aes;
        }
    }
}
