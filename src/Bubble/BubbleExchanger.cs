using System;
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using SeldaLor.Bubble;
using SeldaLor;
using SeldaLor.Utilities;

namespace SeldaLor.Bubble
{
    /// <summary>
    /// A class represents that the exchanger between local method with web page.
    /// </summary>
    public sealed partial class BubbleExchanger
    {
        private readonly WebView _sender;
        public BubbleExchanger([In] WebView sender)
        {
            _sender = sender;
        }
        /// <summary>
        /// An event handler when the method closeWindow is called.
        /// </summary>
        public event EventHandler<CloseWindowEventArgs> CloseAction = null;
        /// <summary>
        /// Exchange parameters and return a string result.
        /// </summary>
        /// <param name="method">The method name.</param>
        /// <param name="param">The parameters passed from web page.</param>
        /// <returns>The result of this exchanging.</returns>
        public string MgExchange(string method, string param)
        {
            if (method == "closeWindow")
            {
                EventHandler<CloseWindowEventArgs> handler = CloseAction;
                if (handler != null)
                {
                    var args = new CloseWindowEventArgs();
                    args.Source = _sender;
                    handler(this, args);
                }
            }
            else if (method == "checkAdInstall")
            {
                IntegralWallHelper integralWallHelper = new IntegralWallHelper(param, IntegralWallHelper.IntegralWallOpType.CheckInstall);
                return integralWallHelper.CheckInstall();
            }
            else if (method == "pwChange")
            {
                IntegralWallHelper integralWallHelper = new IntegralWallHelper(param, IntegralWallHelper.IntegralWallOpType.Reward);
                integralWallHelper.CheckReward();
            }

            return method + param;
        }
    }
}
