// Stand-in for FileSignatureHandler of the maker's shared library, which no registry serves:
// the signature is the SHA-256 digest of the file's bytes, written as text beside the file.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Intuit.Ctg.Map.Security
{
    public class FileSignatureHandler
    {
        private const string signatureExtension = ".signature";

        /// <summary>
        /// Throws when the file can't be read; no signature is written then.
        /// </summary>
        public void GenerateSignatureFile(string path)
        {
            File.WriteAllText(path + signatureExtension, Digest(path));
        }

        public bool IsSignatureValid(string path)
        {
            string signatureFile = path + signatureExtension;
            return File.Exists(signatureFile) && File.ReadAllText(signatureFile) == Digest(path);
        }

        private static string Digest(string path)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(path)));
            }
        }
    }
}
