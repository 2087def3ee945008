/*
 * Shows one cached full-screen advertisement with a skip countdown, then prepares the next one.
 * Init uses a random choice to decide whether the video cache or the image cache is tried first,
 * and falls back to the other one. If neither cache has an entry, it completes the caller's task
 * with an empty result. Either way it then requests a new advertisement from the API, pre-caches
 * its media and saves its details in local settings, keyed by cache file name. The countdown timer
 * controls Close, so the caller's task completes there only after the count reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Media.Core;
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media.Imaging;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using SeldaLor.Utilities.Cache;

namespace SeldaLor.ViewModels
{
    internal class FullScreenAdViewModel : BaseAdViewModel
    {
        /// <summary>
        /// Seconds left before skipping is allowed. StopTimer resets it to TimerInterval, so a
        /// later StartTimer counts down from 5 again.
        /// </summary>
        private int _countDown = TimerInterval;
        private const int TimerInterval = 5;
        /// <summary>
        /// The first label matches the starting count, for example "5s", and stays until the first
        /// tick.
        /// </summary>
        private string _tipsContent = $@"{TimerInterval}s";
        /// <summary>
        /// Created on the first StartTimer and reused after that; each restart stops it before
        /// starting it again.
        /// </summary>
        private DispatcherTimer _skipTimer;
        /// <summary>
        /// Only StopTimer sets this to true, and Close refuses to finish while it is false and the
        /// task is still open.
        /// </summary>
        private bool _isTipsEnable;
        private bool _isTipsVisible;
        private bool _isSkipIconVisible;
        private Action _fadeInHandler;
        private Action<AdClickEventArgs> _clickHandler;

        public AdvertisementDisplayItem CurrentAdvertisement { get; set; } = new AdvertisementDisplayItem();

        /// <summary>
        /// Stores the fade-in and click callbacks before calling the other Init, because the cache
        /// lookups it starts read them when an advertisement is found.
        /// </summary>
        public void Init(string adUnit, AdSlotType adType, TaskCompletionSource<ServiceResult> tcs,
            IAdSettingOptions options, Action fadeInHandler, Action<AdClickEventArgs> clickHandler)
        {
            _fadeInHandler = fadeInHandler;
            _clickHandler = clickHandler;
            Init(adUnit, adType, tcs, options);
        }

        public override async void Init(string adUnit, AdSlotType adType, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options)
        {
            base.Init(adUnit, adType, tcs, options);

            // The helper's result decides which cache is tried first; the other cache is the
            // fallback.
            if (RandomHelper.NextBool(new Random(), 50))
            {
                if (!await TryGetCacheVideoAd())
                {
                    if (!await TryGetCacheImageAd())
                    {
                        // Neither cache returned an entry, so the caller's task completes with an
                        // empty result and nothing is shown.
                        Tcs.TrySetResult(new ServiceResult());
                    }
                }
            }
            else
            {
                if (!await TryGetCacheImageAd())
                {
                    if (!await TryGetCacheVideoAd())
                    {
                        Tcs.TrySetResult(new ServiceResult());
                    }
                }
            }

            // Runs whether or not an advertisement was shown, so the cache is filled for the next
            // display.
            await GetNextAd();
        }

        private async Task<bool> TryGetCacheVideoAd()
        {
            var isFound = true;
            // Item1 is the id that LoadAdInfo and RemoveAdInfo look up in settings, and Item2 is
            // the stored media file. An empty id means nothing was picked.
            var random = await FileCache.Instance.GetRandomFromCacheAsync(CachePath);
            var hashId = random.Item1;
            if (string.IsNullOrEmpty(hashId))
            {
                isFound = false;
            }
            else
            {
                // The countdown starts as soon as a cached entry is picked, before the details and
                // media are assigned.
                IsTipsVisible = true;
                StartTimer();

                CurrentAdvertisement.AdUnitId = AdUnitId;
                CurrentAdvertisement.Ad = LoadAdInfo(hashId);
                CurrentAdvertisement.MediaSource = MediaSource.CreateFromStorageFile(random.Item2);
                CurrentAdvertisement.ClickHandler = _clickHandler;
                // Fires after the media and click handler are set, so the view fades in with a
                // complete advertisement.
                _fadeInHandler?.Invoke();

                await CurrentAdvertisement.ReportShowAd().ConfigureAwait(false);
            }

            // Collects the ids of entries removed by ClearAsync, so their saved details can be
            // deleted too.
            var list = new List<string>();
            // Pruning runs after every lookup, found or not, and keeps the settings entries in
            // step with the files left in the cache.
            await FileCache.Instance.ClearAsync(FileCache.Instance.CacheDuration, CachePath, list);
            foreach (var id in list)
            {
                RemoveAdInfo(id);
            }

            return isFound;
        }

        public bool IsTipsVisible
        {
            get => _isTipsVisible;
            set => SetProperty(ref _isTipsVisible, value);
        }

        public bool IsSkipIconVisible
        {
            get => _isSkipIconVisible;
            set => SetProperty(ref _isSkipIconVisible, value);
        }

        public string TipsContent
        {
            get => _tipsContent;
            set => SetProperty(ref _tipsContent, value);
        }

        /// <summary>
        /// Works like the video lookup, but reads the image cache and assigns Source directly
        /// instead of building a MediaSource.
        /// </summary>
        private async Task<bool> TryGetCacheImageAd()
        {
            var isFound = true;
            var random = await ImageCache.Instance.GetRandomFromCacheAsync(CachePath);
            var hashId = random.Item1;
            if (string.IsNullOrEmpty(hashId))
            {
                isFound = false;
            }
            else
            {
                IsTipsVisible = true;
                StartTimer();

                CurrentAdvertisement.AdUnitId = AdUnitId;
                CurrentAdvertisement.Ad = LoadAdInfo(hashId);
                CurrentAdvertisement.Source = random.Item2;
                CurrentAdvertisement.ClickHandler = _clickHandler;
                _fadeInHandler?.Invoke();

                await CurrentAdvertisement.ReportShowAd().ConfigureAwait(false);
            }

            var list = new List<string>();
            await ImageCache.Instance.ClearAsync(ImageCache.Instance.CacheDuration, CachePath, list);
            foreach (var id in list)
            {
                RemoveAdInfo(id);
            }

            return isFound;
        }

        private async Task GetNextAd()
        {
            // Without an ad unit id there is nothing to request, so nothing new gets cached.
            if (string.IsNullOrEmpty(AdUnitId))
            {
                return;
            }

            var response = await new AdApi().GetAdAsync(AdUnitId, false);
            // Used only when the call succeeds and its tag is a full-screen unit with at least one
            // advertisement; only the first advertisement is cached.
            if (response.ReturnValue && response.Tag is AdUnit {Type: AdSlotType.FullScreen} zone &&
                (zone.Advertisement?.FirstOrDefault()) is { } advert)
            {
                var source = advert.Source;
                // Images and videos go into separate caches under the same CachePath. Other
                // resource types are not pre-cached, but SaveAdInfo still runs for them.
                if (advert.ResourceType == MediaType.Image)
                {
                    await ImageCache.Instance.PreCacheAsync(new Uri(source), CachePath);
                }
                else if (advert.ResourceType == MediaType.Video)
                {
                    await FileCache.Instance.PreCacheAsync(new Uri(source), CachePath);
                }

                SaveAdInfo(advert);
            }
        }

        private void SaveAdInfo(Advertisement advertisement)
        {
            // Web advertisements are never pre-cached, so their details are not stored.
            if (advertisement.ResourceType == MediaType.Web)
            {
                return;
            }

            var state = ApplicationData.Current.LocalSettings;
            // Enums are stored as their numeric value in string form, so a Method of 1 becomes
            // "1"; LoadAdInfo turns these back with Enum.Parse.
            var container = new ApplicationDataCompositeValue
            {
                ["Id"] = advertisement.Id,
                ["Key"] = advertisement.Key,
                ["Link"] = advertisement.Link,
                ["Method"] = ((int) advertisement.Method).ToString(),
                ["AdvertResourceId"] = advertisement.AdvertResourceId,
                ["ResourceType"] = ((int) advertisement.ResourceType).ToString(),
                ["MarketId"] = advertisement.MarketId,
                ["MarketStoreUrl"] = advertisement.MarketStoreUrl,
                ["MarketWebUrl"] = advertisement.MarketWebUrl,
                ["MarketIdType"] = advertisement.MarketIdType,
                ["Pfn"] = advertisement.Pfn
            };
            // Uses the cache file name that matches the resource type, so the stored details share
            // a key with the media file they describe.
            var cacheName = advertisement.ResourceType == MediaType.Image
                ? ImageCache.GetCacheFileName(new Uri(advertisement.Source))
                : FileCache.GetCacheFileName(new Uri(advertisement.Source));
            state.Values[cacheName] = container;
        }

        private Advertisement LoadAdInfo(string hashId)
        {
            var state = ApplicationData.Current.LocalSettings;
            // A missing entry, or one that is not a composite value, returns null, and the
            // advertisement is then shown without details.
            if (!(state.Values[hashId] is ApplicationDataCompositeValue composite))
            {
                return null;
            }

            return new Advertisement
            {
                Id = (string) composite["Id"],
                Key = (string) composite["Key"],
                Link = (string) composite["Link"],
                Method = (PurchaseSource) Enum.Parse(typeof(PurchaseSource), (string) composite["Method"]),
                AdvertResourceId = (string) composite["AdvertResourceId"],
                ResourceType = (MediaType) Enum.Parse(
                    typeof(MediaType), (string) composite["ResourceType"]),
                MarketId = (string) composite["MarketId"],
                MarketStoreUrl = (string) composite["MarketStoreUrl"],
                MarketWebUrl = (string) composite["MarketWebUrl"],
                MarketIdType = (string) composite["MarketIdType"],
                Pfn = (string) composite["Pfn"]
            };
        }

        private void RemoveAdInfo(string hashId)
        {
            var state = ApplicationData.Current.LocalSettings;
            // The check makes removal a no-op for ids that have no stored details.
            if (state.Values.ContainsKey(hashId))
            {
                state.Values.Remove(hashId);
            }
        }

        public async void ShowProvider()
        {
            // Opens the advertiser information page with the system's default handler for the URI.
            await Launcher.LaunchUriAsync(new Uri("https://www.adprovider.example/en/adcenter/principal.html"));
        }

        /// <summary>
        /// Runs each time an advertisement is shown. It hides the skip icon and blocks Close until
        /// the count runs out.
        /// </summary>
        private void StartTimer()
        {
            IsSkipIconVisible = false;
            _skipTimer?.Stop();
            if (_skipTimer == null)
            {
                _skipTimer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromSeconds(1)
                };
                _skipTimer.Tick += (sender, o) =>
                {
                    // Ticks once per second and never goes below zero. Starting from 5, the fifth
                    // tick reaches 0, shows "0s" and calls StopTimer.
                    if (_countDown > 0)
                    {
                        _countDown--;
                    }

                    TipsContent = $@"{_countDown}s";
                    if (_countDown == 0)
                    {
                        StopTimer();
                    }
                };
            }

            _skipTimer.Start();
            // Set after Start, so Close keeps refusing until StopTimer enables it.
            _isTipsEnable = false;
        }

        private void StopTimer()
        {
            // Resets the count for the next StartTimer before the label is replaced with the
            // localized skip text.
            _countDown = TimerInterval;
            _isTipsEnable = true;
            _skipTimer?.Stop();
            TipsContent = ResourceLoaderHelper.GetString("SkipAd");
            IsSkipIconVisible = true;
        }

        /// <summary>
        /// Returns false while the countdown runs, meaning the advertisement stays open. Once the
        /// countdown ends, or once the task is complete (nothing was cached to show), it completes
        /// the task and returns true; TrySetResult makes repeated calls harmless.
        /// </summary>
        public bool Close()
        {
            if (!_isTipsEnable && !Tcs.Task.IsCompleted)
            {
                return false;
            }

            Tcs.TrySetResult(new ServiceResult());
            return true;
        }
    }
}
