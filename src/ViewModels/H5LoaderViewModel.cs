/*
 * Receives messages that the hosted page posts through the WebView script-notify channel and runs
 * the matching native service: sign-in, payment, ads, sharing, rating or certification. Each
 * message is read either as a JSON envelope, whose payload is parsed a second time into a typed
 * command, or as a bare legacy string. Results go back to the page by calling named global script
 * functions through InvokeScriptAsync, some through DispatcherHelper.SafeInvoke and some directly.
 * Asset changes are subscribed to while the view is loaded, while bubble and ad-click handlers
 * are removed and then re-added each time they are needed. Script-call exceptions are swallowed,
 * so a page without a given callback function simply gets no report.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;
using SeldaLor.ViewModels.Core;
using System.IO;
using System.Runtime.Serialization.Json;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// View model bound to one WebView; every callback it sends targets that WebView's page.
    /// </summary>
    class H5LoaderViewModel : BaseViewModel
    {
        private string _url;
        private readonly WebView _webView;

        public H5LoaderViewModel(WebView webView)
        {
            _webView = webView;
        }

        public override void OnLoaded()
        {
            // Every AssetsChanged raise leads to PaymentCallback, which pushes the full current
            // asset list to the page.
            PaymentManager2.AssetsChanged += PaymentManager_AssetsChanged;
        }

        public override void OnUnloaded()
        {
            PaymentManager2.AssetsChanged -= PaymentManager_AssetsChanged;
        }

        private void PaymentManager_AssetsChanged(object sender, AssetsChangedEventArgs e)
        {
            PaymentCallback();
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        /// <summary>
        /// Entry point for window.external.notify messages. A JSON object with a non-empty
        /// CommandType is dispatched by that type, and its Payload string is deserialized again
        /// into the command class for that case. Anything else, including a plain word such as
        /// login that is not valid JSON, goes to LegacyScriptNotify.
        /// </summary>
        public async void OnScriptNotify(object sender, NotifyEventArgs e)
        {
            var json = e.Value;

            if (!ParseCommand<CommandObject>(json, out var command))
            {
                LegacyScriptNotify(json);
                return;
            }

            // Valid JSON that lacks a command type also falls back to the legacy handling, so a
            // raw PayCommand object still reaches OpenPayment.
            var commandType = command.CommandType;
            if (string.IsNullOrEmpty(commandType))
            {
                LegacyScriptNotify(json);
                return;
            }

            // An unknown command type is ignored. So is a known type whose payload fails to parse;
            // the page gets no error report in either case.
            switch (commandType)
            {
                case "openAd":
                    if (ParseCommand<AdCommand>(command.Payload, out var adCommand))
                    {
                        OpenAdvertising(adCommand);
                    }
                    break;

                case "openGoogleGameAd":
                    if (ParseCommand<GoogleGameAdCommand>(command.Payload, out var googleGameAdCommand))
                    {
                        OpenGoogleGameAd(googleGameAdCommand);
                    }
                    break;

                case "openGoogleContentAd":
                    if (ParseCommand<GoogleContentAdCommand>(command.Payload, out var googleContentAdCommand))
                    {
                        OpenGoogleContentAd(googleContentAdCommand);
                    }
                    break;

                case "login":
                    ShowLogin();
                    break;

                case "openCertification":
                    ShowCertification();
                    break;

                case "openShare":
                    if (ParseCommand<SharingCommand>(command.Payload, out var sharingCommand))
                    {
                        OpenShare(sharingCommand);
                    }
                    break;

                case "openPay":
                    if (ParseCommand<PayCommand>(command.Payload, out var payCommand))
                    {
                        OpenPayment(payCommand);
                    }
                    break;

                case "rating":
                    ShowRating();
                    break;

                case "cancelPay":
                    // Shows a localized notice only; nothing is sent back to the page for this
                    // command.
                    await new MessageDialog(ResourceLoaderHelper.GetString("TipsCancelPayment")).ShowAsync();
                    break;
            }
        }

        /// <summary>
        /// Deserializes UTF-8 JSON into T with the data-contract serializer. Malformed JSON, a null
        /// string (GetBytes throws) or a literal JSON null (ReadObject returns null, so the type
        /// test fails) all yield false with command left at its default.
        /// </summary>
        private bool ParseCommand<T>(string json, out T command)
        {
            command = default;

            try
            {
                var serializer = new DataContractJsonSerializer(typeof(T));

                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    if (serializer.ReadObject(stream) is T target)
                    {
                        command = target;
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Handles the bare-string protocol. Note that the cancel keyword here is displayCancelPay,
        /// whereas the envelope uses cancelPay. Any other text is tried directly as a PayCommand
        /// JSON object, without an envelope.
        /// </summary>
        private async void LegacyScriptNotify(string json)
        {
            switch (json)
            {
                case "login":
                    ShowLogin();
                    break;

                case "rating":
                    ShowRating();
                    break;

                case "displayCancelPay":
                    await new MessageDialog(ResourceLoaderHelper.GetString("TipsCancelPayment")).ShowAsync();
                    break;

                default:
                    {
                        if (ParseCommand<PayCommand>(json, out var payCommand))
                        {
                            OpenPayment(payCommand);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The page is told only when the rating flow's ReturnValue is true; a declined or failed
        /// rating sends nothing.
        /// </summary>
        private async void ShowRating()
        {
            var ret = await AppManager.ShowRatingReviewAsync();

            if (ret.ReturnValue)
            {
                RatingCallback();
            }
        }

        /// <summary>
        /// Calls MG_RatingCallBack with no arguments.
        /// </summary>
        private void RatingCallback()
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.InvokeScriptAsync("MG_RatingCallBack", null);
                }
                catch { }
            });
        }

        /// <summary>
        /// A failed or cancelled sign-in produces no callback to the page.
        /// </summary>
        private async void ShowLogin()
        {
            var ret = await AuthenticationManager2.AuthenticateAsync();

            if (ret.ReturnValue)
            {
                LoginCallback();
            }
        }

        /// <summary>
        /// Reads the signed-in user from AuthenticationManager2 rather than from the authentication
        /// result. If the user info is null, or any of account, id or token is null or empty, the
        /// page gets nothing and the bubble is not shown.
        /// </summary>
        private void LoginCallback()
        {
            var userInfo = AuthenticationManager2.UserInfo;
            if (userInfo == null) return;

            var account = userInfo.Account;
            var id = userInfo.Id;
            var token = userInfo.Token;

            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(id) || string.IsNullOrEmpty(token)) return;

            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    // Arguments reach the script function positionally as account, id, token.
                    await _webView.InvokeScriptAsync("MG_CallBack", new string[] { account, id, token });
                }
                catch { }

                // The bubble is shown only after the credentials call has been attempted, whether
                // it succeeded or threw. Handlers are removed and then re-added so that repeated
                // logins leave exactly one subscription per event; removing a handler that is not
                // attached has no effect on a C# event.
                UnregisterBubbleEvents();

                BubbleManager2.ShowBubble();

                RegisterBubbleEvents();
            });
        }

        private void UnregisterBubbleEvents()
        {
            BubbleManager2.BubbleOpenCloseEvent -= BubbleManagerOnBubbleOpenCloseEvent;
            BubbleManager2.BubbleIntegralWallRewardsChanged -= BubbleManagerOnBubbleIntegralWallRewardsChanged;
            BubbleManager2.BubbleIntegralWallFirePwChangeEvents -= BubbleManagerOnBubbleIntegralWallFirePwChangeEvents;
        }

        private void RegisterBubbleEvents()
        {
            BubbleManager2.BubbleOpenCloseEvent += BubbleManagerOnBubbleOpenCloseEvent;
            BubbleManager2.BubbleIntegralWallRewardsChanged += BubbleManagerOnBubbleIntegralWallRewardsChanged;
            BubbleManager2.BubbleIntegralWallFirePwChangeEvents += BubbleManagerOnBubbleIntegralWallFirePwChangeEvents;
        }

        /// <summary>
        /// Forwards the gold value string to MG_IWPwChangedCallBack unchanged.
        /// </summary>
        private void BubbleManagerOnBubbleIntegralWallFirePwChangeEvents(object sender, string pwGold)
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.InvokeScriptAsync("MG_IWPwChangedCallBack", new string[] { pwGold });
                }
                catch { }
            });
        }

        /// <summary>
        /// Forwards the package identifier string from the rewards event to MG_IWInstalledCallBack.
        /// </summary>
        private void BubbleManagerOnBubbleIntegralWallRewardsChanged(object sender, string pfn)
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.InvokeScriptAsync("MG_IWInstalledCallBack", new string[] { pfn });
                }
                catch { }
            });
        }

        /// <summary>
        /// Maps the flag to the text Open or Close before it crosses into script, since the script
        /// call takes string arguments.
        /// </summary>
        private void BubbleManagerOnBubbleOpenCloseEvent(object sender, bool open)
        {
            DispatcherHelper.SafeInvoke(async () =>
            {
                var action = open ? "Open" : "Close";

                try
                {
                    await _webView.InvokeScriptAsync("MG_BubbleOpenCloseCallBack", new[] { action });
                }
                catch { }
            });
        }

        /// <summary>
        /// Only failure is reported from here, as MG_PayCancel. There is no direct success callback
        /// in this method; purchased assets reach the page through the AssetsChanged handler.
        /// </summary>
        private async void OpenPayment(PayCommand payCommand)
        {
            if (!(await PaymentManager2.OpenPayChannelAsync(payCommand)).ReturnValue)
            {
                CancelCallback();
            }
        }

        /// <summary>
        /// Sends the whole asset list as one JSON array string to MG_PayBack. A null or empty list,
        /// or a serialization exception (which leaves json empty), means nothing is sent.
        /// </summary>
        private void PaymentCallback()
        {
            if (PaymentManager2.AssetsList == null || !PaymentManager2.AssetsList.Any()) return;

            string json = string.Empty;

            try
            {
                var serializer = new DataContractJsonSerializer(typeof(IList<AssetsInfo>));

                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, PaymentManager2.AssetsList);

                    // The stream must be rewound after writing; otherwise ReadToEnd would return
                    // an empty string and the callback would be skipped.
                    stream.Position = 0;
                    using (var reader = new StreamReader(stream))
                    {
                        json = reader.ReadToEnd();
                    }
                }
            }
            catch { }

            if (string.IsNullOrEmpty(json)) return;

            DispatcherHelper.SafeInvoke(async () =>
            {
                try
                {
                    await _webView.InvokeScriptAsync("MG_PayBack", new[] { json });
                }
                catch { }
            });
        }

        /// <summary>
        /// Passes a single empty string argument. Unlike the login and payment callbacks, it calls
        /// the WebView directly without DispatcherHelper.SafeInvoke.
        /// </summary>
        private async void CancelCallback()
        {
            try
            {
                await _webView.InvokeScriptAsync("MG_PayCancel", new[] { string.Empty });
            }
            catch { }
        }

        /// <summary>
        /// Handles each slot type the same way: it removes and re-adds the click handler so that
        /// one subscription remains, awaits ShowAd, and reports MG_AdCloseCallBack with the ad unit
        /// when ReturnValue is true. The option object differs by slot type. ExistScreen only
        /// records the exit ad unit: nothing is shown and no callback is sent. Any other type does
        /// nothing.
        /// </summary>
        private async void OpenAdvertising(AdCommand adObject)
        {
            switch (adObject.AdType)
            {
                case AdSlotType.Banner:
                    {
                        AdvertisingManager2.ClickBannerAdEvent -= OnClickBannerAdEvent;
                        AdvertisingManager2.ClickBannerAdEvent += OnClickBannerAdEvent;

                        // Banner options carry the close button and both alignments. The couplet
                        // case below carries its display mode and vertical alignment only,
                        // interstitial only the close button, and the two full-screen kinds no
                        // options at all.
                        var result = await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType, new BannerAdSettingOptions
                        {
                            DisplayCloseButton = adObject.DisplayCloseButton,
                            HorizontalAlignment = adObject.HorizontalAlignment,
                            VerticalAlignment = adObject.VerticalAlignment
                        });

                        if (result.ReturnValue)
                        {
                            AdCloseCallback(adObject.AdUnit);
                        }
                    }
                    break;

                case AdSlotType.Interstitial:
                    {
                        AdvertisingManager2.ClickInterstitialAdEvent -= OnClickInterstitialAdEvent;
                        AdvertisingManager2.ClickInterstitialAdEvent += OnClickInterstitialAdEvent;

                        var result = await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType, new AdSettingOptionsThird
                        {
                            DisplayCloseButton = adObject.DisplayCloseButton
                        });

                        if (result.ReturnValue)
                        {
                            AdCloseCallback(adObject.AdUnit);
                        }
                    }
                    break;

                case AdSlotType.Couplet:
                    {
                        AdvertisingManager2.ClickCoupletAdEvent -= OnClickCoupletAdEvent;
                        AdvertisingManager2.ClickCoupletAdEvent += OnClickCoupletAdEvent;

                        var result = await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType, new CoupletAdSettingOptions
                        {
                            DisplayCloseButton = adObject.DisplayCloseButton,
                            CoupletDisplayMode = adObject.CoupletMode,
                            VerticalAlignment = adObject.VerticalAlignment,
                        });

                        if (result.ReturnValue)
                        {
                            AdCloseCallback(adObject.AdUnit);
                        }
                    }
                    break;

                case AdSlotType.FullScreenInterstitial:
                    {
                        AdvertisingManager2.ClickFullScreenInterstitalAdEvent -= OnClickFullScreenInterstitialAdEvent;
                        AdvertisingManager2.ClickFullScreenInterstitalAdEvent += OnClickFullScreenInterstitialAdEvent;

                        var result = await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType);
                        if (result.ReturnValue)
                        {
                            AdCloseCallback(adObject.AdUnit);
                        }
                    }
                    break;

                case AdSlotType.FullScreen:
                    {
                        AdvertisingManager2.ClickFullScreenAdEvent -= OnClickFullScreenAdEvent;
                        AdvertisingManager2.ClickFullScreenAdEvent += OnClickFullScreenAdEvent;

                        var result = await AdvertisingManager2.ShowAd(adObject.AdUnit, adObject.AdType);
                        if (result.ReturnValue)
                        {
                            AdCloseCallback(adObject.AdUnit);

                            // With ContinueLogin set, sign-in starts only after the full-screen ad
                            // reports a true result. If the ad fails, login is not chained.
                            if (adObject.ContinueLogin)
                            {
                                ShowLogin();
                            }
                        }
                    }
                    break;

                case AdSlotType.ExistScreen:
                    // Stores the unit ID only; when or whether that ad appears is up to
                    // AdvertisingManager2.
                    AdvertisingManager2.SetupExitAdUnitId(adObject.AdUnit);
                    break;
            }
        }

        /// <summary>
        /// All five click handlers forward to the same callback. Each is a named method, which the
        /// remove-then-add pairs in OpenAdvertising need in order to match the handler on its own
        /// event.
        /// </summary>
        private void OnClickInterstitialAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        private void OnClickBannerAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        private void OnClickCoupletAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        private void OnClickFullScreenAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        private void OnClickFullScreenInterstitialAdEvent(object sender, AdClickEventArgs e)
        {
            AdClickCallback(e);
        }

        /// <summary>
        /// Sends the ad unit and ad key, in that order, to MG_AdClickCallBack.
        /// </summary>
        private async void AdClickCallback(AdClickEventArgs e)
        {
            try
            {
                await _webView.InvokeScriptAsync("MG_AdClickCallBack", new[] { e.AdUnit, e.AdKey });
            }
            catch { }
        }

        private async void AdCloseCallback(string adUnit)
        {
            try
            {
                await _webView.InvokeScriptAsync("MG_AdCloseCallBack", new[] { adUnit });
            }
            catch { }
        }

        /// <summary>
        /// Passes the page-supplied width and height through as the ad size. The close callback
        /// fires only when ShowGoogleAd's ReturnValue is true, and it is keyed by ad code rather
        /// than by ad unit.
        /// </summary>
        private async void OpenGoogleGameAd(GoogleGameAdCommand adObject)
        {
            var options = new GoogleAdSettings
            {
                Height = adObject.Height,
                Width = adObject.Width
            };

            if ((await AdvertisingManager2.ShowGoogleAd(adObject.AdCode, options)).ReturnValue)
            {
                GoogleGameAdCloseCallback(adObject.AdCode);
            }
        }

        /// <summary>
        /// Sends the ad code to MG_GoogleGameAdCloseCallBack, which is separate from the close
        /// callback used for the other ad slots.
        /// </summary>
        private async void GoogleGameAdCloseCallback(string adCode)
        {
            try
            {
                await _webView.InvokeScriptAsync("MG_GoogleGameAdCloseCallBack", new[] { adCode });
            }
            catch { }
        }

        /// <summary>
        /// Chooses a display method by layout and passes the AdSense URL, client and slot through
        /// to it. Results are awaited but never reported to the page, and a layout other than the
        /// four listed is ignored.
        /// </summary>
        private async void OpenGoogleContentAd(GoogleContentAdCommand adObject)
        {
            switch (adObject.Type)
            {
                case AdLayout.Table:
                    await AdvertisingManager2.ShowGoogleAdTable(adObject.AdSenseUrl, adObject.AdClient, adObject.AdSlot);
                    break;

                case AdLayout.CoupletLeft:
                    await AdvertisingManager2.ShowGoogleAdCoupletLeft(adObject.AdSenseUrl, adObject.AdClient, adObject.AdSlot);
                    break;

                case AdLayout.CoupletRight:
                    await AdvertisingManager2.ShowGoogleAdCoupletRight(adObject.AdSenseUrl, adObject.AdClient, adObject.AdSlot);
                    break;

                case AdLayout.Banner:
                    await AdvertisingManager2.ShowGoogleAdBanner(adObject.AdSenseUrl, adObject.AdClient, adObject.AdSlot);
                    break;
            }
        }

        /// <summary>
        /// Awaits certification without sending any result back to the page.
        /// </summary>
        private async void ShowCertification()
        {
            await CertificationManager2.OpenCertificationAsync();
        }

        /// <summary>
        /// Hands the share command to SharingManager2; as with certification, the page receives no
        /// callback.
        /// </summary>
        private async void OpenShare(SharingCommand shareCommand)
        {
            await SharingManager2.OpenSharingChannelAsync(shareCommand);
        }
    }
}
