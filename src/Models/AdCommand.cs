/*
 * An ad command sent by the H5 game page, read from its JSON payload through data-contract
 * serialization.
 */
using System.Runtime.Serialization;
using Windows.UI.Xaml;

namespace SeldaLor.Models
{
    [DataContract]
    internal sealed class AdCommand
    {
        [DataMember(Name = "ad_type")]
        public AdSlotType AdType { get; set; }
        [DataMember(Name = "ad_unit")]
        public string AdUnit { get; set; }
        [DataMember(Name = "display_close_button")]
        public bool DisplayCloseButton { get; set; }
        [DataMember(Name = "horizontal_alignment")]
        public HorizontalAlignment HorizontalAlignment { get; set; }
        [DataMember(Name = "vertical_alignment")]
        public VerticalAlignment VerticalAlignment { get; set; }
        [DataMember(Name = "couplet_mode")]
        public CoupletDisplayMode CoupletMode { get; set; }
        [DataMember(Name = "continue_login")]
        public bool ContinueLogin { get; set; }
    }
}
