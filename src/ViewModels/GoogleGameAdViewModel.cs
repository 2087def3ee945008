/*
 * Init stores the completion source, callback and web view before any check, so they are already
 * set when an early Close runs; Url is assigned only when both checks pass.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;

namespace SeldaLor.ViewModels
{
    internal class GoogleGameAdViewModel : BaseGoogleAdViewModel
    {
        public void Init(WebView webView, string adCode, TaskCompletionSource<ServiceResult> tcs, GoogleAdSettings options, Action behavior)
        {
            Tcs = tcs;
            Behavior = behavior;
            WebView = webView;

            // The setup check comes first, so a failed setup is reported even when adCode is also
            // empty.
            if (!AppManager.SetupCompletedSuccessfully)
            {
                Close(ErrorHandler.MakeErrorResult(ErrorMessage.E_SETUP_UTC_NOT_SYNCHRONIZED));
                return;
            }


            if (string.IsNullOrEmpty(adCode))
            {
                Close(ErrorHandler.MakeErrorResult(ErrorMessage.E_ADUNIT));
                return;
            }

            // The encoded code is appended with no separator, so GoogleAdUri must end where the
            // code belongs; UrlEncode turns "a b&c" into "a+b%26c".
            Url = AppManager.AppInfo.GoogleAdUri + WebUtility.UrlEncode(adCode);
        }
    }
}
