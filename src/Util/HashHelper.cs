using System.Text;
using System.IO;

namespace WPFLauncher.Util
{
    static class HashHelper
    {
        public static string Compute(string input)
        {
            // Returns lowercase hex of the UTF-8 bytes of the input.
            byte[] hash = ComputeHash(new UTF8Encoding().GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder strBuilder = new StringBuilder(32);

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < hash.Length; i++)
            {
                // "x" drops a leading zero, for example 0x0a gives "a", so PadLeft restores two
                // digits per byte.
                strBuilder.Append(hash[i].ToString("x").PadLeft(2, '0'));
            }

            // Return the hexadecimal string.
            return strBuilder.ToString();
        }

        static byte[] ComputeHash(byte[] buffer)
        {
            return NCompute.HashHelper.ComputeHash(buffer);
        }

        /// <summary>
        /// Hashes the file in 32 MB chunks (32 &lt;&lt; 20 bytes), so large files are never loaded
        /// into memory all at once. The result is lowercase hex.
        /// </summary>
        public static string ComputeFile(string file)
        {
            var hash = new StringBuilder(32);
            using (var stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var buffer = new byte[32 << 20];
                var md5 = NCompute.MD5Hash.Create();
                int count = 0;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    md5.TransformBlock(buffer, 0, count, null, 0);
                }
                // The final block has zero length and only completes the hash. The data has
                // already gone through TransformBlock.
                md5.TransformFinalBlock(buffer, 0, 0);
                byte[] data = md5.Hash;
                for (int i = 0; i < data.Length; i++)
                {
                    hash.Append(data[i].ToString("x").PadLeft(2, '0'));
                }
            }

            return hash.ToString();
        }
    }
}
