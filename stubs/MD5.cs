// Replacement for RENROTOR.Crypto.MD5, an outside library that cannot be had: the hex MD5 of a
// string's bytes, handed on to System.Security.Cryptography.MD5.
using System.Text;

namespace RENROTOR.Crypto
{
    public static class MD5
    {
        public static string MD5StringHex(string AText)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(AText)))
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }
    }
}
