/*
 * Computes MD5 digests of a string's UTF-8 bytes and returns them in two encodings: Md5Hash gives
 * Base64 and Md5 gives hex. The two results for the same input are therefore different strings and
 * cannot be compared with each other.
 */
using System;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// 安全性帮助器
    /// </summary>
    internal static class SecurityHelper
    {
        /// <summary>
        /// Md5
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Md5Hash(this string value)
        {
            var buffer = CryptographicBuffer.ConvertStringToBinary(value, BinaryStringEncoding.Utf8);
            var hashAlgorithmProvider = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5);
            // A 16-byte digest encodes to 24 Base64 characters, ending in two padding signs.
            return CryptographicBuffer.EncodeToBase64String(hashAlgorithmProvider.HashData(buffer));
        }

        /// <summary>
        /// Md5 Value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Md5(this String value)
        {
            var encryptKey = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5).CreateHash();
            var buffer = CryptographicBuffer.ConvertStringToBinary(value, BinaryStringEncoding.Utf8);
            encryptKey.Append(buffer);
            // GetValueAndReset returns the digest and clears the hash object's state; the 16 bytes
            // become 32 hex characters.
            var key = encryptKey.GetValueAndReset();
            return CryptographicBuffer.EncodeToHexString(key);
        }
    }
}
