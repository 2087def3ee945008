using System;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.Models
{
	/// <summary>
	/// MEMU：navigation参数基类
	/// </summary>
	internal class NavigationParam
	{
		/// <summary>
		/// MEMU：回调方法
		/// </summary>
		public Action Callback { get; set; }

		/// <summary>
		/// MEMU：任务完成通知
		/// </summary>
		public TaskCompletionSource<ServiceResult> Tcs { get; set; }

		/// <summary>
		/// MEMU：当前浏览Frame
		/// </summary>
		public Frame CurrentFrame { get; set; }
	}

	/// <summary>
	/// MEMU：登录navigation参数
	/// </summary>
	internal class SignInNavigationParam : NavigationParam
	{
		/// <summary>
		/// MEMU：显示页面
		/// </summary>
		public int DisplayIndex { get; set; } = -1;
	}

	/// <summary>
	/// MEMU：第三方登录navigation参数
	/// </summary>
	internal class ThirdLoginNavigationParam : NavigationParam
	{
		/// <summary>
		/// MEMU：地址
		/// </summary>
		public string Url { get; set; }

		/// <summary>
		/// MEMU：窗口宽度
		/// </summary>
		public int Width { get; set; }

		/// <summary>
		/// MEMU：窗口高度
		/// </summary>
		public int Height { get; set; }
	}

	/// <summary>
	/// MEMU：支付navigation参数
	/// </summary>
	internal class PaymentNavigationParam : NavigationParam
	{
		/// <summary>
		/// MEMU：链接
		/// </summary>
		public string Url { get; set; }
	}

	/// <summary>
	/// MEMU：支付渠道navigation参数
	/// </summary>
	internal class PaymentChannelNavigationParam : NavigationParam
	{
		/// <summary>
		/// MEMU：支付channel
		/// </summary>
		public PayCommand PayObject { get; set; }
	}

	/// <summary>
	/// MEMU：分享navigation参数
	/// </summary>
	internal class SharingNavigationParam : NavigationParam
	{
		/// <summary>
		/// MEMU：链接
		/// </summary>
		public string Url { get; set; }
	}

	/// <summary>
	/// MEMU：分享渠道navigation参数
	/// </summary>
	internal class SharingChannelNavigationParam : NavigationParam
	{
		/// <summary>
		/// MEMU：分享内容
		/// </summary>
		public SharingCommand ShareObject { get; set; }
	}

	/// <summary>
	/// MEMU：防沉迷navigation参数
	/// </summary>
	internal class AntiAddictionNavigationParam : NavigationParam
	{
		/// <summary>
		/// MEMU：提示类型
		/// </summary>
		public AntiAddictionTipsType TipsType { get; set; }
	}

}
