/*
 * Data classes for the game services layer, serialized through DataContract or XmlSerializer, with
 * most members declared in other partial parts. The shown logic derives values from raw fields.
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
	}

	/// <summary>
	/// MEMU：通用结果类
	/// </summary>
	[DataContract]
	internal sealed class CommonResult
	{
	}

	/// <summary>
	/// MEMU：国家代码类
	/// </summary>
	public sealed partial class CountryCode
	{
	}

	/// <summary>
	/// MEMU：错误信息类
	/// </summary>
	[XmlRoot("Error")]
	internal sealed class ErrorInfo
	{
	}

	/// <summary>
	/// MEMU：支付渠道类
	/// </summary>
	public sealed partial class PayChannel
	{
	}

	/// <summary>
	/// MEMU：商品支付渠道类
	/// </summary>
	[XmlRoot("ROOT")]
	internal sealed class GoodsPayChannel
	{
	}

	/// <summary>
	/// MEMU：谷歌游戏广告命令类
	/// </summary>
	[DataContract]
	internal sealed class GoogleGameAdCommand
	{
	}

	/// <summary>
	/// MEMU：谷歌内容广告命令类
	/// </summary>
	[DataContract]
	internal sealed class GoogleContentAdCommand
	{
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
	}

	/// <summary>
	/// MEMU：第三方登录提供商类
	/// </summary>
	[DataContract]
	internal sealed class ThirdLoginProvider
	{
	}

	/// <summary>
	/// MEMU：支付命令类
	/// </summary>
	public sealed partial class PayCommand
	{
	}

	/// <summary>
	/// MEMU：微软支付信息类
	/// </summary>
	[XmlRoot("microsoft")]
	internal sealed partial class MsPayInfo
	{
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
	}

	/// <summary>
	/// MEMU：分享命令类
	/// </summary>
	public sealed partial class SharingCommand
	{
	}

	/// <summary>
	/// MEMU：简单结果类
	/// </summary>
	[XmlRoot("root")]
	internal sealed class SimpleResult
	{
	}

	/// <summary>
	/// MEMU：格式化结果类
	/// </summary>
	[XmlRoot("root")]
	internal sealed class FormattedResult
	{
	}

	/// <summary>
	/// MEMU：使用资产结果类
	/// </summary>
	[XmlRoot("UseAsset")]
	internal sealed class UseAssetResult
	{
	}

	/// <summary>
	/// MEMU：代码结果类
	/// </summary>
	[XmlRoot("Code")]
	internal sealed class CodeResult
	{
	}

	/// <summary>
	/// MEMU：认证结果类
	/// </summary>
	[XmlRoot("root")]
	internal sealed class CertificationResult
	{
	}

	/// <summary>
	/// MEMU：系统时间信息类
	/// </summary>
	[DataContract]
	internal sealed class SystemTimeInfo
	{
	}

	/// <summary>
	/// MEMU：第三方登录信息类
	/// </summary>
	public sealed partial class ThirdLoginInfo
	{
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
				// The string is stored before the flag is set, and this setter is the only path
				// shown that updates IsUsed, so writing _usedStr directly would leave the flag
				// stale.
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
		/// <summary>
		/// MEMU：操作结果：success- 成功 failed -失败
		/// </summary>
		public bool ReturnValue => Result == "success";

		/// <summary>
		/// MEMU：是否绑定手机
		/// </summary>
		public bool IsBindPhone => BindPhoneStr == bool.TrueString;

		/// <summary>
		/// MEMU：是否绑定邮箱
		/// </summary>
		public bool IsBindEmail => BindEmailStr == bool.TrueString;

		/// <summary>
		/// MEMU：是否设置密码保护
		/// </summary>
		public bool IsPasswordProtected => PasswordProtectedStr == bool.TrueString;
	}

	/// <summary>
	/// MEMU：时间格式类
	/// </summary>
	[DataContract]
	internal sealed class SystemTime
	{
	}

	#region 用户中心界面数据类及扩展方法
	/// <summary>
	/// 返回的用户数据
	/// </summary>
	public sealed partial class UserInfo
	{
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

	#region 新建用户中心界面数据类及扩展方法
	/// <summary>
	/// 返回的用户数据
	/// </summary>
	[XmlRoot("User")]
	internal sealed class NewAccountInfo
	{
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
