/*
 * Starts an in-app purchase and hands back an operation that finishes when the purchase flow sets
 * its TaskCompletionSource. OpenPayChannelAsync decides between a payment popup and the direct
 * store route. It passes the same completion source to whichever route it picks. MsPayAsync
 * registers the order with the backend and resolves the store product id. It then buys and fulfils
 * through CurrentApp, confirms or cancels the order with the backend and refreshes assets. A
 * successful refresh raises AssetsChanged with the static AssetsList.
 */
using SeldaLor.Controls.Payment;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Store;
using Windows.Foundation;
using Windows.Services.Store;

namespace SeldaLor
{
    sealed class PaymentManager2
    {
        /// <summary>
        /// Raised with a null sender, and only when AssetsList holds at least one item.
        /// </summary>
        public static event EventHandler<AssetsChangedEventArgs> AssetsChanged;

        public static IAsyncOperation<ServiceResult> OpenPayChannelAsync(PayCommand payCommand)
        {
            var isMsOnly = payCommand.IsOnlyMsPay;
            var playerLevel = payCommand.PlayerLevel;
            var goodsKey = payCommand.GoodsKey;
            var comment = payCommand.Comment;
            var callbackId = payCommand.CallbackId;

            // The player-level check runs only when both levels are nonzero, so a zero on either
            // side keeps the caller's flag. For example, app level 3 with request level 2 forces
            // the store route, while request level 5 sends it to the popup.
            if (!isMsOnly && AppManager.AppInfo.PlayerLevel != 0 && playerLevel != 0)
            {
                isMsOnly = playerLevel < AppManager.AppInfo.PlayerLevel;
            }

            // The route that is picked completes this source, and the returned operation waits on
            // it.
            var checkTask = new TaskCompletionSource<ServiceResult>();
            if (isMsOnly)
            {
                DispatcherHelper.SafeInvoke(() =>
                {
                    MsPayAsync(goodsKey, comment, callbackId, checkTask);
                });
            }
            else
            {
                DispatcherHelper.SafeInvoke(() =>
                {
                    var payWindow = new PaymentPopupWindow();
                    // The popup gets a fresh command without IsOnlyMsPay, and it must complete Tcs
                    // itself.
                    payWindow.PayObject = new PayCommand { GoodsKey = goodsKey, Comment = comment, CallbackId = callbackId, PlayerLevel = playerLevel };
                    payWindow.Tcs = checkTask;
                    payWindow.IsOpen = true;
                });
            }

            return checkTask.Task.AsAsyncOperation();
        }

        /// <summary>
        /// 该方法已经过时，请使用新版OpenPayChannelAsync(PayCommand payCommand)
        /// </summary>
        [Obsolete("This method is obsolete, please replace it with OpenPayChannelAsync(PayCommand)")]
        public static IAsyncOperation<ServiceResult> OpenPayChannelAsync(string goodsKey, string comment, string callbackId, bool isMsOnly)
        {
            // PlayerLevel 0 turns off the level comparison, so isMsOnly alone picks the route.
            return OpenPayChannelAsync(new PayCommand { GoodsKey = goodsKey, Comment = comment, CallbackId = callbackId, IsOnlyMsPay = isMsOnly, PlayerLevel = 0 });
        }

        /// <summary>
        /// Being async void, the method reports every outcome through tcs rather than a returned
        /// task. TrySetResult lets a later call pass quietly if the source was already completed.
        /// </summary>
        internal static async void MsPayAsync(string goodsKey, string comment, string callbackId, TaskCompletionSource<ServiceResult> tcs)
        {
            var asset = new MAsset();
            var applyResponse = await asset.ApplyMsPayAsync(goodsKey, comment, callbackId);
            if (!applyResponse.ReturnValue)
            {
                tcs.TrySetResult(applyResponse);
                return;
            }
            // A successful backend reply must carry MsPayInfo in Tag. Otherwise the flow stops
            // before anything is bought.
            if (!(applyResponse.Tag is MsPayInfo payInfo))
            {
                tcs.TrySetResult(ErrorHandler.MakeErrorResult(4105));
                return;
            }

            // May replace payInfo.ProductId with the id mapped for this app's store listing.
            await ParseRealProductId(payInfo);
            var purchaseSucceed = false;
            try
            {
                var listingIfno = await Windows.ApplicationModel.Store.CurrentApp.LoadListingInformationAsync();
                var product = listingIfno.ProductListings.FirstOrDefault(p => p.Value.ProductId == payInfo.ProductId);
                // FirstOrDefault on the listing dictionary returns a default pair with a null Key
                // when nothing matches. That makes a null Key mean "product not listed".
                if (string.IsNullOrEmpty(product.Key))
                {
                    tcs.TrySetResult(ErrorHandler.MakeErrorResult(372));
                    return;
                }
                var results = await Windows.ApplicationModel.Store.CurrentApp.RequestProductPurchaseAsync(product.Value.ProductId);
                // A NotFulfilled status means earlier consumables are still open. All unfulfilled
                // consumables are reported as fulfilled, and the purchase is retried once.
                if (results.Status == ProductPurchaseStatus.NotFulfilled)
                {
                    var consumables = await Windows.ApplicationModel.Store.CurrentApp.GetUnfulfilledConsumablesAsync();
                    foreach (var unfulfillItem in consumables)
                    {
                        await Windows.ApplicationModel.Store.CurrentApp.ReportConsumableFulfillmentAsync(unfulfillItem.ProductId, unfulfillItem.TransactionId);
                    }
                    results = await Windows.ApplicationModel.Store.CurrentApp.RequestProductPurchaseAsync(product.Value.ProductId);
                }
                // After the retry, NotFulfilled can still arrive here, and it is passed to the
                // backend as its own cancel status.
                if (results.Status != ProductPurchaseStatus.Succeeded && results.Status != ProductPurchaseStatus.AlreadyPurchased)
                {
                    var status = results.Status == ProductPurchaseStatus.NotFulfilled ? "NotFulfilled" : "NotPurchased";
                    await CancelMsPayAsync(payInfo, status);

                    tcs.TrySetResult(ErrorHandler.MakeErrorResult(9999));
                    return;
                }
                // The store transaction id goes to the backend along with the order.
                payInfo.TransactionId = results.TransactionId.ToString();
                var fulfillResponse = await asset.FulfillMsPayAsync(payInfo);
                if (!fulfillResponse.ReturnValue)
                {
                    tcs.TrySetResult(fulfillResponse);
                    return;
                }
                //mark purchase succeed
                Windows.ApplicationModel.Store.CurrentApp.ReportProductFulfillment(product.Value.ProductId);
            }
            catch (Exception)
            {
                // Any exception in the store steps leads below to a NotPurchased cancel and the
                // same error result as a failed purchase.
                purchaseSucceed = true;
            }

            if (purchaseSucceed)
            {
                var status = "NotPurchased";
                await CancelMsPayAsync(payInfo, status);
                tcs.TrySetResult(ErrorHandler.MakeErrorResult(9999));
            }
            else
            {
                // After a completed purchase, assets are refreshed with event type 0. The caller
                // gets an empty ServiceResult whatever the refresh returns.
                var updateAssetsResponse = await UpdateAssetsAsync(0);
                var result = updateAssetsResponse.ReturnValue;
                tcs.TrySetResult(new ServiceResult());
            }
        }

        /// <summary>
        /// Leaves payInfo unchanged when there is no JSON, no store context or product, no StoreId,
        /// or no entry for that StoreId.
        /// </summary>
        private static async Task ParseRealProductId(MsPayInfo payInfo)
        {
            if (payInfo == null || string.IsNullOrEmpty(payInfo.GoodsKeyJson))
            {
                return;
            }
            var context = StoreContext.GetDefault();
            if (context == null)
            {
                return;
            }
            var result = await context.GetStoreProductForCurrentAppAsync();
            if (result?.Product == null)
            {
                return;
            }
            var storeId = result.Product.StoreId;
            if (string.IsNullOrEmpty(storeId))
            {
                return;
            }

            // UseSimpleDictionaryFormat reads a plain JSON object as the dictionary. For example,
            // {"ID1":"p1"} with StoreId "ID1" sets ProductId to "p1".
            var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(
                typeof(System.Collections.Generic.Dictionary<string, string>),
                new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings()
                { UseSimpleDictionaryFormat = true });
            using (var ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(payInfo.GoodsKeyJson)))
            {
                if (!(ser.ReadObject(ms) is System.Collections.Generic.Dictionary<string, string> dictionary) ||
                            !dictionary.TryGetValue(storeId, out var productId))
                {
                    return;
                }
                payInfo.ProductId = productId;
            }
        }

        internal static void FireAssetsChangedEvent(int eventType)
        {
            if (AssetsList != null && AssetsList.Any())
                AssetsChanged?.Invoke(null, new AssetsChangedEventArgs(AssetsList, eventType));
        }

        internal static IAsyncOperation<ServiceResult> GetPayChannelAsync(string goodsKey)
        {
            // Runs the backend call on the thread pool and exposes it as a Windows Runtime async
            // operation. The same wrapping is used by the methods below.
            return Task.Run(async () => {
                return await new MAsset().GetPayChannelAsync(goodsKey);
            }).AsAsyncOperation();
        }

        internal static IAsyncOperation<ServiceResult> UpdateAssetsAsync(int eventType)
        {
            return Task.Run(async () => {
                var response = await new MAsset().UpdateAssetsAsync();
                // AssetsChanged is raised only on a successful refresh, and it runs inside the
                // Task.Run work before the response is returned.
                if (response.ReturnValue)
                {
                    FireAssetsChangedEvent(eventType); //触发AssetsChanged
                }
                return response;
            }).AsAsyncOperation();
        }

        internal static IAsyncOperation<ServiceResult> UseAssetAsync(string assetId)
        {
            return Task.Run(async () => {
                return await new MAsset().UseAssetAsync(assetId);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// The status string is "NotFulfilled" or "NotPurchased", as chosen by MsPayAsync.
        /// </summary>
        internal static IAsyncOperation<ServiceResult> CancelMsPayAsync(MsPayInfo info, string status)
        {
            return Task.Run(async () => {
                return await new MAsset().CancelMsPayAsync(info, status);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// This list is what FireAssetsChangedEvent checks and sends in its event args.
        /// </summary>
        public static IList<AssetsInfo> AssetsList { get; set; }
    }
}
