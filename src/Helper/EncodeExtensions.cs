/*
 * Decodes base64 text to its bytes, callable as an extension on any string.
 */
using System;

namespace Helper
{
    public static class EncodeExtensions
    {
        public static byte[] DecodeBase642ByteArray(this string base64)
        {
            return Convert.FromBase64String(base64);
        }
    }
}
