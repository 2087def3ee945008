using System.IO;
using System.Text;
using System.Xml.Serialization;
using SeldaLor.Models;
using Xunit;

namespace SeldaLor.Tests
{
    public class AdUnitTests
    {
        [Fact]
        public void RefreshAndPopupTimesComeFromTheReplyText()
        {
            const string xml = "<AdUnit><RefreshTime>30</RefreshTime><PopupTime>5</PopupTime></AdUnit>";
            var unit = (AdUnit)new XmlSerializer(typeof(AdUnit)).Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            Assert.Equal(30, unit.RefreshTime);
            Assert.Equal(5, unit.PopupTime);
        }

        [Fact]
        public void MissingTimesReadAsZero()
        {
            var unit = new AdUnit();
            Assert.Equal(0, unit.RefreshTime);
            Assert.Equal(0, unit.PopupTime);
        }
    }
}
