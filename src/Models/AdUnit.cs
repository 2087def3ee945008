/*
 * An ad unit as the ad list reply gives it: its slot type, its ads, and integer views of its
 * refresh and popup times, parsed from string properties of the same partial class. Missing
 * values read as zero.
 */
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// Advertisements putting unit.
    /// </summary>
    public sealed partial class AdUnit
    {
        /// <summary>
        /// The slot type as the XML reply gives it, a digit that AdType's XmlEnum names map.
        /// </summary>
        [XmlElement("Type")]
        public AdType AdType { get; set; }

        /// <summary>
        /// The slot type; AdType and AdSlotType carry the same values.
        /// </summary>
        internal AdSlotType Type => (AdSlotType)AdType;

        /// <summary>
        /// The ads of this unit.
        /// </summary>
        [XmlElement("Ad")]
        public Advertisement[] Advertisement { get; set; }

        /// <summary>
        /// The refresh time as the XML reply gives it, in seconds.
        /// </summary>
        [XmlElement("RefreshTime")]
        public string RefreshTimeStr { get; set; }

        /// <summary>
        /// The popup time as the XML reply gives it, in seconds.
        /// </summary>
        [XmlElement("PopupTime")]
        public string PopupTimeStr { get; set; }

        /// <summary>
        /// Get the time that the ad unit pull ad from service in XML protocol.
        /// </summary>
        public int RefreshTime
        {
            get
            {
                // A null or empty string gives 0. Any other value goes to int.Parse, so
                // non-numeric or out-of-range text throws instead of falling back to a default.
                if (!string.IsNullOrEmpty(RefreshTimeStr))
                {
                    return int.Parse(RefreshTimeStr);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Get the time that popup an ad.
        /// </summary>
        public int PopupTime
        {
            get
            {
                if (!string.IsNullOrEmpty(PopupTimeStr))
                {
                    return int.Parse(PopupTimeStr);
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
