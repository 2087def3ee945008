/*
 * Reads the campaign ID recorded for the current app's acquisition, trying the
 * Windows.Services.Store API when present and falling back to the older
 * Windows.ApplicationModel.Store API otherwise. GetCidAsync wraps the single attempt in GetCid
 * with a short retry loop and never throws, because any failure inside GetCid becomes an empty
 * string.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Foundation.Metadata;
using Windows.Services.Store;
using Windows.System.Profile;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// 广告相关函数
    /// </summary>
    class CampaignHelper
    {
        /// <summary>
        /// Upper bound on attempts in GetCidAsync, so a missing ID costs at most five attempts and
        /// five 100 ms pauses.
        /// </summary>
        private const int MaxCidRequestTimes = 5;
        /// <summary>
        /// 获取Code，方便提升Code页面里获取Code的速度。
        /// </summary>
        public static async Task<string> GetCidAsync()
        {
            int i = 1;
            while (i <= MaxCidRequestTimes)
            {
                string cid = await GetCid();
                if (!string.IsNullOrEmpty(cid))
                {
                    return cid;
                }
                else
                {
                    i++;
                    // The pause also runs after the final failed attempt, so the worst case waits
                    // about 500 ms in total before returning empty.
                    await Task.Delay(100);
                }
            }
            return string.Empty;
        }

        private static async Task<string> GetCid()
        {
            string cid;
            try
            {
                if (ApiInformation.IsTypePresent("Windows.Services.Store.StoreContext"))
                {
                    var context = StoreContext.GetDefault();
                    var product = await context.GetStoreProductForCurrentAppAsync();
                    // An owned SKU takes priority; its collection data carries the campaign ID
                    // directly.
                    var sku = product.Product?.Skus.FirstOrDefault(s => s.IsInUserCollection);
                    if (sku != null)
                    {
                        cid = sku.CollectionData.CampaignId;
                    }
                    else
                    {
                        // When no SKU is in the user's collection, the ID is read from the
                        // license's extended JSON under customPolicyField1, or left empty if that
                        // key is absent.
                        var license = await context.GetAppLicenseAsync();
                        var jsonDict = JsonObject.Parse(license.ExtendedJsonData);
                        if (jsonDict.ContainsKey("customPolicyField1"))
                        {
                            cid = jsonDict["customPolicyField1"].GetString();
                        }
                        else
                        {
                            cid = string.Empty;
                        }
                    }
                }
                else
                {
                    cid = await Windows.ApplicationModel.Store.CurrentApp.GetAppPurchaseCampaignIdAsync();
                }
            }
            catch
            {
                // Errors from either store API or from JSON parsing are treated as "no ID", which
                // leads GetCidAsync to retry.
                cid = string.Empty;
            }

            return cid;
        }

    }
}
