/*
 * Holds one ad's display state for data binding and carries out a click on it. Setting an image or
 * a media source marks the item initialized and sets IsMedia to match, with change notifications
 * going through SetProperty. A click first builds a tracking id. It then opens the ad's web link,
 * store link or a fallback link with placement and tracking query parameters, reports the click
 * and invokes the click handler. A separate method reports a view.
 */
using SeldaLor.Services.Core.Common;
using static SeldaLor.Utilities.DeviceInfo;
using System;
using System.Net;
using System.Threading.Tasks;
using Windows.Media.Core;
using Windows.System;
using Windows.UI.Xaml.Media.Imaging;

namespace SeldaLor.Models
{
    /// <summary>
    /// 描述一条广告展示项目
    /// </summary>
    internal class AdvertisementDisplayItem : Core.NotifyBase
    {
        private BitmapImage _source;
        private MediaSource _mediaSource;
        private bool _isMedia;
        private bool _init;

        public string AdUnitId { get; set; }
        public Advertisement Ad { get; set; }
        public Action<AdClickEventArgs> ClickHandler { get; set; }

        public BitmapImage Source
        {
            get { return _source; }
            set
            {
                // Returning early on an unchanged value leaves Init and IsMedia untouched.
                if (_source == value) return;
                SetProperty(ref _source, value);
                // The last source set wins: assigning an image after a video flips IsMedia back to
                // false, while Init stays true.
                Init = true;
                IsMedia = false;
            }
        }

        public MediaSource MediaSource
        {
            get { return _mediaSource; }
            set
            {
                if (_mediaSource == value) return;
                SetProperty(ref _mediaSource, value);
                Init = true;
                IsMedia = true;
            }
        }

        public bool IsMedia
        {
            get { return _isMedia; }
            set
            {
                if (_isMedia == value) return;
                SetProperty(ref _isMedia, value);
            }
        }

        public bool Init
        {
            get { return _init; }
            set
            {
                if (_init == value) return;
                SetProperty(ref _init, value);
            }
        }

        /// <summary>
        /// Fire-and-forget wrapper for callers that cannot await. Exceptions from the awaited task
        /// are raised on the synchronization context rather than returned to the caller.
        /// </summary>
        public async void ClickAd()
        {
            await ClickAdAsync();
        }

        internal async Task ClickAdAsync()
        {
            // The do/while(false) lets each guard break to the end. A missing unit id or ad exits
            // without launching, reporting or invoking the handler.
            do
            {
                if (string.IsNullOrEmpty(AdUnitId))
                    break;
                if (Ad == null)
                    break;
                // Joins the unit id, ad key, resource id and advertising id with colons after an
                // "ad-" prefix, then URL-encodes the whole value so the colons become %3A. For
                // example, unit 5 and key k start as ad-5%3Ak%3A.
                var cid = WebUtility.UrlEncode($"ad-{AdUnitId}:{Ad.Key}:{Ad.AdvertResourceId}:{Info.AdvertisingId}");
                switch (Ad.Method)
                {
                    case PurchaseSource.Web:
                        var mlink = Ad.Link;
                        if (mlink.Contains("?"))
                        {
                            mlink = mlink + $@"&advertplacekey={AdUnitId}&cid={cid}";
                        }
                        else
                        {
                            mlink = mlink + $@"?&advertplacekey={AdUnitId}&cid={cid}";
                        }
                        await Launcher.LaunchUriAsync(new Uri(mlink, UriKind.Absolute));
                        break;
                    case PurchaseSource.Store:
                        var store = Ad.MarketStoreUrl;
                        // The store URL is chosen whenever it is non-empty. Otherwise
                        // MarketWebUrl is tried, then Link.
                        if (!string.IsNullOrEmpty(store))
                        {
                            if (store.ToLower().Contains("http"))
                            {
                                if (store.Contains("?"))
                                {
                                    store = store + $@"&advertplacekey={AdUnitId}&cid={cid}";
                                }
                                else
                                {
                                    store = store + $@"?&advertplacekey={AdUnitId}&cid={cid}";
                                }
                            }
                            else
                            {
                                // Non-http store URIs get only cid, always joined with & whether
                                // or not a ? is present.
                                store = $"{store}&cid={cid}";
                            }
                            await Launcher.LaunchUriAsync(new Uri(store));
                            break;
                        }

                        var web = Ad.MarketWebUrl;
                        if (!string.IsNullOrEmpty(web))
                        {
                            if (web.Contains("?"))
                            {
                                web = web + $@"&advertplacekey={AdUnitId}&cid={cid}";
                            }
                            else
                            {
                                web = web + $@"?&advertplacekey={AdUnitId}&cid={cid}";
                            }
                            await Launcher.LaunchUriAsync(new Uri(web));
                            break;
                        }
                        // Reached only when MarketStoreUrl and MarketWebUrl are both null or empty.
                        var link = Ad.Link;
                        if (link.Contains("?"))
                        {
                            link = link + $@"&advertplacekey={AdUnitId}&cid={cid}";
                        }
                        else
                        {
                            link = link + $@"?&advertplacekey={AdUnitId}&cid={cid}";
                        }
                        await Launcher.LaunchUriAsync(new Uri(link));
                        break;
                    // Other purchase methods open nothing but still go on to the click report and
                    // the handler.
                    default:
                        break;
                }
                // The report runs after the launch is awaited, and the handler fires only once the
                // report finishes.
                await ReportClickAd();
                ClickHandler?.Invoke(new AdClickEventArgs
                {
                    AdUnit = AdUnitId,
                    AdKey = Ad.Key
                });
            } while (false);
        }

        /// <summary>
        /// Reports a view using the same guards as a click, sending the unit id, ad key and
        /// resource id.
        /// </summary>
        internal async Task ReportShowAd()
        {
            do
            {
                if (string.IsNullOrEmpty(AdUnitId))
                    break;
                if (Ad == null)
                    break;
                await AdvertisingManager2.ReportShowAdAsync(AdUnitId, Ad.Key, Ad.AdvertResourceId);
            } while (false);
        }

        internal async Task ReportClickAd()
        {
            do
            {
                if (string.IsNullOrEmpty(AdUnitId))
                    break;
                if (Ad == null)
                    break;
                // Unlike the view report, this also passes Ad.Pfn and an empty final argument.
                await AdvertisingManager2.ReportClickAdAsync(AdUnitId, Ad.Key, Ad.Pfn, Ad.AdvertResourceId, string.Empty);
            } while (false);
        }
    }
}
