using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 digest as a lowercase hex string, used for the login password.
/// </summary>
public static class MD5Utils
{
    public static string Encrypt(byte[] data)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            hash = md5.ComputeHash(data);
        }
        StringBuilder sb = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
