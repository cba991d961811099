/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as lowercase hexadecimal text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

[NotRenamed]
[NotConverted]
public static class MD5Wrapper
{
    [NotRenamed]
    public static string Md5Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = string.Empty;
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Base-16 conversion drops leading zeros, so each byte is padded to two digits: 0x0A
            // gives "a", which becomes "0a".
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
