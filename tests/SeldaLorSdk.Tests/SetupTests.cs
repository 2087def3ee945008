/*
 * Tests replay canned server replies through the real transport pipeline and check what it
 * produces. ReplyTransport skips the network: its request step hands a fixed reply string to
 * EndRequest, which parses it into a ServiceResult. Each test sends a command through a service
 * taken from MServiceManager and asserts on that result and on static state in ApplicationManager,
 * AuthenticationManager2, PaymentManager2 and the logging helpers. The shared "AppState" xUnit
 * collection keeps these tests from running in parallel with others that change the same static
 * state.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SeldaLor.Services;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Services.LogicService;
using SeldaLor.Utilities;
using Xunit;

namespace SeldaLor.Tests
{
    /// <summary>
    /// Hands a written reply text to the transport pipeline in place of the HTTP round trip.
    /// </summary>
    internal sealed class ReplyTransport : MTransport
    {
        /// <summary>
        /// Raw reply text handed to EndRequest on every request, whatever the command.
        /// </summary>
        private readonly string _reply;

        public ReplyTransport(MService service, string command, string reply) : base(service)
        {
            // ParseCommand is set before any request runs, so EndRequest can pick the parser for
            // this command.
            ParseCommand = command;
            _reply = reply;
        }

        /// <summary>
        /// EndRequest receives a null result by reference and fills it in from the reply; the
        /// filled-in value is returned as a completed task.
        /// </summary>
        protected override Task<ServiceResult> OnRequestAsync()
        {
            ServiceResult result = null;
            EndRequest(ref result, _reply);
            return Task.FromResult(result);
        }

        /// <summary>
        /// Builds a one-off transport on the service that MServiceManager returns for T and runs
        /// the full RequestAsync pipeline.
        /// </summary>
        public static Task<ServiceResult> Send<T>(string command, string reply) where T : MService, new()
        {
            return new ReplyTransport(MServiceManager.GetService<T>(), command, reply).RequestAsync();
        }
    }

    /// <summary>
    /// xUnit does not run tests in the same collection in parallel, which matters because these
    /// tests read and overwrite static manager state.
    /// </summary>
    [Collection("AppState")]
    public class SetupTests
    {
        [Fact]
        public async Task SetupReplyIsStoredAsTheAppInfo()
        {
            // One reply fills the token, user, share config, payment URL, player level and asset
            // list, so every asserted manager field comes from this single parse.
            const string xml = "<Init><Token><Id>tok-1</Id></Token><UserInfo><Id>u7</Id><Account>amy</Account></UserInfo>"
                + "<Config><Share><Open>true</Open><Tags>wechat,weibo</Tags></Share></Config>"
                + "<Payment><Url>https://pay.example/p</Url></Payment><PlayerLevel>3</PlayerLevel>"
                + "<Assets><Asset><Id>a1</Id></Asset></Assets></Init>";
            var result = await ReplyTransport.Send<InitializationService>("INIT", xml);

            Assert.True(result.ReturnValue);
            Assert.True(ApplicationManager.SetupCompletedSuccessfully);
            Assert.Equal("tok-1", ApplicationManager.AppInfo.Token.Id);
            // The comma-separated Tags text is expected to be split into the Providers array in
            // order.
            Assert.Equal(new[] { "wechat", "weibo" }, ApplicationManager.AppInfo.Config.Share.Providers);
            Assert.Equal(3, ApplicationManager.AppInfo.PlayerLevel);
            Assert.Equal("amy", AuthenticationManager2.UserInfo.Account);
            Assert.Equal("a1", Assert.Single(PaymentManager2.AssetsList).Id);
        }

        [Fact]
        public async Task ErrorRepliesBecomeErrorResults()
        {
            // Error replies carry only a code; for 610 the test expects a fixed message text to be
            // supplied.
            var error = await ReplyTransport.Send<InitializationService>("INITCID", "<Error><Code>610</Code></Error>");
            Assert.Equal(610, error.ErrorCode);
            Assert.Equal("[Login] invalid account or password.", error.ErrorMessage);
            Assert.Equal(5, (await ReplyTransport.Send<InitializationService>("INITCID", "<Error><Code>5</Code></Error>")).ErrorCode);

            // A reply with Result "failed" has its ErrCode and ErrMsg copied into the result.
            var failed = await ReplyTransport.Send<InitializationService>("INITMARKET", "<root><Result>failed</Result><ErrCode>601</ErrCode><ErrMsg>bad format</ErrMsg></root>");
            Assert.Equal(601, failed.ErrorCode);
            Assert.Equal("bad format", failed.ErrorMessage);

            // An empty reply and a reply that cannot be parsed are expected to give two different
            // error codes.
            var empty = await ReplyTransport.Send<InitializationService>("INITCID", "");
            Assert.Equal(0x1008, empty.ErrorCode);

            var broken = await ReplyTransport.Send<InitializationService>("INITLAN", "{not json");
            Assert.Equal(0x1009, broken.ErrorCode);
        }

        [Fact]
        public async Task RequestsAreLoggedUnlessTheTransportTurnsItOff()
        {
            // The log line reads DeviceInfo.Info; its constructor would activate the Windows Runtime.
            typeof(DeviceInfo).GetField("_info", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, RuntimeHelpers.GetUninitializedObject(typeof(DeviceInfo)));
            // A fresh temp file keeps this test's log separate from any earlier output.
            ExceptionHelper.LogFilePath = System.IO.Path.GetTempFileName();
            await DebugManager.SetEnableLogAsync(true);
            try
            {
                var quiet = new ReplyTransport(MServiceManager.GetService<InitializationService>(), "QUIETCMD", "<Error><Code>610</Code></Error>") { EnableLog = false };
                await quiet.RequestAsync();
                await ReplyTransport.Send<InitializationService>("LOGGEDCMD", "<Error><Code>610</Code></Error>");

                var log = "";
                // The log is polled up to 50 times at 100 ms, about five seconds, because the line
                // may not be written when RequestAsync returns.
                for (var i = 0; i < 50 && !log.Contains("LOGGEDCMD"); i++)
                {
                    await Task.Delay(100);
                    log = await ExceptionHelper.ReadAsync();
                }
                Assert.Contains("LOGGEDCMD : 610", log);
                // The command sent with EnableLog turned off must not appear in the log at all.
                Assert.DoesNotContain("QUIETCMD", log);
            }
            finally
            {
                // Logging is turned off even when an assertion fails, so later tests run without
                // it.
                await DebugManager.SetEnableLogAsync(false);
            }
        }

        [Fact]
        public async Task EventsAreNotTrackedBeforeSetup()
        {
            // Tracking is expected to fail with code 100 while no setup has completed.
            Assert.Equal(100, (await TrackEventManager.TrackEventAsync("init_req_start", "").AsTask()).ErrorCode);
        }

        [Fact]
        public async Task RatingStateIsReadBack()
        {
            var reviewed = await ReplyTransport.Send<AuthenticationService>("ISRATINGREVIEW", "1");
            Assert.True(reviewed.ReturnValue);
            Assert.Equal(1, reviewed.Tag);

            var refused = await ReplyTransport.Send<AuthenticationService>("RATINGREVIEW", "failed");
            Assert.False(refused.ReturnValue);

            // Clearing AppInfo makes the call below fail with code 100; the cleared value remains
            // for any test that runs later.
            ApplicationManager.AppInfo = null;
            var notSetUp = await ApplicationManager.IsRatingReviewedAsync().AsTask();
            Assert.Equal(100, notSetUp.ErrorCode);
        }
    }
}
