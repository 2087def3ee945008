/*
 * Base for ad view models. Init records the ad unit id, the completion source that carries the
 * ad's outcome, and a cache path built from the ad type and unit. It then passes the options to
 * the virtual PrepareOptions hook so subclasses can read further settings. The close-button flag
 * and the two alignment values are bindable properties for the ad's view.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels.Core;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 广告相关 <see cref="BaseViewModel"/> 基类
    /// </summary>
    internal abstract class BaseAdViewModel : BaseViewModel
    {
        /// <summary>
        /// 是否现实 CloseButton
        /// </summary>
        private bool _displayCloseButton;

        /// <summary>
        /// 控制的对齐方式（水平）
        /// </summary>
        private HorizontalAlignment _controlHorizontalAlignment;

        /// <summary>
        /// 控制的对齐方式（垂直）
        /// </summary>
        private VerticalAlignment _controlVerticalAlignment;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="adUnit">广告 Id，本地文件缓存地址，根据广告类型决定是否需要</param>
        /// <param name="adType">广告类型</param>
        /// <param name="tcs">广告 Task</param>
        /// <param name="options">广告参数</param>
        public virtual void Init(string adUnit, AdSlotType adType, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options)
        {
            // These are assigned before PrepareOptions runs, so an override can already read
            // AdUnitId, Tcs and CachePath.
            AdUnitId = adUnit;
            Tcs = tcs;
            // Gives a relative path of the type name followed by the unit: an ad type whose name
            // is T and adUnit "123" give "T\123". Path.Combine throws ArgumentNullException when
            // adUnit is null.
            CachePath = System.IO.Path.Combine(adType.ToString(), adUnit);

            PrepareOptions(options);
        }

        /// <summary>
        /// 初始化广告参数设置
        /// </summary>
        /// <param name="options">广告请求参数</param>
        protected virtual void PrepareOptions(IAdSettingOptions options)
        {
            // options must not be null, because DisplayCloseButton is read from it directly; a
            // null throws NullReferenceException here.
            DisplayCloseButton = options.DisplayCloseButton;
        }

        public TaskCompletionSource<ServiceResult> Tcs { get; protected set; }

        /// <summary>
        /// 广告 Id
        /// </summary>
        public string AdUnitId { get; protected set; }

        /// <summary>
        /// 缓存文件地址
        /// </summary>
        public string CachePath { get; protected set; }

        /// <summary>
        /// 展示 CloseButton
        /// </summary>
        public bool DisplayCloseButton
        {
            get => _displayCloseButton;
            set
            {
                // An unchanged value returns before SetProperty, so assigning the same value again
                // does nothing.
                if (_displayCloseButton == value)
                    return;

                SetProperty(ref _displayCloseButton, value);
            }
        }

        /// <summary>
        /// 控制的对齐方式（水平）
        /// </summary>
        public HorizontalAlignment ControlHorizontalAlignment
        {
            get => _controlHorizontalAlignment;
            set
            {
                if (_controlHorizontalAlignment == value)
                    return;

                SetProperty(ref _controlHorizontalAlignment, value);
            }
        }

        /// <summary>
        /// 控制的对齐方式（垂直）
        /// </summary>
        public VerticalAlignment ControlVerticalAlignment
        {
            get => _controlVerticalAlignment;
            set
            {
                if (_controlVerticalAlignment == value)
                    return;

                SetProperty(ref _controlVerticalAlignment, value);
            }
        }
    }
}
