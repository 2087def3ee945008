/*
 * Checks how CertificationService reads its XML and JSON replies, and that the view model does not
 * start a request when the real name is empty.
 */
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.LogicService;
using SeldaLor.ViewModels;
using Xunit;

namespace SeldaLor.Tests
{
    public class CertificationTests
    {
        [Fact]
        public async Task CertificationReplyBecomesTheStatus()
        {
            // Result "True" is read as true, and Tag carries the age as the number 16.
            var ok = await ReplyTransport.Send<CertificationService>("CERTSTAT", "<root><Result>True</Result><Age>16</Age></root>");
            Assert.True(ok.ReturnValue);
            Assert.Equal(16, ok.Tag);

            // A false Result is expected to give error code 991, with ErrMsg as the message.
            var not = await ReplyTransport.Send<CertificationService>("CERT", "<root><Result>false</Result><ErrMsg>no match</ErrMsg></root>");
            Assert.Equal(991, not.ErrorCode);
            Assert.Equal("no match", not.ErrorMessage);

            // The SYSTIME reply is JSON, and its data.ts and is_holiday are expected in Ts and
            // IsHoliday.
            var time = await ReplyTransport.Send<CertificationService>("SYSTIME", "{\"code\":\"0\",\"data\":{\"ts\":1700000000,\"is_holiday\":true}}");
            var sys = Assert.IsType<SystemTime>(time.Tag);
            Assert.Equal(1700000000, sys.Ts);
            Assert.True(sys.IsHoliday);
        }

        [Fact]
        public void EmptyNameOrCardIdSendsNothing()
        {
            // The card id is filled in, so only the empty name can keep IsLoading false.
            var vm = new CertificationViewModel(null) { RealName = "", CardId = "110101200001011234" };
            vm.Certificate();
            Assert.False(vm.IsLoading);
        }
    }
}
