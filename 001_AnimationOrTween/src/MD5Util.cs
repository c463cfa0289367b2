using System;
using System.Security.Cryptography;
public class MD5Util
{
      public static string Md5Sum(byte[] bytes)
      {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            byte[] hash = provider.ComputeHash(bytes);
            string str = string.Empty;
            for (int i = 0; i < hash.Length; i++)
            {
                  // Each byte becomes two lowercase hex digits; for example, 0x0a becomes "0a".
                  str = str + Convert.ToString(hash[i], 16).PadLeft(2, '0');
            }
            // Sixteen bytes already give 32 characters, so this padding does not change the
            // length.
            return str.PadLeft(0x20, '0');
      }
}
