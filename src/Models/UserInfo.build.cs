using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Xml.Serialization.XmlRoot("User")]
    public sealed partial class UserInfo : SeldaLor.Models.IUserInfoClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(UserInfo))]
    [global::System.Runtime.InteropServices.Guid("770DD3FF-E61D-40D2-9538-883CDA6A8E3B")]
    interface IUserInfoClass
    {
    }
}
