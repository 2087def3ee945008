/*
 * Keeps the raw phone and e-mail binding strings and recomputes a boolean binding flag from each
 * one every time it is set.
 */
using System;
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// User binding info.
    /// </summary>
    [XmlRoot("User")]
    public sealed partial class UserBindingInfo
    {
        [XmlIgnore]
        public bool IsBindPhone { get; set; }
        [XmlIgnore]
        public bool IsBindEmail { get; set; }

        /// <summary>
        /// Is binded phone number.
        /// </summary>
        [XmlIgnore]
        private string _bindPhoneStr { get; set; }
        public string BindPhoneStr
        {
            get => _bindPhoneStr;
            set
            {
                _bindPhoneStr = value;
                // Only a case-insensitive match of "false" clears the flag, so "False" or "FALSE"
                // do too. Any other text, "true", "0", empty text and null all set it; for
                // example, null compares as less than "false" and so gives true.
                IsBindPhone = string.Compare(value, "false", StringComparison.OrdinalIgnoreCase) != 0;
            }
        }

        /// <summary>
        /// Is binded email.
        /// </summary>
        [XmlIgnore]
        private string _bindEmailStr { get; set; }
        public string BindEmailStr
        {
            get => _bindEmailStr;
            set
            {
                _bindEmailStr = value;
                IsBindEmail = string.Compare(value, "false", StringComparison.OrdinalIgnoreCase) != 0;
            }
        }
    }
}
