/*
 * String helpers: Base64 encoding and decoding of UTF-8 text, and an MD5 digest written as hex.
 */
using System.Text;

public class StringUtil
{
    // Encode
    public static string Base64Encode(string message)
    {
        byte[] bytes = Encoding.GetEncoding("utf-8").GetBytes(message);
        return System.Convert.ToBase64String(bytes);
    }

    // Decode
    public static string Base64Decode(string message)
    {
        // Input that is not valid Base64 makes FromBase64String throw.
        byte[] bytes = System.Convert.FromBase64String(message);
        return Encoding.GetEncoding("utf-8").GetString(bytes);
    }

    // 计算出字符串的MD5哈希码
    public static string GetMD5(string input)
    {
        var md5 = System.Security.Cryptography.MD5.Create();
        var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" gives two uppercase hex digits per byte, so the 16-byte digest becomes 32
            // characters, which are also logged.
            sb.Append(hash[i].ToString("X2"));
        }
        Trace.Log("MD5:" + sb.ToString());
        return sb.ToString();
    }
}
