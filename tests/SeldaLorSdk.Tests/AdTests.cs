/*
 * Checks how the ad service turns a GETAD reply into an AdUnit, and when the couplet and
 * full-screen ad view models let themselves close. The reply test passes XML through
 * ReplyTransport.Send and reads the parsed unit from result.Tag. The view-model tests use nested
 * subclasses that set Tcs themselves, so closing a side or the ad can complete or read that task.
 */
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;
using SeldaLor.ViewModels;
using Xunit;

namespace SeldaLor.Tests
{
    public class AdTests
    {
        [Fact]
        public async Task AdListReplyBecomesAnAdUnitWithItsAds()
        {
            // The expected mapping is: Type 3 becomes Couplet, the empty PopupTime becomes 0,
            // ResourceType 1 and 3 become Image and Video, and Method 1 and 0 become Web and
            // Store; the second Ad has neither Source nor Link.
            const string xml = "<AdUnit><Type>3</Type><RefreshTime>30</RefreshTime><PopupTime></PopupTime>"
                + "<Ad><Key>k1</Key><Source>https://cdn.example/l.png</Source><ResourceType>1</ResourceType><Method>1</Method><Link>https://ad.example/a</Link></Ad>"
                + "<Ad><Key>k2</Key><ResourceType>3</ResourceType><Method>0</Method><Pfn>Game_abc</Pfn></Ad></AdUnit>";
            var result = await ReplyTransport.Send<AdService>("GETAD", xml);

            // IsType fails on null or on a subtype, so Tag must be exactly an AdUnit.
            var unit = Assert.IsType<AdUnit>(result.Tag);
            Assert.Equal(AdSlotType.Couplet, unit.Type);
            Assert.Equal(30, unit.RefreshTime);
            Assert.Equal(0, unit.PopupTime);
            Assert.Equal(2, unit.Advertisement.Length);
            // Tuples let one assert check four fields of the first ad, in order.
            Assert.Equal(("k1", MediaType.Image, PurchaseSource.Web, "https://ad.example/a"), (unit.Advertisement[0].Key, unit.Advertisement[0].ResourceType, unit.Advertisement[0].Method, unit.Advertisement[0].Link));
            Assert.Equal((MediaType.Video, PurchaseSource.Store, "Game_abc"), (unit.Advertisement[1].ResourceType, unit.Advertisement[1].Method, unit.Advertisement[1].Pfn));
        }

        /// <summary>
        /// Sets the completion source and options that Init would hand on, without its WinRT fetch.
        /// </summary>
        private sealed class Couplet : CoupletAdViewModel
        {
            /// <summary>
            /// Tcs is created before the options are applied, so LeftClose and RightClose have a
            /// task to complete that the test can await.
            /// </summary>
            public Couplet(IAdSettingOptions options)
            {
                Tcs = new TaskCompletionSource<ServiceResult>();
                PrepareOptions(options);
            }
        }

        [Fact]
        public async Task CoupletOptionsPickTheSidesAndClosingTheLastSideEndsTheAd()
        {
            // With LeftOnly, the right side starts disabled, so closing the left closes the last
            // side: LeftClose returns true and the task ends with ReturnValue true.
            var leftOnly = new Couplet(new CoupletAdSettingOptions { CoupletDisplayMode = CoupletDisplayMode.LeftOnly, DisplayCloseButton = true });
            Assert.True(leftOnly.DisplayCloseButton);
            Assert.False(leftOnly.RightEnable);
            Assert.True(leftOnly.LeftClose());
            Assert.True((await leftOnly.Tcs.Task).ReturnValue);

            // Default options show both sides and no close button, so closing the right side alone
            // returns false and leaves the task open.
            var both = new Couplet(new CoupletAdSettingOptions());
            Assert.False(both.DisplayCloseButton);
            Assert.False(both.RightClose());
            Assert.False(both.Tcs.Task.IsCompleted);
            Assert.True(both.LeftClose());
        }

        private sealed class FullScreen : FullScreenAdViewModel
        {
            public FullScreen() { Tcs = new TaskCompletionSource<ServiceResult>(); }
        }

        [Fact]
        public void FullScreenAdClosesOnceItsTaskIsCompleteEvenWithoutCountdown()
        {
            var vm = new FullScreen();
            // Close is refused while Tcs is incomplete and allowed once SetResult has run, with no
            // countdown started.
            Assert.False(vm.Close());
            vm.Tcs.SetResult(new ServiceResult());
            Assert.True(vm.Close());
        }
    }
}
