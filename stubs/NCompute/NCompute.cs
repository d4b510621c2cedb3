// Stand-in for NCompute, the outside hashing library that Updater.exe ships beside it as
// NCompute.dll. It holds only the members that HashHelper calls and hands the MD5 work to
// System.Security.Cryptography.MD5.
using System.Security.Cryptography;

namespace NCompute
{
    public static class HashHelper
    {
        public static byte[] ComputeHash(byte[] buffer)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(buffer);
            }
        }
    }

    public static class MD5Hash
    {
        /// <summary>
        /// An MD5 to be fed with TransformBlock and TransformFinalBlock; Hash then holds the result.
        /// </summary>
        public static MD5 Create()
        {
            return MD5.Create();
        }
    }
}
