using System.Xml.Serialization;

namespace SeldaLor.Models
{
    public sealed partial class Advertisement
    {
    }
}
