/*
 * Turns a password into the lowercase hexadecimal MD5 digest of its UTF-8 bytes. OutputTest runs
 * the same steps but logs the result instead of returning it.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class Encryption
{
    //Encrypt method. MD5 is used for making an account password more secure.
    public static string Encrypt(string password)
    {
        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        byte[] data = Encoding.UTF8.GetBytes(password);
        // MD5 gives 16 bytes, so the result is always 32 hex characters. A null password throws at
        // GetBytes before hashing.
        data = md5Hasher.ComputeHash(data);
        StringBuilder build = new StringBuilder();
       
        foreach (byte b in data)
        {
            // x2 pads each byte to two digits, so 10 becomes 0a.
            build.Append(b.ToString("x2").ToLower());
        }

        return build.ToString();
    }

    //For testing it outputs everything encrypted is set.
    public static void OutputTest(string password)
    {
        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        byte[] data = Encoding.UTF8.GetBytes(password);
        data = md5Hasher.ComputeHash(data);
        StringBuilder build = new StringBuilder();

        foreach (byte b in data)
        {
            build.Append(b.ToString("x2").ToLower());
        }

        Debug.Log("Encrypt Output Test: " + build.ToString());
    }
}
