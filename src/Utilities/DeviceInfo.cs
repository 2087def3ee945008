/*
 * Gathers device, OS, package, identifier and language data once into a lazily created singleton,
 * plus a few values that are recomputed on every read. The first read of Info runs the
 * constructor, which fills the language table and then calls Initialize. Its steps set the OS
 * version, advertising id, hardware details, device id, package folder name and UI language, and
 * the last step also overrides the app's primary language. Screen size and scale are not set
 * there: InitialScreenInfo must be awaited separately and writes them onto the same singleton from
 * the UI thread. Device sign and tag are static string caches filled on the first async request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using Windows.ApplicationModel.Resources;
using Windows.ApplicationModel.Store;
using Windows.Globalization;
using Windows.Graphics.Display;
using Windows.Security.Cryptography;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System.Profile;
using Windows.System.UserProfile;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.ViewManagement;
using SeldaLor.Models;

namespace SeldaLor.Utilities
{
	/// <summary>
	/// 系统设备
	/// </summary>
	internal sealed class DeviceInfo
	{
		/// <summary>
		/// 平台
		/// </summary>
		public enum DeviceType
		{
			/// <summary>
			/// 未知
			/// </summary>
			Unknown = 0,

			/// <summary>
			/// 手机
			/// </summary>
			Mobile,

			/// <summary>
			/// 桌面
			/// </summary>
			Desktop,

			/// <summary>
			/// XBOX
			/// </summary>
			Xbox,

			/// <summary>
			/// 全息计算
			/// </summary>
			Holographic,

			/// <summary>
			/// SURFACE HUB
			/// </summary>
			Team,

			/// <summary>
			/// 任何平台
			/// </summary>
			Universal,

			/// <summary>
			/// IOT
			/// </summary>
			IoT
		}

		/// <summary>
		/// Lock object used only by the Info getter, so that concurrent first reads build a single
		/// instance.
		/// </summary>
		private static readonly object SyncObj = new object();

		#region 静态对象
		/// <summary>
		/// Singleton instance; null until the first read of Info, which is the only place it is
		/// assigned.
		/// </summary>
		private static DeviceInfo _info;
		#endregion

		#region 字段
		/// <summary>
		/// 父级的设备签名缓存值
		/// </summary>
		private static string _deviceSign;

		/// <summary>
		/// Device tag cache: null means not yet computed, and any other value is returned as is;
		/// unlike the sign, nothing resets it.
		/// </summary>
		private static string _deviceTag;
		#endregion

		#region 系统属性
		/// <summary>
		/// 操作系统名字
		/// </summary>
		public string OsName { get; private set; }

		/// <summary>
		/// 操作系统版本
		/// </summary>
		public string OsVersion { get; private set; }

		/// <summary>
		/// 推广SDK的版本
		/// </summary>
		public string SdkVersion => "2.6.6.3";

		/// <summary>
		/// 设备制造商
		/// </summary>
		public string DeviceManufacturer { get; private set; }

		/// <summary>
		/// 设备ID
		/// </summary>
		public string DeviceId { get; private set; }

		/// <summary>
		/// 设备名字
		/// </summary>
		public string DeviceName { get; private set; }

		/// <summary>
		/// 应用程序版本
		/// </summary>
		public string AppVersion { get; private set; }

		/// <summary>
		/// 应用程序URL
		/// </summary>
		public string AppUrl { get; private set; }

		/// <summary>
		/// 本地文件夹路径模板
		/// </summary>
		public string Win10Local { get; private set; }

		/// <summary>
		/// 应用平台的SDK版本,默认都是10
		/// </summary>
		public string AppPlatformVersion => "10.0";

		/// <summary>
		/// 固件版本
		/// </summary>
		public string DeviceFirmwareVersion { get; private set; }

		/// <summary>
		/// 硬件版本
		/// </summary>
		public string DeviceHardwareVersion { get; private set; }

		/// <summary>
		/// 设备总内存
		/// </summary>
		public long DeviceTotalMemory { get; private set; }

		/// <summary>
		/// 内容框宽度
		/// </summary>
		public double ViewWidth { get; private set; }

		/// <summary>
		/// 内容框高度
		/// </summary>
		public double ViewHeight { get; private set; }

		/// <summary>
		/// 比例
		/// </summary>
		public double ScaleFactor { get; private set; }
		
		/// <summary>
		/// 设备签名
		/// </summary>
		public string DeviceSign => _deviceSign;
		#endregion

		#region DeviceInfo构造函数
		internal DeviceInfo()
		{
			// Each group's first code is the tag that every other code in that group maps to, so
			// order inside a list matters, e.g. zh-sg maps to zh-cn.
			DefaultUiLanguageList = new List<UiLanguageItem>
			{
				new UiLanguageItem
				{
					LanguageName = "简体中文",
					LanguageCodes = new List<string>
					{
						"zh-cn",
						"zh-Hans",
						"zh-hans-cn",
						"zh-sg",
						"zh-hans-sg"
					}
				},
				new UiLanguageItem
				{
					LanguageName = "English",
					LanguageCodes = new List<string>
					{
						"en",
						"en-au",
						"en-ca",
						"en-gb",
						"en-ie",
						"en-in",
						"en-nz",
						"en-sg",
						"en-us",
						"en-za",
						"en-bz",
						"en-hk",
						"en-id",
						"en-jm",
						"en-kz",
						"en-mt",
						"en-my",
						"en-ph",
						"en-pk",
						"en-tt",
						"en-vn",
						"en-zw",
						"en-053",
						"en-021",
						"en-029",
						"en-011",
						"en-018",
						"en-014"
            }
				},
				new UiLanguageItem
				{
					LanguageName = "français",
					LanguageCodes = new List<string>
					{
						"fr",
						"fr-be",
						"fr-ca",
						"fr-ch",
						"fr-fr",
						"fr-lu",
						"fr-015",
                        "fr-cd",
                        "fr-ci",
                        "fr-cm",
                        "fr-ht",
                        "fr-ma",
                        "fr-mc",
                        "fr-ml",
                        "fr-re",
                        "frc-latn",
                        "frp-latn",
                        "fr-155",
                        "fr-029",
                        "fr-021",
                        "fr-011"
            }
				},
				new UiLanguageItem
				{
					LanguageName = "Deutsche",
					LanguageCodes = new List<string>
					{
						"de",
						"de-at",
						"de-ch",
						"de-de",
						"de-lu",
						"de-li"
					}
				},
				new UiLanguageItem
				{
					LanguageName = "italiano",
					LanguageCodes = new List<string>
					{
						"it",
						"it-it",
						"it-ch"
					}
				},
				new UiLanguageItem
				{
					LanguageName = "русский",
					LanguageCodes = new List<string>
					{
						"ru",
						"ru-ru"
					}
				},
				new UiLanguageItem
				{
					LanguageName = "한국어",
					LanguageCodes = new List<string>
					{
						"ko",
						"ko-kr"
					}
				}
			};
			// Must run after the list above is assigned, because InitializeUiLanguageAndRegion
			// maps the user language through DefaultUiLanguageList, which would otherwise still be
			// null.
			Initialize();
		}

		/// <summary>
		/// AppVersion, OsName and StoreIma come only from a present package identity; the remaining
		/// steps run regardless of the package.
		/// </summary>
		private void Initialize()
		{
			//获取AppVersion
			if (Package.Current != null && Package.Current.Id != null)
			{
				PackageVersion version = Package.Current.Id.Version;
				AppVersion = $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
				OsName = AnalyticsInfo.VersionInfo.DeviceFamily;
				StoreIma = "3";
			}

			// Covers both a missing package and an empty DeviceFamily string, so OsName is never
			// null or blank after this point.
			if (string.IsNullOrWhiteSpace(OsName))
			{
				OsName = "Windows.Universal";
			}

			InitializeDeviceVersion();

			// Captured once at construction, so later changes to the advertising id are not
			// reflected here.
			AdvertisingId = Windows.System.UserProfile.AdvertisingManager.AdvertisingId;
			// Environment.TickCount is milliseconds since system start held in an int, so it turns
			// negative after about 24.9 days of uptime.
			TickCount = Environment.TickCount;

			InitializeDeviceInfo();

			InitDeviceId();

			InitializeAppUrl();

			InitializeUiLanguageAndRegion();
		}

		/// <summary>
		/// DeviceFamilyVersion is a decimal ulong packing four 16-bit parts, highest first; e.g.
		/// 2814750438195200 splits into 10, 0, 10240 and 0, giving 10.0.10240.0.
		/// </summary>
		private void InitializeDeviceVersion()
		{
			if (ulong.TryParse(AnalyticsInfo.VersionInfo.DeviceFamilyVersion, out ulong v))
			{
				var major = (v & 0xffff000000000000L) >> 48;
				var minor = (v & 0x0000ffff00000000L) >> 32;
				var build = (v & 0x00000000ffff0000L) >> 16;
				var revision = v & 0x000000000000ffffL;
				OsVersion = $"{major}.{minor}.{build}.{revision}";
			}
			else // 本地返回的是字符串，这样子适配处理一下
			{
				// Reached when the string is not a plain ulong; the fallback uses the same
				// four-part format as the parsed branch.
				OsVersion = "10.0.10240.0";
			}
		}

		/// <summary>
		/// Copies manufacturer, product name, firmware and hardware versions from the EAS client
		/// info, then derives IsDebug.
		/// </summary>
		private void InitializeDeviceInfo()
		{
			var deviceInformation = new EasClientDeviceInformation();
			DeviceManufacturer = deviceInformation.SystemManufacturer;
			DeviceName = deviceInformation.SystemProductName;
			DeviceFirmwareVersion = deviceInformation.SystemFirmwareVersion;
			DeviceHardwareVersion = deviceInformation.SystemHardwareVersion;

			// IsDebug is true when a debugger is attached, or otherwise when the product name
			// contains Virtual or the SKU contains Microsoft Virtual; both matches are
			// case-sensitive.
			IsDebug = System.Diagnostics.Debugger.IsAttached;
			if (!IsDebug)
			{
                if (deviceInformation.SystemProductName.Contains("Virtual"))
                {
					IsDebug = true;
                }
                if (deviceInformation.SystemSku.Contains("Microsoft Virtual"))
                {
					IsDebug = true;
                }
            }
		}

		/// <summary>
		/// Prefers the package-specific hardware token, Base64-encoded. If that type is absent, the
		/// call throws or the id comes out empty, it falls back to the EAS client id; if both fail,
		/// DeviceId stays null.
		/// </summary>
		private void InitDeviceId()
		{
			try
			{
				// The type check avoids calling HardwareIdentification where it is not present,
				// and any exception is swallowed so the fallback below still runs.
				if (Windows.Foundation.Metadata.ApiInformation.IsTypePresent("Windows.System.Profile.HardwareIdentification"))
				{
					var token = HardwareIdentification.GetPackageSpecificToken(null);
#pragma warning disable CS1030 // #pragma 警告指令
					IBuffer hardwareId = token.Id;
#pragma warning restore CS1030 // #pragma 警告指令

                    DeviceId = CryptographicBuffer.EncodeToBase64String(hardwareId);
				}
			}
			catch
			{
			}

            if (string.IsNullOrEmpty(DeviceId))
            {
                try
                {
					var deviceInformation = new EasClientDeviceInformation();
					// The EAS Guid in its 36-character text form becomes 36 ASCII bytes, so this
					// id is 48 Base64 characters long.
					DeviceId = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(deviceInformation.Id.ToString()));
				}
                catch
				{
                }
            }
        }

		/// <summary>
		/// Splits the local folder path around Packages\ and \LocalState. For
		/// ...\Packages\Foo_123\LocalState, AppUrl is Foo_123 and Win10Local is
		/// ...\Packages\{0}\LocalState, a format template.
		/// </summary>
		private void InitializeAppUrl()
		{
			try
			{
				var localFolderPath = ApplicationData.Current.LocalFolder.Path;
				var beg = "Packages\\";
				var end = "\\LocalState";
				int index1 = localFolderPath.IndexOf(beg, StringComparison.Ordinal);
				int index2 = localFolderPath.IndexOf(end, StringComparison.Ordinal);

				// The start is just past the Packages\ marker and the length runs up to
				// \LocalState; a missing marker can give invalid bounds, and the swallowed
				// exception leaves both properties null.
				AppUrl = localFolderPath.Substring(index1 + beg.Length, index2 - index1 - beg.Length);

				// Replace substitutes every occurrence of the folder name, so the name appearing
				// elsewhere in the path would also become {0}.
				Win10Local = localFolderPath.Replace(AppUrl, "{0}");
			}
			catch
			{

			}
		}

		/// <summary>
		/// Region and UiLanguage come from the user's globalization preferences; an empty language
		/// list falls back to en.
		/// </summary>
		private void InitializeUiLanguageAndRegion()
		{
			Region = GlobalizationPreferences.HomeGeographicRegion;
			UiLanguage = MapLanguage(GlobalizationPreferences.Languages.Count > 0 ? GlobalizationPreferences.Languages[0] : "en");
			// Side effect beyond this object: sets the app's primary language override to the
			// mapped tag, and this happens on the first read of Info.
			ApplicationLanguages.PrimaryLanguageOverride = UiLanguage;
		}

		/// <summary>
		/// Compares case-insensitively against each code of each group in list order and returns
		/// that group's first code, e.g. en-GB gives en and zh-Hans gives zh-cn; unmatched input
		/// such as ja is returned unchanged.
		/// </summary>
		private string MapLanguage(string language)
		{
			foreach (var languageItem in DefaultUiLanguageList)
			{
				// Skips empty groups, whose FirstOrDefault would return null.
				if (languageItem.LanguageCodes.Any())
				{
					foreach (var code in languageItem.LanguageCodes)
					{
						if (code.ToLower() == language.ToLower())
						{
							return languageItem.LanguageCodes.FirstOrDefault();
						}
					}
				}
			}

			return language;
		}

		#endregion

		#region DeviceInfo静态方法
		/// <summary>
		/// Clears the sign cache so that the next GetDeviceSignAsync call recomputes it.
		/// </summary>
		internal static void DiscardSign()
		{
			_deviceSign = null;
		}

		/// <summary>
		/// Must be awaited after the main window exists. It marshals to that window's dispatcher
		/// because view-specific display APIs need the UI thread, and it finishes once the callback
		/// has run.
		/// </summary>
		internal static async Task InitialScreenInfo()
		{
			await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
			{
				DisplayInformation displayInfo = DisplayInformation.GetForCurrentView();
				// RawPixelsPerViewPixel, e.g. 1.5 when the display is scaled to 150%.
				Info.ScaleFactor = displayInfo.RawPixelsPerViewPixel;

				if (Info.DeviceFamily == DeviceType.Mobile)
				{
					var appView = CoreApplication.MainView.CoreWindow;
					// Portrait and None store the bounds width as ViewHeight and the height as
					// ViewWidth, the reverse of landscape; an orientation outside these cases
					// keeps the previous values.
					switch (displayInfo.CurrentOrientation)
					{
						case DisplayOrientations.Landscape:
						case DisplayOrientations.LandscapeFlipped:
							Info.ViewHeight = appView.Bounds.Height;
							Info.ViewWidth = appView.Bounds.Width;
							break;
						case DisplayOrientations.Portrait:
						case DisplayOrientations.PortraitFlipped:
						case DisplayOrientations.None:
							Info.ViewHeight = appView.Bounds.Width;
							Info.ViewWidth = appView.Bounds.Height;
							break;
					}
				}
				else
				{
					var appView = ApplicationView.GetForCurrentView();
					Info.ViewHeight = appView.VisibleBounds.Y + appView.VisibleBounds.Height;
					Info.ViewWidth = appView.VisibleBounds.X + appView.VisibleBounds.Width;
				}
			});
		}

		/// <summary>
		/// 获取设备签名
		/// </summary>
		/// <returns></returns>
		internal static Task<string> GetDeviceSignAsync()
		{
			// Runs on the thread pool; the null check is not under a lock, so two simultaneous
			// first calls may both run the initializer.
			return Task.Run(() =>
			{
				if (_deviceSign == null)
				{
					InitializeDeviceSign();
				}
				return _deviceSign;
			});

		}

		/// <summary>
		/// Sets the cache to an empty string, which is non-null, so later calls return it without
		/// rerunning; only DiscardSign resets it.
		/// </summary>
		private static void InitializeDeviceSign()
		{
			_deviceSign = "";
		}

		/// <summary>
		/// 获取设备标记
		/// </summary>
		/// <returns></returns>
		internal static Task<string> GetDeviceTagAsync()
		{
			// Same lazy cache pattern as the sign, but with no discard method the tag is never
			// reset once set.
			return Task.Run(() =>
			{
				if (_deviceTag == null)
				{
					InitializeDeviceTag();
				}
				return _deviceTag;
			});
		}

		private static void InitializeDeviceTag()
		{
			_deviceTag = "";
		}
		#endregion

		#region DeviceInfo属性
		/// <summary>
		/// 应用程序ID
		/// </summary>
		internal string AppId
		{
			get
			{
				// Splits CurrentApp.LinkUri on slashes and returns the first segment starting with
				// 9; with no such segment it returns an empty string. It is read on each access,
				// not cached.
				var segments = CurrentApp.LinkUri.ToString().Split('/');
				foreach (var s in segments)
				{
					if (s.StartsWith("9"))
					{
						return s;
					}
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// 应用程序包名
		/// </summary>
		internal string PackageName
		{
			get
			{
				if (Package.Current != null && Package.Current.Id != null)
				{
					return Package.Current.Id.Name;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// 设备码
		/// </summary>
		internal string Ashwid
		{
			// Reads the package-specific hardware token on each access; any failure returns an
			// empty string.
			get
			{
				try
				{
					var token = HardwareIdentification.GetPackageSpecificToken(null);
#pragma warning disable CS1030 // #pragma 警告指令
					var hardwareId = token.Id;
#pragma warning restore CS1030 // #pragma 警告指令

                    using (var dataReader = DataReader.FromBuffer(hardwareId))
					{
						var bytes = new byte[hardwareId.Length];
						dataReader.ReadBytes(bytes);
						var sb = new System.Text.StringBuilder();
						// Each byte is written as three zero-padded decimal digits, e.g. 7 as 007,
						// 42 as 042 and 255 as 255, so the result is three times the token length.
						foreach (var item in bytes)
						{
							var str = item.ToString();
							if (1 == str.Length)
							{
								sb.Append("00" + str);
							}
							else if (2 == str.Length)
							{
								sb.Append("0" + str);
							}
							else
							{
								sb.Append(str);
							}
						}

						return sb.ToString();
					}
				}
				catch (Exception)
				{
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// 应用程序版本
		/// </summary>
		internal string Packageversion
		{
			// Same format as AppVersion, but read from the package on every access, and empty
			// rather than null when there is no package.
			get
			{
				if (Package.Current != null && Package.Current.Id != null)
				{
					PackageVersion version = Package.Current.Id.Version;
					return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// SDK标记
		/// </summary>
		internal string Sdkflag => "1";

		/// <summary>
		/// 当前程序的默认语言
		/// </summary>
		internal List<UiLanguageItem> DefaultUiLanguageList;
		#endregion

		#region DeviceInfo公开属性
		/// <summary>
		/// Gets 获取当前设备信息
		/// </summary>
		/// <returns></returns>
		public static DeviceInfo Info
		{
			// Double-checked locking: the outer check skips the lock once the instance is built,
			// and the inner check stops a thread that waited on the lock from building a second
			// instance.
			get
			{
				if (null == _info)
				{
					lock (SyncObj)
					{
						if (null == _info)
						{
							// Construction runs every Initialize step, including the language
							// override, so the first Info read has side effects.
							_info = new DeviceInfo();
						}
					}
				}
				return _info;
			}
		}

		/// <summary>
		/// 广告ID
		/// </summary>
		public string AdvertisingId { get; private set; }

		/// <summary>
		/// UI语言
		/// </summary>
		public string UiLanguage { get; internal set; }

		/// <summary>
		/// 区域
		/// </summary>
		public string Region { get; private set; }

		/// <summary>
		/// 商店渠道
		/// </summary>
		public string StoreIma { get; private set; }

		/// <summary>
		/// 是是否在调试设备上
		/// </summary>
		public bool IsDebug { get; private set; }

		/// <summary>
		/// 初始化时的系统计时
		/// </summary>
		public int TickCount { get; set; }

		/// <summary>
		/// 设备类型
		/// </summary>
		public DeviceType DeviceFamily
		{
			// Recomputed on every read from the device family string. Substrings are tested in a
			// fixed order and the first match wins, e.g. Windows.Desktop gives Desktop, while an
			// empty or unrecognized string gives Unknown.
			get
			{
				string family = AnalyticsInfo.VersionInfo.DeviceFamily;
				if (!string.IsNullOrEmpty(family))
				{
					if (family.Contains("Mobile"))
					{
						return DeviceType.Mobile;
					}

					if (family.Contains("Desktop"))
					{
						return DeviceType.Desktop;
					}

					if (family.Contains("Xbox"))
					{
						return DeviceType.Xbox;
					}

					if (family.Contains("Holographic"))
					{
						return DeviceType.Holographic;
					}

					if (family.Contains("Team"))
					{
						return DeviceType.Team;
					}

					if (family.Contains("Universal"))
					{
						return DeviceType.Universal;
					}

					if (family.Contains("IoT"))
					{
						return DeviceType.IoT;
					}
				}

				return DeviceType.Unknown;
			}
		}
		#endregion
	}
}
