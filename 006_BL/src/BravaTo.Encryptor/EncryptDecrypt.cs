using System;

namespace BravaTo.Encryptor
{
    /// <summary>
    /// Encrypts the downloaded catalog and supervisor files (.evt) and gives back readable copies
    /// </summary>
    public class EncryptDecrypt
    {
        /// <summary>
        /// Writes the encrypted copy of plainFilePath to encryptedFilePath; isAdminBuild is "Y" or "N"
        /// </summary>
        public void EncryptFile(string plainFilePath, string encryptedFilePath, string isAdminBuild)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the path of a readable, decrypted copy of encryptedFilePath
        /// </summary>
        public string DecryptFile(string encryptedFilePath, string isAdminAccess = "N")
        {
            throw new NotImplementedException();
        }
    }
}
