/*
 * Drives the anti-addiction tips page: OnNavigatedTo takes the tip type, callback and completion
 * source from AntiAddictionNavigationParam and sets the TimeTips text for that type; Close runs
 * the callback and completes the source with a success result.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels.Core;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 防沉迷提示 ViewModel
    /// </summary>
    internal class AntiAddictionTipsViewModel : BaseViewModel
    {
        private Action _callback;
        private TaskCompletionSource<ServiceResult> _tcs;
        private string _timeTips;

        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);

            if (param is AntiAddictionNavigationParam p)
            {
                _callback = p.Callback;
                _tcs = p.Tcs;
                TimeTips = GetTimeTips(p.TipsType);
            }
        }

        private static string GetTimeTips(AntiAddictionTipsType tipsType)
        {
            switch (tipsType)
            {
                case AntiAddictionTipsType.Curfew:
                    return "当前为未成年人禁止游戏的时段，请注意休息。";
                case AntiAddictionTipsType.HolidayMaxTime:
                    return "您今日的游戏时间已达到法定节假日3小时上限，请注意休息。";
                case AntiAddictionTipsType.HolidayWarnTime:
                    return "您今日已游戏2小时，法定节假日每日累计不得超过3小时。";
                case AntiAddictionTipsType.NoneHolidayMaxTime:
                    return "您今日的游戏时间已达到1.5小时上限，请注意休息。";
                case AntiAddictionTipsType.NoneHolidayWarnTime:
                    return "您今日已游戏1小时，每日累计不得超过1.5小时。";
                default:
                    return null;
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            _callback?.Invoke();
            _tcs?.TrySetResult(new ServiceResult());
        }

        /// <summary>
        /// 时间提示
        /// </summary>
        public string TimeTips
        {
            get => _timeTips;
            set => SetProperty(ref _timeTips, value);
        }
    }
}
