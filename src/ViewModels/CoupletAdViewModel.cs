/*
 * Shows two image ads, one per side of a page, and replaces them on a timer until both sides are
 * closed or a fetch fails. Init clears old cached images, runs one GetNextAd pass, and starts the
 * DispatcherTimer only if that pass did not already complete Tcs. Each GetNextAd call asks AdApi
 * for the ad unit, checks the reply, and hands the first entry to the left list and the second to
 * the right through AddNewAd. LeftClose and RightClose switch one side off, and Close completes
 * Tcs and stops the timer once neither side is enabled.
 */
#region Headers

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI.Xaml;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities.Cache;

#endregion

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// The CoupletAdViewModel class.
    /// </summary>
    internal class CoupletAdViewModel : BaseAdViewModel
    {
        #region Fields

        /// <summary>
        /// Timer period in seconds, because StartTimer passes it as the seconds part of a TimeSpan.
        /// A positive RefreshTime from a fetched ad overwrites the default of 10.
        /// </summary>
        private int _refreshInterval = 10;

        /// <summary>
        /// Created once by StartTimer, which reads _refreshInterval only at that point, so the
        /// first fetch's RefreshTime sets the period.
        /// </summary>
        private DispatcherTimer _timer;

        private bool _leftEnable = true;
        /// <summary>
        /// Every shown left ad is appended here and never removed; _leftSelectedIndex picks the one
        /// on display.
        /// </summary>
        private ObservableCollection<AdvertisementDisplayItem> _leftAdList = new ObservableCollection<AdvertisementDisplayItem>();
        private int _leftSelectedIndex = 0;

        private bool _rightEnable = true;
        private ObservableCollection<AdvertisementDisplayItem> _rightAdList = new ObservableCollection<AdvertisementDisplayItem>();
        private int _rightSelectedIndex = 0;

        /// <summary>
        /// Copied into each display item by AddNewAd, so it must be set before the first fetch
        /// runs.
        /// </summary>
        private Action<SeldaLor.Models.AdClickEventArgs> _clickHandler;

        #endregion

        public void Init(string adUnit, AdSlotType adType, TaskCompletionSource<SeldaLor.Services.Core.Common.ServiceResult> tcs, IAdSettingOptions options, Action<AdClickEventArgs> clickHandler)
        {
            // Stores the handler before the base-overload Init starts fetching, so even the first
            // items get it.
            _clickHandler = clickHandler;
            Init(adUnit, adType, tcs, options);
        }

        #region Override

        /// <summary>
        /// Initializes the specified view model.
        /// </summary>
        /// <param name="adUnit"></param>
        /// <param name="adType">The ad slot type.</param>
        /// <param name="tcs"></param>
        /// <param name="options"></param>
        public override async void Init(string adUnit, AdSlotType adType, TaskCompletionSource<SeldaLor.Services.Core.Common.ServiceResult> tcs, IAdSettingOptions options)
        {
            // Runs PrepareOptions through the base class, so LeftEnable and RightEnable are
            // already set when the first fetch checks them.
            base.Init(adUnit, adType, tcs, options);

            var removed = new List<string>();

            // Clears the image cache under CachePath with the cache's own duration before any new
            // image is loaded.
            await ImageCache.Instance.ClearAsync(ImageCache.Instance.CacheDuration, CachePath, removed);

            await GetNextAd();

            // A failed first fetch has already called Close and completed Tcs, so no timer is
            // started in that case. An empty AdUnitId leaves Tcs open, so the timer still starts.
            if (!Tcs.Task.IsCompleted)
            {
                StartTimer();
            }
        }

        protected override void PrepareOptions(IAdSettingOptions options)
        {
            base.PrepareOptions(options);

            if (options is CoupletAdSettingOptions couplet)
            {
                ControlVerticalAlignment = couplet.VerticalAlignment;
                // Only the two single-side modes change anything; any other mode keeps both sides
                // enabled.
                switch ((CoupletDisplaySide)couplet.CoupletDisplayMode)
                {
                    case CoupletDisplaySide.LeftOnly:
                        RightEnable = false;
                        break;
                    case CoupletDisplaySide.RightOnly:
                        LeftEnable = false;
                        break;
                }
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Opens the ad provider's page.
        /// </summary>
        public async void ShowProvider()
        {
            await Launcher.LaunchUriAsync(new Uri("https://www.adprovider.example/en/adcenter/principal.html"));
        }

        /// <summary>
        /// Called when close.
        /// </summary>
        /// <returns>The bool.</returns>
        public bool LeftClose()
        {
            // Closing one side ends the whole ad only when the other side is already off, for
            // example after a RightOnly setting disabled the left. Returns true only in that case.
            LeftEnable = false;

            if (LeftEnable || RightEnable)
            {
                return false;
            }

            Close();

            return true;
        }


        /// <summary>
        /// Called when close.
        /// </summary>
        /// <returns>The bool.</returns>
        public bool RightClose()
        {
            RightEnable = false;

            if (LeftEnable || RightEnable)
            {
                return false;
            }

            Close();

            return true;
        }

        private void Close()
        {
            // TrySetResult leaves Tcs unchanged if it was already completed, so repeated Close
            // calls from failed timer ticks are harmless.
            Tcs.TrySetResult(new SeldaLor.Services.Core.Common.ServiceResult());

            StopTimer();
        }

        #endregion

        /// <summary>
        /// Gets the next ad.
        /// </summary>
        private async Task GetNextAd()
        { 
            // Returns without calling Close, so Tcs stays open and the timer keeps calling this
            // method.
            if (string.IsNullOrEmpty(AdUnitId))
            {
                return;
            }

            var result = await new AdApi().GetAdAsync(AdUnitId, true);

            if (!result.ReturnValue)
            {
                Close();
                return;
            }

            if (!(result.Tag is AdUnit ad))
            {
                Close();
                return;
            }

            if (ad.Type != AdSlotType.Couplet)
            {
                Close();
                return;
            }


            // Requires exactly two entries. A null array gives null here, which is not 2, so it
            // also closes.
            if (ad.Advertisement?.Length != 2)
            {
                Close();
                return;
            }

            // Zero or negative values keep the current interval.
            if (ad.RefreshTime > 0)
            {
                _refreshInterval = ad.RefreshTime;
            }

            // Both entries are checked before either is shown, so a non-image on one side closes
            // the ad without showing the valid other side.
            var leftAd = ad.Advertisement[0];
            if (leftAd?.ResourceType != MediaType.Image)
            {
                Close();
                return;
            }

            var rightAd = ad.Advertisement[1];
            if (rightAd?.ResourceType != MediaType.Image)
            {
                Close();
                return;
            }

            // Add and show two ad
            if (LeftEnable)
            {
                // A disabled side is skipped, but the reply is still checked in full.
                await AddNewAd(leftAd, true);
            }

            if (RightEnable)
            {
                await AddNewAd(rightAd, false);
            }
        }

        /// <summary>
        /// Adds the new ad.
        /// </summary>
        /// <param name="advertisement">The advertisement.</param>
        /// <param name="left"></param>
        private async Task AddNewAd(Advertisement advertisement, bool left)
        {
            // The image is fetched through the cache under CachePath, and the item is added only
            // after it has loaded.
            var image = await ImageCache.Instance.GetFromCacheAsync(new Uri(advertisement.Source), CachePath);

            var item = new AdvertisementDisplayItem
            {
                AdUnitId = AdUnitId,
                Ad = advertisement,
                Source = image,
                ClickHandler = _clickHandler
            };

            if (left)
            {
                LeftAdList.Add(item);

                // Keeps the selection on the newest item. From an empty list at index 0, the first
                // add gives count 1, so index 0 equals 1 - 1 and stays 0. The second add gives
                // count 2, so index 0 is not 1 and it moves to 1. The third moves it to 2. If the
                // view moves the index, it wraps to 0 once it reaches the last position.
                if (LeftSelectedIndex == LeftAdList.Count - 1)
                {
                    LeftSelectedIndex = 0;
                }
                else
                {
                    LeftSelectedIndex++;
                }
            }
            else
            {
                RightAdList.Add(item);

                if (RightSelectedIndex == RightAdList.Count - 1)
                {
                    RightSelectedIndex = 0;
                }
                else
                {
                    RightSelectedIndex++;
                }


            }


            // The show report is sent only after the item is in the list. No code follows this
            // await, so ConfigureAwait(false) leaves nothing to run off the UI thread.
            await item.ReportShowAd().ConfigureAwait(false);
        }

        private void StartTimer()
        {
            // Stops any running timer so that a second call restarts the countdown instead of
            // running two timers.
            _timer?.Stop();

            if (_timer == null)
            {
                _timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, _refreshInterval) };
                // The Tick handler is attached only when the timer is created, so each tick
                // triggers exactly one GetNextAd.
                _timer.Tick += async (sender, o) => { await GetNextAd(); };
            }

            _timer.Start();
        }

        private void StopTimer()
        {
            _timer?.Stop();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the value that indicate the left ad is enable.
        /// </summary>
        public bool LeftEnable
        {
            get => _leftEnable;
            set
            {
                // SetProperty is called only when the value changes. The same equality guard is
                // used in every property below.
                if (_leftEnable == value)
                {
                    return;
                }

                SetProperty(ref _leftEnable, value);
            }
        }

        /// <summary>
        /// Gets or sets the list that cache ad.
        /// </summary>
        public ObservableCollection<AdvertisementDisplayItem> LeftAdList
        {
            get => _leftAdList;
            set
            {
                if (ReferenceEquals(_leftAdList, value))
                {
                    return;
                }

                SetProperty(ref _leftAdList, value);
            }
        }

        public int LeftSelectedIndex
        {
            get => _leftSelectedIndex;
            set
            {
                if (_leftSelectedIndex == value)
                {
                    return;
                }

                SetProperty(ref _leftSelectedIndex, value);
            }
        }

        /// <summary>
        /// Gets or sets the value that indicate the right ad is enable.
        /// </summary>
        public bool RightEnable
        {
            get => _rightEnable;
            set
            {
                if (_rightEnable == value)
                {
                    return;
                }

                SetProperty(ref _rightEnable, value);
            }
        }

        /// <summary>
        /// Gets or sets the list that cache ad.
        /// </summary>
        public ObservableCollection<AdvertisementDisplayItem> RightAdList
        {
            get => _rightAdList;
            set
            {
                if (ReferenceEquals(_rightAdList, value))
                {
                    return;
                }

                SetProperty(ref _rightAdList, value);
            }
        }

        public int RightSelectedIndex
        {
            get => _rightSelectedIndex;
            set
            {
                if (_rightSelectedIndex == value)
                {
                    return;
                }

                SetProperty(ref _rightSelectedIndex, value);
            }
        }

        #endregion
    }
}
