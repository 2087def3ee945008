/*
 * Sets up a web-hosted content ad. Init stores the web view, task source and callback, then ends
 * early with an error result if app setup did not succeed or any ad parameter is empty. Otherwise
 * it copies size and alignment from the options into bound properties and builds the page Url from
 * them.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

using SeldaLor.Services.Core.Transport;

namespace SeldaLor.ViewModels
{
	internal class GoogleContentAdViewModel : BaseGoogleAdViewModel
	{
		/// <summary>
		/// NaN until Init copies the option values.
		/// </summary>
		private double _adWidth = Double.NaN;
		private double _adHeight = Double.NaN;

		private HorizontalAlignment _controlHorizontalAlignment;
		private VerticalAlignment _controlVerticalAlignment;

		public void Init(WebView webView, string adSenseUri, string adClient, string adSlot, TaskCompletionSource<Services.Core.Common.ServiceResult> tcs, Models.GoogleContentAdSettings options, Action behavior)
		{
			// These are assigned before the checks, so they are set even when Init returns early
			// with an error result.
			WebView = webView;
			Tcs = tcs;
			Behavior = behavior;

			if (!AppManager.SetupCompletedSuccessfully)
			{
				Close(ErrorHandler.MakeErrorResult(ErrorMessage.E_SETUP_UTC_NOT_SYNCHRONIZED));
				return;
			}

			if (string.IsNullOrEmpty(adSenseUri) || string.IsNullOrEmpty(adClient) || string.IsNullOrEmpty(adSlot))
			{
				Close(ErrorHandler.MakeErrorResult(ErrorMessage.E_ADUNIT));
				return;
			}

			AdWidth = options.Width;
			AdHeight = options.Height;
			ControlHorizontalAlignment = options.HorizontalAlignment;
			ControlVerticalAlignment = options.VerticalAlignment;

			// Example: width 300 and height 250 give
			// "…/MgGoogleAd.html?width=300&height=250&data_ad_slot=…&data_ad_client=…"; the values
			// are inserted without escaping.
			Url = $"{adSenseUri}/MgGoogleAd.html?width={options.Width}&height={options.Height}&data_ad_slot={adSlot}&data_ad_client={adClient}";
		}

		public HorizontalAlignment ControlHorizontalAlignment
		{
			get => _controlHorizontalAlignment;
			set => SetProperty(ref _controlHorizontalAlignment, value);
		}

		public VerticalAlignment ControlVerticalAlignment
		{
			get => _controlVerticalAlignment;
			set => SetProperty(ref _controlVerticalAlignment, value);
		}

		public double AdWidth
		{
			get => _adWidth;
			set => SetProperty(ref _adWidth, value);
		}

		public double AdHeight
		{
			get => _adHeight;
			set => SetProperty(ref _adHeight, value);
		}
	}
}
