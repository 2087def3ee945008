/*
 * Fetches interstitial ads for an ad unit and shows them either as a growing image carousel or as
 * a single video, reporting each one after it is displayed. Init empties the image and file caches
 * under the cache path, fetches the first ad, and then starts a timer that fetches another ad on
 * each tick, unless the task is already complete or a video was shown. A failed or unsuitable
 * response calls Close, which completes the shared task source and stops the timer.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities.Cache;
using SeldaLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels 
{
    internal class InterstitialAdViewModel : BaseAdViewModel
    {
        /// <summary>
        /// Passed negated to GetAdAsync, so only the first request sends false; it is cleared only
        /// after an ad has been built and displayed.
        /// </summary>
        private bool _isFirstRequest = true;
        /// <summary>
        /// Cleared when a video ad is shown; read only once in Init, so a video as the first ad
        /// means no refresh timer is ever started.
        /// </summary>
        private bool _isRefreshEnable = true;
        private DispatcherTimer _timer;

        /// <summary>
        /// Refresh period in seconds, replaced by the ad's RefreshTime when that is positive; it is
        /// read only when the timer is created.
        /// </summary>
        private int _refreshInterval = 10;

        private System.Collections.ObjectModel.ObservableCollection<AdvertisementDisplayItem> _adList = new System.Collections.ObjectModel.ObservableCollection<AdvertisementDisplayItem>();
        public System.Collections.ObjectModel.ObservableCollection<AdvertisementDisplayItem> AdList
        {
            get => _adList;
            set
            {
                if (_adList == value)
                    return;
                SetProperty(ref _adList, value);
            }
        }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                    return;
                SetProperty(ref _selectedIndex, value);
            }
        }

        private AdvertisementDisplayItem _videoAd;
        public AdvertisementDisplayItem VideoAd
        {
            get => _videoAd;
            set
            {
                if (_videoAd == value)
                    return;
                SetProperty(ref _videoAd, value);
            }
        }

        private bool _videoMode = false;
        public bool VideoMode
        {
            get => _videoMode;
            set
            {
                if (_videoMode == value)
                    return;
                SetProperty(ref _videoMode, value);
            }
        }

        private Action<AdClickEventArgs> _clickHandler;

        public InterstitialAdViewModel()
        {
        }

        /// <summary>
        /// Stores the click handler before the shared flow runs so that each item built by
        /// GetNextAd, including the first, carries it.
        /// </summary>
        public void Init(string adUnit, AdSlotType adType, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options, Action<AdClickEventArgs> clickHandler)
        {
            _clickHandler = clickHandler;
            Init(adUnit, adType, tcs, options);
        }

        /// <summary>
        /// Being async void, callers cannot await it; the outcome is seen only through Tcs
        /// completing.
        /// </summary>
        public override async void Init(string adUnit, AdSlotType adType, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options)
        {
            base.Init(adUnit, adType, tcs, options);
            var fileList = new List<string>();
            // The same list is emptied between the two clears, so the file cache clear does not
            // receive entries added during the image cache clear.
            await ImageCache.Instance.ClearAsync(ImageCache.Instance.CacheDuration, CachePath, fileList);
            fileList.Clear();
            await FileCache.Instance.ClearAsync(FileCache.Instance.CacheDuration, CachePath, fileList);
            await GetNextAd();

            // If GetNextAd already called Close, the task is complete and no timer is started.
            if (!Tcs.Task.IsCompleted)
            {
                if (_isRefreshEnable)
                {
                    StartTimer();
                }
            }
        }

        public bool Close()
        {
            // TrySetResult does not throw when the task is already complete, so Close can run
            // again, for example from a later failing tick.
            Tcs.TrySetResult(new ServiceResult());
            StopTimer();
            return true;
        }

        public async void ShowProvider()
        {
            await Launcher.LaunchUriAsync(new Uri("https://www.adprovider.example/en/adcenter/principal.html"));
        }

        /// <summary>
        /// Each failed check closes the whole ad instead of keeping the current one on screen.
        /// </summary>
        private async Task GetNextAd()
        {
            if (string.IsNullOrEmpty(AdUnitId))
            {
                Close();
                return;
            }
            var api = new Services.Apis.AdApi();
            var result = await api.GetAdAsync(AdUnitId, !_isFirstRequest);
            if (!result.ReturnValue)
            {
                Close();
                return;                
            }
            var adUnit = result.Tag as AdUnit;
            if (adUnit == null)
            {
                Close();
                return;
            }
            if (adUnit.Type != AdSlotType.Interstitial)
            {
                Close();
                return;
            }
            if (adUnit.RefreshTime > 0)
                _refreshInterval = adUnit.RefreshTime;
            var adItem = adUnit.Advertisement?.FirstOrDefault();
            if (adItem == null)
            {
                Close();
                return;
            }
            var link = adItem.Source;
            var adObject = new AdvertisementDisplayItem()
            {
                AdUnitId = AdUnitId,
                Ad = adItem,
                ClickHandler = _clickHandler
            };
            // Video is loaded through the file cache and played from the stored file, and it turns
            // off further refreshing.
            if (adItem.ResourceType == MediaType.Video)
            {
                _isRefreshEnable = false;
                StopTimer();
                VideoMode = true;
                var file = await FileCache.Instance.GetFromCacheAsync(new Uri(link), CachePath);
                adObject.MediaSource = Windows.Media.Core.MediaSource.CreateFromStorageFile(file);
                VideoAd = adObject;
            }
            else
            {
                VideoMode = false;
                var image = await ImageCache.Instance.GetFromCacheAsync(new Uri(link), CachePath);
                adObject.Source = image;

                AdList.Add(adObject);

                // Only the very first image leaves the index at 0: an empty list becomes Count 1
                // and 0 equals 0. After that the index always moves to the new item, for example
                // index 1 with Count now 3 becomes 2.
                if (SelectedIndex == AdList.Count - 1)
                    SelectedIndex = 0;
                else
                    SelectedIndex++;
            }

            _isFirstRequest = false;
            // The display is reported only after the item is shown; ConfigureAwait(false) lets the
            // report continue off the UI thread.
            await adObject.ReportShowAd().ConfigureAwait(false);
        }

        /// <summary>
        /// The timer is created once and reused, and its interval is fixed at creation from
        /// _refreshInterval; later calls only restart it.
        /// </summary>
        private void StartTimer()
        {
            _timer?.Stop();
            if (_timer == null)
            {
                _timer = new DispatcherTimer();
                _timer.Interval = TimeSpan.FromSeconds(_refreshInterval);
                _timer.Tick += async (sender, o) => 
                {
                    await GetNextAd();
                };
            }
            _timer.Start();
        }

        private void StopTimer()
        {
            _timer?.Stop();
        }
    }

}
