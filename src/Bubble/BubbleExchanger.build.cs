/*
 * Declares an object that web content inside a WebView can call, as AllowForWeb permits. It comes
 * with its instance interface and a factory interface, both usable only by BubbleExchanger.
 */
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Foundation.Collections;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Bubble
{
    [global::Windows.Foundation.Metadata.AllowForWeb]
    public sealed partial class BubbleExchanger : SeldaLor.Bubble.IBubbleExchangerClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(BubbleExchanger))]
    [Guid("2BFEA3EC-BF75-5DAB-794E-F166BEF783DE")]
    interface IBubbleExchangerClass
    {

       /// <summary>
       /// Takes a method name and parameter text and returns text, so every call and result crosses
       /// the web boundary as strings.
       /// </summary>
       string MgExchange(string method, string param);

    }
    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(BubbleExchanger))]
    [Guid("D4FF01BD-B1D9-519B-763B-E2B9F6D6A245")]
    interface IBubbleExchangerFactory
    {
        /// <summary>
        /// Each exchanger is created for a specific WebView, which is passed in as sender.
        /// </summary>
        global::SeldaLor.Bubble.BubbleExchanger CreateBubbleExchanger(Windows.UI.Xaml.Controls.WebView sender);
    }
}
