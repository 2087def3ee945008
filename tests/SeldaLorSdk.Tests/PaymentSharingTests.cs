/*
 * Checks pay-channel, asset, sharing and upload replies and the rules around them. The class joins
 * the AppState collection because it changes shared static state (AppInfo, the asset list and the
 * AssetsChanged event), so it must not run alongside other classes in that collection.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services;
using SeldaLor.Services.LogicService;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("AppState")]
    public class PaymentSharingTests
    {
        [Fact]
        public async Task PayChannelReplyListsTheChannelsOffered()
        {
            // The price stays the string "6.00", and the channel codes keep the order of the
            // reply.
            var result = await ReplyTransport.Send<PaymentService>("PAYCHANNEL",
                "<ROOT><GoodsInfo><Price>6.00</Price></GoodsInfo><Channels><PayChannel><Code>alipay</Code><Type>web</Type></PayChannel>"
                + "<PayChannel><Code>microsoft</Code><Type>store</Type></PayChannel></Channels></ROOT>");

            var offer = Assert.IsType<GoodsPayChannel>(result.Tag);
            Assert.Equal("6.00", offer.GoodsInfo.Price);
            Assert.Equal(new[] { "alipay", "microsoft" }, Array.ConvertAll(offer.Channels, c => c.Code));
        }

        [Fact]
        public async Task AssetsReplyReplacesTheListAndUsedAssetsLeaveIt()
        {
            AssetsChangedEventArgs raised = null;
            EventHandler<AssetsChangedEventArgs> handler = (s, e) => raised = e;
            PaymentManager.AssetsChanged += handler;
            try
            {
                // The reply replaces the asset list with a1 and a2, and FireAssetsChangedEvent(2)
                // then raises AssetsChanged with EventType 2 and a count of 2.
                await ReplyTransport.Send<PaymentService>("UPDATEASSETS", "<Assets><Asset><Id>a1</Id></Asset><Asset><Id>a2</Id></Asset></Assets>");
                PaymentManager2.FireAssetsChangedEvent(2);
                Assert.Equal(2, raised.EventType);
                Assert.Equal(2, raised.GetAssetsCount());

                // The transport is built directly, not through Send, so the assetid parameter can
                // be added before the request; a true Result should remove a1 and leave only a2.
                var use = new ReplyTransport(MServiceManager.GetService<PaymentService>(), "USEASSET", "<UseAsset><Result>true</Result></UseAsset>");
                use.Parameters.Add("assetid", "a1");
                Assert.True((await use.RequestAsync()).ReturnValue);
                Assert.Equal("a2", Assert.Single(PaymentManager.AssetsList).Id);
            }
            finally
            {
                // The event is static, so the handler is removed even when an assert fails.
                PaymentManager.AssetsChanged -= handler;
            }
        }

        [Fact]
        public async Task SharingNeedsSetupAndTheSharingSwitch()
        {
            // With no AppInfo, sharing fails with 100; with a token but Share.Open false, it fails
            // with 900.
            ApplicationManager.AppInfo = null;
            Assert.Equal(100, (await SharingManager.OpenSharingChannelAsync(new SharingCommand()).AsTask()).ErrorCode);

            ApplicationManager.AppInfo = new AppInfo { Token = new Token { Id = "t" }, Config = new ConfigInfo { Share = new ShareConfig { Open = false } } };
            Assert.Equal(900, (await SharingManager.OpenSharingChannelAsync(new SharingCommand()).AsTask()).ErrorCode);
        }

        [Fact]
        public async Task UploadReplyCarriesTheImageLink()
        {
            // Code "0" puts data into Tag, while code "5" gives ReturnValue false and the message
            // as ErrorMessage.
            var ok = await ReplyTransport.Send<UploadService>("UPLOAD", "{\"code\":\"0\",\"message\":\"\",\"data\":\"https://img.example/1.png\"}");
            Assert.Equal("https://img.example/1.png", ok.Tag);

            var failed = await ReplyTransport.Send<UploadService>("UPLOAD", "{\"code\":\"5\",\"message\":\"too big\"}");
            Assert.False(failed.ReturnValue);
            Assert.Equal("too big", failed.ErrorMessage);
        }
    }
}
