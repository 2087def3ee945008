using System.Reflection;
using System.Runtime.CompilerServices;
using SeldaLor.Models;
using SeldaLor.ViewModels;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("AppState")]
    public class H5Tests
    {
        // The page's message is read the way H5LoaderViewModel.OnScriptNotify reads it: the
        // envelope first, then its payload as the command for that type. The instance is made
        // without its constructor, which needs a WebView.
        private static bool Parse<T>(string json, out T command)
        {
            var method = typeof(H5LoaderViewModel).GetMethod("ParseCommand", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(T));
            var args = new object[] { json, null };
            var ok = (bool)method.Invoke(RuntimeHelpers.GetUninitializedObject(typeof(H5LoaderViewModel)), args);
            command = (T)args[1];
            return ok;
        }

        [Fact]
        public void PageMessagesAreReadIntoTheirCommands()
        {
            Assert.True(Parse("{\"CommandType\":\"openAd\",\"Payload\":\"{\\\"AdType\\\":2,\\\"AdUnit\\\":\\\"u1\\\",\\\"DisplayCloseButton\\\":true}\"}", out CommandObject envelope));
            Assert.Equal("openAd", envelope.CommandType);
            Assert.True(Parse(envelope.Payload, out AdCommand ad));
            Assert.Equal("u1", ad.AdUnit);
            Assert.Equal((AdSlotType)2, ad.AdType);
            Assert.True(ad.DisplayCloseButton);

            Assert.False(Parse("login", out CommandObject legacy));
            Assert.Null(legacy);
        }
    }
}
