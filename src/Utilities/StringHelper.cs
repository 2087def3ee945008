/*
 * Extension checks for login input: an e-mail pattern, a password rule that allows only printable
 * ASCII, and an account rule that allows letters, digits and the symbols . _ - @. Both length
 * rules accept 6 to 30 characters inclusive. A null string throws instead of failing the check.
 */
using System.Text.RegularExpressions;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// 字符串帮助器
    /// </summary>
    internal static class StringHelper
    {
        /// <summary>
        /// 邮箱
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsEmail(this string value)
        {
            return Regex.IsMatch(value, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }

        /// <summary>
        /// 合法密码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValidPassword(this string value)
        {
            int len = value.Length;
            if (len is < 6 or > 30)
            {
                return false;
            }

            foreach (var c in value)
            {
                // Rejects space, control characters and every code from DEL (127) upward, so "abc
                // 123" and non-ASCII letters fail.
                if (c is <= ' ' or >= (char) 127)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 合法账号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValidAccount(this string value)
        {
            int len = value.Length;
            if (len is < 6 or > 30)
            {
                return false;
            }

            foreach (var c in value)
            {
                // Accepts only ASCII digits, ASCII letters and the four listed symbols; "user_01"
                // passes, while "user 01" fails on its space.
                if (c is >= '0' and <= '9' or >= 'a' and <= 'z' or >= 'A' and <= 'Z' or '.' or '_' or '-' or '@')
                {
                    continue;
                }

                return false;
            }

            return true;
        }
    }
}
