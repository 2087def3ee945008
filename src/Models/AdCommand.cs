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
        [DataMember]
        public AdSlotType AdType { get; set; }
        [DataMember]
        public string AdUnit { get; set; }
        [DataMember]
        public bool DisplayCloseButton { get; set; }
        [DataMember]
        public HorizontalAlignment HorizontalAlignment { get; set; }
        [DataMember]
        public VerticalAlignment VerticalAlignment { get; set; }
        [DataMember]
        public CoupletDisplayMode CoupletMode { get; set; }
        [DataMember]
        public bool ContinueLogin { get; set; }
    }
}
