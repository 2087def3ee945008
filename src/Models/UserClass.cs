/*
 * Data classes for the game services layer, serialized through DataContract or XmlSerializer, some
 * of them partial beside their .build.cs declarations. Their logic derives values from raw fields.
 * Result strings equal to "success" become booleans, and a share channel's icon link is built from
 * its provider id. String setters keep a matching bool in step. UsageInfo names its serialized
 * keys explicitly, and the list item classes pair a display name with a value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Windows.System.Threading;

namespace SeldaLor.Models
{
	#region 应用内通用数据集合类
	/// <summary>
	/// MEMU：命令对象类
	/// </summary>
	[DataContract]
	internal sealed class CommandObject
	{
		[DataMember]
		public string CommandType { get; set; }
		[DataMember]
		public string Payload { get; set; }
	}

	/// <summary>
	/// MEMU：通用结果类
	/// </summary>
	[DataContract]
	internal sealed class CommonResult
	{
		[DataMember(Name = "code")]
		public string Code { get; set; }
		[DataMember(Name = "message")]
		public string Message { get; set; }
		[DataMember(Name = "data")]
		public string Data { get; set; }
	}

	/// <summary>
	/// MEMU：国家代码类
	/// </summary>
	public sealed partial class CountryCode
	{
		public string Code { get; set; }
		public string Country { get; set; }
		public string TelAreaCode { get; set; }
	}

	/// <summary>
	/// MEMU：错误信息类
	/// </summary>
	[XmlRoot("Error")]
	public sealed class ErrorInfo
	{
		public string Code { get; set; }
	}

	/// <summary>
	/// MEMU：支付渠道类
	/// </summary>
	public sealed partial class PayChannel
	{
		public string Code { get; set; }
		public string Country { get; set; }
		public string Type { get; set; }
		public string Icon { get; set; }
	}

	/// <summary>
	/// MEMU：商品支付渠道类
	/// </summary>
	[XmlRoot("ROOT")]
	public sealed class GoodsPayChannel
	{
		public GoodsInfo GoodsInfo { get; set; }
		public PayChannel[] Channels { get; set; }
	}

	/// <summary>
	/// MEMU：谷歌游戏广告命令类
	/// </summary>
	[DataContract]
	internal sealed class GoogleGameAdCommand
	{
		[DataMember]
		public string AdCode { get; set; }
		[DataMember]
		public double Width { get; set; }
		[DataMember]
		public double Height { get; set; }
	}

	/// <summary>
	/// MEMU：谷歌内容广告命令类
	/// </summary>
	[DataContract]
	internal sealed class GoogleContentAdCommand
	{
		[DataMember]
		public AdLayout Type { get; set; }
		[DataMember]
		public string AdSenseUrl { get; set; }
		[DataMember]
		public string AdClient { get; set; }
		[DataMember]
		public string AdSlot { get; set; }
	}

	/// <summary>
	/// MEMU：谷歌广告设置
	/// </summary>
	internal sealed class GoogleAdSettings : IGoogleAdSettingOptions
	{
		/// <summary>
		/// MEMU：宽度
		/// </summary>
		public double Width { get; set; } = double.NaN;

		/// <summary>
		/// MEMU：高度
		/// </summary>
		public double Height { get; set; } = double.NaN;
	}

	/// <summary>
	/// MEMU：谷歌内容广告设置
	/// </summary>
	internal sealed class GoogleContentAdSettings : IGoogleAdSettingOptions
	{
		public Windows.UI.Xaml.HorizontalAlignment HorizontalAlignment { get; set; }

		public Windows.UI.Xaml.VerticalAlignment VerticalAlignment { get; set; }

		/// <summary>
		/// MEMU：宽度
		/// </summary>
		public double Width { get; set; } = double.NaN;

		/// <summary>
		/// MEMU：高度
		/// </summary>
		public double Height { get; set; } = double.NaN;
	}

	/// <summary>
	/// MEMU：初始化语言信息类
	/// </summary>
	[DataContract]
	internal sealed class InitLanguageInfo
	{
		[DataMember(Name = "code")]
		public string Code { get; set; }
		[DataMember(Name = "data")]
		public List<ThirdLoginProvider> Data { get; set; }
	}

	/// <summary>
	/// MEMU：第三方登录提供商类
	/// </summary>
	[DataContract]
	internal sealed class ThirdLoginProvider
	{
		[DataMember(Name = "id")]
		public string Id { get; set; }
		[DataMember(Name = "icon")]
		public string Icon { get; set; }
		[DataMember(Name = "used")]
		public bool Used { get; set; }
		[DataMember(Name = "width")]
		public int Width { get; set; }
		[DataMember(Name = "height")]
		public int Height { get; set; }
	}

	/// <summary>
	/// MEMU：支付命令类
	/// </summary>
	public sealed partial class PayCommand
	{
		[DataMember]
		public string GoodsKey { get; set; }
		[DataMember]
		public string Comment { get; set; }
		[DataMember]
		public string CallbackId { get; set; }
		[DataMember]
		public bool IsOnlyMsPay { get; set; }
		[DataMember]
		public int PlayerLevel { get; set; }
	}

	/// <summary>
	/// MEMU：微软支付信息类
	/// </summary>
	[XmlRoot("microsoft")]
	public sealed partial class MsPayInfo
	{
		public string Result { get; set; }
		public string OrderKey { get; set; }
		public string TransactionId { get; set; }
		public double Amount { get; set; }
		public string Desc { get; set; }
		public string CurrencyCode { get; set; }
		public string NotifyUrl { get; set; }
		public string SecretKey { get; set; }
		public string ProductId { get; set; }
		public string GoodsKeyJson { get; set; }

		/// <summary>
		/// MEMU：是否支付成功
		/// </summary>
		public bool IsSuccess => Result == "success";
	}

	/// <summary>
	/// MEMU：分享渠道类
	/// </summary>
	public sealed partial class ShareChannel
	{
		public string ProviderId { get; set; }
		public string Desc { get; set; }

		/// <summary>
		/// MEMU：图标地址
		/// </summary>
		public string Icon => "https://api.gameshare.example/images/share/" + ProviderId + ".png";
	}

	/// <summary>
	/// MEMU：分享结果类
	/// </summary>
	[DataContract]
	internal sealed class ShareResult
	{
		[DataMember(Name = "status")]
		public string Status { get; set; }
	}

	/// <summary>
	/// MEMU：分享命令类
	/// </summary>
	public sealed partial class SharingCommand
	{
		[DataMember]
		public string Title { get; set; }
		[DataMember]
		public string Content { get; set; }
		[DataMember]
		public string ImageUrl { get; set; }
		[DataMember]
		public string LinkUrl { get; set; }
	}

	/// <summary>
	/// MEMU：简单结果类
	/// </summary>
	[XmlRoot("root")]
	public sealed class SimpleResult
	{
		public string Result { get; set; }
		public string ErrMsg { get; set; }
	}

	/// <summary>
	/// MEMU：格式化结果类
	/// </summary>
	[XmlRoot("root")]
	public sealed class FormattedResult
	{
		public string Result { get; set; }
		public string ErrCode { get; set; }
		public string ErrMsg { get; set; }
	}

	/// <summary>
	/// MEMU：使用资产结果类
	/// </summary>
	[XmlRoot("UseAsset")]
	public sealed class UseAssetResult
	{
		public string Result { get; set; }
	}

	/// <summary>
	/// MEMU：代码结果类
	/// </summary>
	[XmlRoot("Code")]
	public sealed class CodeResult
	{
		public string Result { get; set; }
	}

	/// <summary>
	/// MEMU：认证结果类
	/// </summary>
	[XmlRoot("root")]
	public sealed class CertificationResult
	{
		public string Result { get; set; }
		public string ErrMsg { get; set; }
		public string Age { get; set; }
	}

	/// <summary>
	/// MEMU：系统时间信息类
	/// </summary>
	[DataContract]
	internal sealed class SystemTimeInfo
	{
		[DataMember(Name = "code")]
		public string Code { get; set; }
		[DataMember(Name = "data")]
		public SystemTime Data { get; set; }
	}

	/// <summary>
	/// MEMU：第三方登录信息类
	/// </summary>
	public sealed partial class ThirdLoginInfo
	{
		public string Id { get; set; }
		public string Icon { get; set; }
		public string Path { get; set; }
		public bool IsMobileProvider { get; set; }
		[XmlIgnore]
		public bool IsUsed { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		/// <summary>
		/// MEMU：是否绑定
		/// </summary>
		[XmlIgnore]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _usedStr;
		/// <summary>
		/// MEMU：是否绑定
		/// </summary>
		public string UsedStr
		{
			// The getter returns the raw string unchanged; only the bool derived from it is
			// interpreted.
			get => _usedStr;
			set
			{
				// The string is stored before the flag is set; writing _usedStr directly would
				// leave the flag stale.
				_usedStr = value;
				// Any value other than "false" in any letter case counts as used. For example,
				// "FALSE" gives false, while "true", "0" and "" give true. Null also gives true,
				// because string.Compare orders null before every string and so never returns 0.
				IsUsed = string.Compare(value, bool.FalseString, StringComparison.OrdinalIgnoreCase) != 0;
			}
		}
	}
	#endregion


	/// <summary>
	/// MEMU：第三方登录结果集合类
	/// </summary>
	[DataContract]
	internal sealed partial class ThirdLoginResult
	{
		[DataMember(Name = "result")]
		public string Result { get; set; }
		[DataMember(Name = "id")]
		public string Id { get; set; }
		[DataMember(Name = "account")]
		public string Account { get; set; }
		[DataMember(Name = "account_full")]
		public string AccountFull { get; set; }
		[DataMember(Name = "token")]
		public string Token { get; set; }
		[DataMember(Name = "bind_phone")]
		public string BindPhoneStr { get; set; }
		[DataMember(Name = "bind_email")]
		public string BindEmailStr { get; set; }
		[DataMember(Name = "password_protected")]
		public string PasswordProtectedStr { get; set; }

		/// <summary>
		/// MEMU：操作结果：success- 成功 failed -失败
		/// </summary>
		public bool ReturnValue => Result == "success";

		/// <summary>
		/// MEMU：是否绑定手机
		/// </summary>
		public bool IsBindPhone => string.Equals(BindPhoneStr, bool.TrueString, StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// MEMU：是否绑定邮箱
		/// </summary>
		public bool IsBindEmail => string.Equals(BindEmailStr, bool.TrueString, StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// MEMU：是否设置密码保护
		/// </summary>
		public bool IsPasswordProtected => string.Equals(PasswordProtectedStr, bool.TrueString, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// MEMU：时间格式类
	/// </summary>
	[DataContract]
	internal sealed class SystemTime
	{
		[DataMember(Name = "ts")]
		public long Ts { get; set; }
		[DataMember(Name = "is_holiday")]
		public bool IsHoliday { get; set; }
	}

	#region 用户中心界面数据类及扩展方法
	/// <summary>
	/// 返回的用户数据
	/// </summary>
	public sealed partial class UserInfo
	{
		public string Id { get; set; }
		public string Account { get; set; }
		public string AccountFull { get; set; }
		public string Token { get; set; }
		public int Age { get; set; }
		[XmlIgnore]
		public bool IsBindPhone { get; set; }
		[XmlIgnore]
		public bool IsBindEmail { get; set; }
		[XmlIgnore]
		public bool IsPasswordProtected { get; set; }
		[XmlIgnore]
		public UserType Type { get; set; }

		/// <summary>
		/// MEMU：是否手机绑定，false- 未绑定 true-已绑定
		/// </summary>
		[XmlIgnore]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _bindPhoneStr;
		/// <summary>
		/// MEMU：是否手机绑定，false- 未绑定 true-已绑定
		/// </summary>
		public string BindPhoneStr
		{
			get => _bindPhoneStr;
			set
			{
				_bindPhoneStr = value;
				// The same rule applies here: IsBindPhone is false only for a case-insensitive
				// "false", and null or any other text counts as bound.
				IsBindPhone = string.Compare(value, bool.FalseString, StringComparison.OrdinalIgnoreCase) != 0;
			}
		}

		/// <summary>
		/// MEMU：是否邮箱绑定，false- 未绑定 true-已绑定
		/// </summary>
		[XmlIgnore]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _bindEmailStr;
		/// <summary>
		/// MEMU：是否邮箱绑定，false- 未绑定 true-已绑定
		/// </summary>
		public string BindEmailStr
		{
			get => _bindEmailStr;
			set
			{

				_bindEmailStr = value;
				// IsBindEmail follows the same rule: only "false" in any case clears it.
				IsBindEmail = string.Compare(value, bool.FalseString, StringComparison.OrdinalIgnoreCase) != 0;
			}
		}

		/// <summary>
		/// MEMU：密保问题是否已经设置，true-已经设置,false-未设置过
		/// </summary>
		[XmlIgnore]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _passwordProtectedStr;
		/// <summary>
		/// MEMU：密保问题是否已经设置，true-已经设置,false-未设置过
		/// </summary>
		public string PasswordProtectedStr
		{
			get => _passwordProtectedStr;
			set
			{

				_passwordProtectedStr = value;
				// IsPasswordProtected is cleared only by "false" in any case, and null counts as
				// set.
				IsPasswordProtected = string.Compare(value, bool.FalseString, StringComparison.OrdinalIgnoreCase) != 0;
			}
		}
	}
	#endregion

	/// <summary>
	/// Whether the signed-in user is the first one on this device or replaces an earlier one.
	/// </summary>
	public enum UserType
	{
		None,
		New,
		Change,
	}

	#region 新建用户中心界面数据类及扩展方法
	/// <summary>
	/// 返回的用户数据
	/// </summary>
	[XmlRoot("User")]
	public sealed class NewAccountInfo
	{
		public string Account { get; set; }
		public string Password { get; set; }
	}
	#endregion

	/// <summary>
	/// 使用信息
	/// </summary>
	[DataContract]
	internal sealed class UsageInfo
	{
		/// <summary>
		/// The explicit names map the serialized keys user_id, date and total_time onto these
		/// properties.
		/// </summary>
		[DataMember(Name = "user_id")]
		public string UserId { get; set; }

		[DataMember(Name = "date")]
		public int Date { get; set; }

		[DataMember(Name = "total_time")]
		public int TotalTime { get; set; }

		/// <summary>
		/// The timer is left out of serialization, so a deserialized UsageInfo always has a null
		/// Timer.
		/// </summary>
		[IgnoreDataMember]
		public ThreadPoolTimer Timer { get; set; }
	}

	/// <summary>
	/// 使用信息列表
	/// </summary>
	internal sealed class UsageList
	{
		/// <summary>
		/// Holds a list of UsageInfo entries.
		/// </summary>
		public IList<UsageInfo> Usages { get; set; }
    }

    #region 注册/登录卡片类型项类

    /// <summary>
    /// Pairs a display name with its IdDocumentType value for a card-type list.
    /// </summary>
    internal sealed class UiCardTypeItem
    {
        public string CardTypeName { get; set; }
        public IdDocumentType CardType { get; set; }

    }
    #endregion

    #region 语言资源项类

    /// <summary>
    /// Pairs a display name with its language codes.
    /// </summary>
    internal sealed class UiLanguageItem
    {
        public string LanguageName { get; set; }
        public IList<string> LanguageCodes { get; set; }
    }
    #endregion
}
