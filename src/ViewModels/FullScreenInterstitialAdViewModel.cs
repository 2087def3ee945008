/*
 * Shows one full-screen interstitial ad. Init clears expired cached images and files, fetches a
 * first ad, and, if the shared TaskCompletionSource is still open, starts the refresh, skip and
 * close timers. Each fetch either appends an image ad to AdList and selects it, or switches to
 * video mode. A failed, empty or wrong-type response goes to StopCloseTimer, which stops every
 * timer and completes the task. The close countdown ends the ad the same way after 40 ticks, while
 * Close from the view succeeds only after the skip countdown has finished.
 */
using SeldaLor.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI.Xaml;

using MediaSource = Windows.Media.Core.MediaSource;

namespace SeldaLor.ViewModels
{
	internal class FullScreenInterstitialAdViewModel : BaseAdViewModel
	{
		/// <summary>
		/// Seconds between refreshes. A positive RefreshTime from a response replaces it, but it is
		/// read only when the refresh timer is first created, so only the first ad's value takes
		/// effect.
		/// </summary>
		private int _refreshInterval = 10;
		private DispatcherTimer _refreshTimer;
		/// <summary>
		/// Not reset by StopCloseTimer, unlike the skip countdown, which StopSkipTimer resets.
		/// </summary>
		private int _closeCountDown = CloseTimeInterval;
		private const int CloseTimeInterval = 40;
		private DispatcherTimer _closeTimer;
		/// <summary>
		/// Passed inverted to GetAdAsync, so the first fetch sends false and every later fetch
		/// sends true.
		/// </summary>
		private bool _isFirstRequest = true;
		/// <summary>
		/// Cleared by a video ad and checked only in Init, so a video as the first ad keeps the
		/// refresh timer from ever starting.
		/// </summary>
		private bool _isRefreshEnable = true;
		private int _skipCountDown = SkipTimerInterval;
		private const int SkipTimerInterval = 10;
		private DispatcherTimer _skipTimer;
		private bool _isTipsEnable;
		private bool _isSkipTipsVisible;
		private bool _isSkipIconVisible;
		private string _tipsContent = "10s";
		private bool _isCloseTipsVisible;
		private string _closeTipsContent = "00:40";
		private bool _videoMode;
		private ObservableCollection<Models.AdvertisementDisplayItem> _adList = new ObservableCollection<Models.AdvertisementDisplayItem>();
		private int _selectedIndex;
		private Models.AdvertisementDisplayItem _videoAd;

		private Action<Models.AdClickEventArgs> _clickHandler;

		/// <summary>
		/// Stores the click handler before delegating, so every display item built in GetNextAd
		/// carries it.
		/// </summary>
		public void Init(string adUnit, Models.AdSlotType adType, TaskCompletionSource<Services.Core.Common.ServiceResult> tcs, Models.IAdSettingOptions options, Action<Models.AdClickEventArgs> clickHandler)
		{
			_clickHandler = clickHandler;

			Init(adUnit, adType, tcs, options);
		}

		/// <summary>
		/// Async void: the caller regains control at the first await, and the timers start only
		/// after the first fetch finishes.
		/// </summary>
		public async override void Init(string adUnit, Models.AdSlotType adType, TaskCompletionSource<Services.Core.Common.ServiceResult> tcs, Models.IAdSettingOptions options)
		{
			base.Init(adUnit, adType, tcs, options);

			// One list is reused for both caches and emptied between the two calls.
			var removeKeyList = new System.Collections.Generic.List<string>();
			await Utilities.Cache.ImageCache.Instance.ClearAsync(Utilities.Cache.ImageCache.Instance.CacheDuration, CachePath, removeKeyList);
			removeKeyList.Clear();
			await Utilities.Cache.FileCache.Instance.ClearAsync(Utilities.Cache.FileCache.Instance.CacheDuration, CachePath, removeKeyList);

			await GetNextAd();
			// A failed first fetch has already completed the task through StopCloseTimer, so no
			// timers are started then.
			if (!Tcs.Task.IsCompleted)
			{
				if (_isRefreshEnable)
				{
					StartRefreshTimer();
				}
				StartSkipTimer();
				StartCloseTimer();
			}
		}

		private async Task GetNextAd()
		{
			if (!string.IsNullOrEmpty(AdUnitId))
			{
				var response = await new Services.Apis.AdApi().GetAdAsync(AdUnitId, !_isFirstRequest);
				if (!response.ReturnValue)
				{
					StopCloseTimer();
				}
				else
				{
					if (!(response.Tag is Models.AdUnit adUnit))
					{
						StopCloseTimer();
					}
					else
					{
						if (adUnit.Type != Models.AdSlotType.FullScreenInterstitial)
						{
							StopCloseTimer();
						}
						else
						{
							// Zero or negative refresh times keep the previous interval.
							if (adUnit.RefreshTime > 0)
							{
								_refreshInterval = adUnit.RefreshTime;
							}

							// Only the first advertisement of the unit is shown.
							var advertisement = adUnit.Advertisement?.FirstOrDefault();
							if (advertisement == null)
							{
								StopCloseTimer();
							}
							else
							{
								var source = advertisement.Source;

								var ad = new Models.AdvertisementDisplayItem
								{
									AdUnitId = AdUnitId,
									Ad = advertisement,
									ClickHandler = _clickHandler
								};

								if (advertisement.ResourceType == Models.MediaType.Video)
								{
									_isRefreshEnable = false;
									VideoMode = true;

									// Videos are cached as files and played from the stored file;
									// images use the image cache below.
									var file = await Utilities.Cache.FileCache.Instance.GetFromCacheAsync(new Uri(source), CachePath);
									ad.MediaSource = MediaSource.CreateFromStorageFile(file);

									VideoAd = ad;
								}
								else
								{
									VideoMode = false;

									var image = await Utilities.Cache.ImageCache.Instance.GetFromCacheAsync(new Uri(source), CachePath);
									ad.Source = image;

									AdList.Add(ad);

									// Moves the selection to the item just added. Example: with an
									// empty list and index 0, the first add gives a count of 1, 0
									// equals 0, and the index stays 0; the second add gives a
									// count of 2, 0 differs from 1, and the index becomes 1.
									if (SelectedIndex == AdList.Count - 1)
									{
										SelectedIndex = 0;
									}
									else
									{
										SelectedIndex++;
									}
								}

								_isFirstRequest = false;

								// Reporting is the last step, so nothing UI-bound runs after the
								// ConfigureAwait(false) continuation.
								await ad.ReportShowAd().ConfigureAwait(false);
							}
						}
					}
				}
			}
		}

		public async void ShowProvider()
		{
			await Launcher.LaunchUriAsync(new Uri("https://ads.example/en/adcenter/principal.html"));
		}

		/// <summary>
		/// The timer is created once with its Tick handler; later calls only restart it.
		/// </summary>
		private void StartRefreshTimer()
		{
			_refreshTimer?.Stop();
			if (_refreshTimer == null)
			{
				_refreshTimer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, _refreshInterval) };
				_refreshTimer.Tick += async (sender, o) =>
				{
					await GetNextAd();
				};
			}
			_refreshTimer.Start();
		}

		private void StopRefreshTimer()
		{
			_refreshTimer?.Stop();
		}

		private void StartCloseTimer()
		{
			IsCloseTipsVisible = true;

			_closeTimer?.Stop();
			if (_closeTimer == null)
			{
				_closeTimer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 1) };
				_closeTimer.Tick += (sender, o) =>
				{
					if (_closeCountDown > 0)
					{
						_closeCountDown--;
					}

					// Formats the remaining seconds as mm:ss, so 39 shows as "00:39".
					var time = TimeSpan.FromSeconds(_closeCountDown);
					CloseTipsContent = $"{time.Minutes:D2}:{time.Seconds:D2}";
					if (_closeCountDown == 0)
					{
						StopCloseTimer();
					}
				};
			}
			_closeTimer.Start();
		}

		/// <summary>
		/// StopSkipTimer runs before Close and sets _isTipsEnable, so the Close call here always
		/// completes the task.
		/// </summary>
		private void StopCloseTimer()
		{
			_closeTimer?.Stop();

			StopRefreshTimer();

			StopSkipTimer();

			Close();
		}

		private void StartSkipTimer()
		{
			IsSkipTipsVisible = true;
			IsSkipIconVisible = false;

			_skipTimer?.Stop();
			if (_skipTimer == null)
			{
				_skipTimer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 1) };
			}
			_skipTimer.Start();
			// Blocks Close from the view until the skip countdown reaches zero.
			_isTipsEnable = false;
			_skipTimer.Tick += (sender, o) =>
			{
				if (_skipCountDown > 0)
				{
					_skipCountDown--;
				}
				TipsContent = $"{_skipCountDown}s";
				if (_skipCountDown == 0)
				{
					StopSkipTimer();
				}
			};
		}

		private void StopSkipTimer()
		{
			// Restores the full 10 seconds for any later start.
			_skipCountDown = SkipTimerInterval;
			_isTipsEnable = true;
			_skipTimer?.Stop();
			TipsContent = ResourceLoaderHelper.GetString("SkipAd");
			IsSkipIconVisible = true;
		}

		/// <summary>
		/// Returns false and leaves the task open while skipping is still counting down. Once the
		/// task is completed, TrySetResult keeps the first result on repeated calls.
		/// </summary>
		public bool Close()
		{
			if (!_isTipsEnable)
			{
				return false;
			}
			// A close from the view also ends the refresh and close countdowns.
			_closeTimer?.Stop();
			StopRefreshTimer();
			Tcs.TrySetResult(new Services.Core.Common.ServiceResult());
			return true;
		}

		public bool IsSkipTipsVisible
		{
			get => _isSkipTipsVisible;
			set => SetProperty(ref _isSkipTipsVisible, value);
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

		public bool IsCloseTipsVisible
		{
			get => _isCloseTipsVisible;
			set => SetProperty(ref _isCloseTipsVisible, value);
		}

		public string CloseTipsContent
		{
			get => _closeTipsContent;
			set => SetProperty(ref _closeTipsContent, value);
		}

		public bool VideoMode
		{
			get => _videoMode;
			set => SetProperty(ref _videoMode, value);
		}

		public ObservableCollection<Models.AdvertisementDisplayItem> AdList
		{
			get => _adList;
			set => SetProperty(ref _adList, value);
		}

		public int SelectedIndex
		{
			get => _selectedIndex;
			set => SetProperty(ref _selectedIndex, value);
		}

		public Models.AdvertisementDisplayItem VideoAd
		{
			get => _videoAd;
			set => SetProperty(ref _videoAd, value);
		}
	}
}
