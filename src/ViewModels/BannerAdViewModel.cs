/*
 * Shows image banner ads for an ad unit in a flip view and replaces them on a timer until the ad
 * is closed or a fetch fails. Init clears old cached images, runs one GetNextAd pass, and starts
 * the DispatcherTimer only if that pass did not already complete Tcs. PrepareOptions reads the
 * banner's alignment; Close completes Tcs and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI.Xaml;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities.Cache;

namespace SeldaLor.ViewModels
{
    internal class BannerAdViewModel : BaseAdViewModel
    {
        /// <summary>
        /// Timer period in seconds; a positive RefreshTime from the first fetch replaces it.
        /// </summary>
        private int _refreshInterval = 10;
        private DispatcherTimer _timer;
        private ObservableCollection<AdvertisementDisplayItem> _bannerAdList = new ObservableCollection<AdvertisementDisplayItem>();
        private int _selectedIndex;
        private Action<AdClickEventArgs> _clickHandler;

        public void Init(string adUnit, AdSlotType adType, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options, Action<AdClickEventArgs> clickHandler)
        {
            _clickHandler = clickHandler;
            Init(adUnit, adType, tcs, options);
        }

        public override async void Init(string adUnit, AdSlotType adType, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options)
        {
            base.Init(adUnit, adType, tcs, options);

            await ImageCache.Instance.ClearAsync(ImageCache.Instance.CacheDuration, CachePath, new List<string>());

            await GetNextAd();

            if (!Tcs.Task.IsCompleted)
            {
                StartTimer();
            }
        }

        protected override void PrepareOptions(IAdSettingOptions options)
        {
            base.PrepareOptions(options);

            if (options is BannerAdSettingOptions banner)
            {
                ControlHorizontalAlignment = banner.HorizontalAlignment;
                ControlVerticalAlignment = banner.VerticalAlignment;
            }
        }

        public async void ShowProvider()
        {
            await Launcher.LaunchUriAsync(new Uri("https://www.adprovider.example/en/adcenter/principal.html"));
        }

        public bool Close()
        {
            Tcs.TrySetResult(new ServiceResult());
            _timer?.Stop();
            return true;
        }

        /// <summary>
        /// Shows the first ad of the reply; a failed fetch, another slot type or a non-image ad
        /// closes the banner.
        /// </summary>
        private async Task GetNextAd()
        {
            if (string.IsNullOrEmpty(AdUnitId))
            {
                Close();
                return;
            }

            var result = await new AdApi().GetAdAsync(AdUnitId, true);
            if (!result.ReturnValue || !(result.Tag is AdUnit ad) || ad.Type != AdSlotType.Banner)
            {
                Close();
                return;
            }

            if (ad.RefreshTime > 0)
            {
                _refreshInterval = ad.RefreshTime;
            }

            var advertisement = ad.Advertisement?.FirstOrDefault();
            if (advertisement?.ResourceType != MediaType.Image)
            {
                Close();
                return;
            }

            var item = new AdvertisementDisplayItem
            {
                AdUnitId = AdUnitId,
                Ad = advertisement,
                Source = await ImageCache.Instance.GetFromCacheAsync(new Uri(advertisement.Source), CachePath),
                ClickHandler = _clickHandler
            };
            BannerAdList.Add(item);

            // Moves the selection to the new item the same way the other ad view models do.
            if (SelectedIndex == BannerAdList.Count - 1)
            {
                SelectedIndex = 0;
            }
            else
            {
                SelectedIndex++;
            }

            await item.ReportShowAd().ConfigureAwait(false);
        }

        private void StartTimer()
        {
            _timer?.Stop();
            if (_timer == null)
            {
                _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(_refreshInterval) };
                _timer.Tick += async (sender, o) => { await GetNextAd(); };
            }
            _timer.Start();
        }

        public ObservableCollection<AdvertisementDisplayItem> BannerAdList
        {
            get => _bannerAdList;
            set => SetProperty(ref _bannerAdList, value);
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => SetProperty(ref _selectedIndex, value);
        }
    }
}
