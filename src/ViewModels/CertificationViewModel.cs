/*
 * Drives the real-name identity check page: it collects a name and document number, sends them to
 * CertificationManager2, and then either reports success or shows an error hint. OnNavigatedTo
 * must supply a NavigationParam first, because its callback and completion source are how a result
 * leaves the page. Success and Close both go through FireCallback, which invokes the callback and
 * then completes the source. The hint's visibility also moves the hosting page between its
 * VisibleState and HiddenState visual states.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using SeldaLor.ViewModels.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 实名认证 ViewModel
    /// </summary>
    internal class CertificationViewModel : BaseViewModel
    {
        /// <summary>
        /// Set from NavigationParam in OnNavigatedTo. _tcs must be non-null before a successful
        /// Certificate or a Close, or FireCallback throws NullReferenceException.
        /// </summary>
        private Action _callback;
        private Frame _navigateFrame;
        private TaskCompletionSource<ServiceResult> _tcs;
        /// <summary>
        /// 姓名
        /// </summary>
        private string _realName;

        /// <summary>
        /// 证件号
        /// </summary>
        private string _cardId;

        /// <summary>
        /// 证件类型
        /// </summary>
        private UiCardTypeItem _selectedCardTypeItem;

        /// <summary>
        /// 认证中
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// 展示引导
        /// </summary>
        private bool _isTipsEnable;

        /// <summary>
        /// 引导信息
        /// </summary>
        private string _errorTipsContent;

        /// <summary>
        /// The page whose visual states IsTipsEnable switches; the constructor sets it once.
        /// </summary>
        private Page _host;

        public CertificationViewModel(Page page)
        {
            SetupHost(page);
        }

        /// <summary>
        /// 页面跳转后操作
        /// </summary>
        /// <param name="e"></param>
        /// <param name="param"></param>
        /// <param name="sourcePageType"></param>
        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);

            // Any other param leaves the previously stored frame, callback and source unchanged.
            if (param is NavigationParam p)
            {
                _navigateFrame = p.CurrentFrame;
                _callback = p.Callback;
                _tcs = p.Tcs;
            }
            Initialize();
        }

        private void Initialize()
        {
            TipsContent = "根据《国家新闻出版署关于防止未成年人沉迷网络游戏的通知》规定，" +
                          "您必须完成实名登记，才能进入游戏。" +
                          "我们不会泄露您的认证信息，或将其用于其他用户。" +
                          "如果您的身份证是未成年人，您的部分功能将被限制。";

            // Five document types in display order. Each name is looked up in resources under
            // "CardType_" plus the enum member name, e.g. "CardType_Passport".
            ObservableCollection<UiCardTypeItem> items = new ObservableCollection<UiCardTypeItem>();
            items.Add(new UiCardTypeItem()
            {
                CardType = IdDocumentType.MainlandIdCard,
                CardTypeName = ResourceLoaderHelper.GetString($"CardType_{IdDocumentType.MainlandIdCard}")
            });
            items.Add(new UiCardTypeItem()
            {
                CardType = IdDocumentType.MainlandTravelPermit,
                CardTypeName = ResourceLoaderHelper.GetString($"CardType_{IdDocumentType.MainlandTravelPermit}")
            });
            items.Add(new UiCardTypeItem()
            {
                CardType = IdDocumentType.HkMacaoIdCard,
                CardTypeName = ResourceLoaderHelper.GetString($"CardType_{IdDocumentType.HkMacaoIdCard}")
            });
            items.Add(new UiCardTypeItem()
            {
                CardType = IdDocumentType.Passport,
                CardTypeName = ResourceLoaderHelper.GetString($"CardType_{IdDocumentType.Passport}")
            });
            items.Add(new UiCardTypeItem()
            {
                CardType = IdDocumentType.MilitaryOfficer,
                CardTypeName = ResourceLoaderHelper.GetString($"CardType_{IdDocumentType.MilitaryOfficer}")
            });
            UiCardTypeList = items;

            // Preselects the first entry, MainlandIdCard.
            SelectedCardTypeItem = UiCardTypeList.FirstOrDefault();
        }

        private void SetupHost(Page page)
        {
            _host = page;
        }

        /// <summary>
        /// 认证
        /// </summary>
        public async void Certificate()
        {
            // Blocks a second tap while a request is in flight, since IsLoading stays true until
            // the await returns.
            if (IsLoading)
                return;

            ResetErrorTips();

            // An empty name or number returns quietly after clearing any old hint, with IsLoading
            // untouched.
            if (string.IsNullOrEmpty(RealName)
                || string.IsNullOrEmpty(CardId))
                return;

            IsLoading = true;
            // A ReturnValue of true means verified; otherwise ErrorCode picks the hint text.
            ServiceResult result = await CertificationManager2.CertificateAsync(SelectedCardTypeItem.CardType, CardId, RealName);
            if (result.ReturnValue)
            {
                // 认证成功
                FireCallback(result);
            }
            else
            {
                // 认证失败
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }
            // Reset after both outcomes so the user can retry after a failure.
            IsLoading = false;
        }

        /// <summary>
        /// 重置错误信息
        /// </summary>
        public void ResetErrorTips()
        {
            IsTipsEnable = false;
            ErrorTipsContent = null;
        }

        /// <summary>
        /// 根据 ErrorCode 更新错误信息
        /// </summary>
        /// <param name="errorCode">ErrorCode</param>
        public void UpdateErrorTipsByErrorCode(int errorCode)
        {
            // A code of 0 still builds the text but keeps the hint hidden.
            IsTipsEnable = errorCode != 0;
            // The resource key is "ErrorCode" plus the number, so 1001 reads "ErrorCode1001". A
            // missing entry falls back to "ErrorCodeUnknown".
            string content = ResourceLoaderHelper.GetString($"ErrorCode{errorCode}");
            if (string.IsNullOrEmpty(content))
                content = ResourceLoaderHelper.GetString("ErrorCodeUnknown");
            // The ErrorCodePrefix resource is a format string that receives the code as its
            // argument, and the message text is appended after it.
            ErrorTipsContent = string.Format(ResourceLoaderHelper.GetString("ErrorCodePrefix"), errorCode) + content;
        }

        /// <summary>
        /// 关闭后缀提示消息
        /// </summary>
        public void CloseTips()
        {
            IsTipsEnable = false;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Dismissing without verifying reports error 9979 to the awaiting caller.
            FireCallback(ErrorHandler.MakeErrorResult(9979));
        }

        /// <summary>
        /// 执行回调方法
        /// </summary>
        private void FireCallback(ServiceResult result)
        {
            // The callback runs before the result is set. TrySetResult keeps the first result, so
            // a Close after a success, or a second success, changes nothing.
            _callback?.Invoke();
            _tcs.TrySetResult(result);
        }

        /// <summary>
        /// 后缀提示信息
        /// </summary>
        public string TipsContent { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string RealName
        {
            get => _realName;
            set => SetProperty(ref _realName, value);
        }

        /// <summary>
        /// 证件号
        /// </summary>
        public string CardId
        {
            get => _cardId;
            set => SetProperty(ref _cardId, value);
        }

        /// <summary>
        /// 证件类型
        /// </summary>
        public ObservableCollection<UiCardTypeItem> UiCardTypeList { get; set; }

        /// <summary>
        /// 选中的证件类型
        /// </summary>
        public UiCardTypeItem SelectedCardTypeItem
        {
            get => _selectedCardTypeItem;
            set
            {
                if (_selectedCardTypeItem == value)
                    return;

                SetProperty(ref _selectedCardTypeItem, value);
            }
        }

        /// <summary>
        /// 认证中
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// 展示引导
        /// </summary>
        public bool IsTipsEnable
        {
            get => _isTipsEnable;
            set
            {
                // There is no equality check here, so every assignment, including those from
                // ResetErrorTips and CloseTips, replays the visual state transition.
                SetProperty(ref _isTipsEnable, value);
                if (_host == null)
                    return;
                // Both state names must exist in the host page's visual state groups; otherwise
                // GoToState returns false and the hint's look does not change.
                VisualStateManager.GoToState(_host, value ? "VisibleState" : "HiddenState", true);
            }
        }

        /// <summary>
        /// 引导信息
        /// </summary>
        public string ErrorTipsContent
        {
            get => _errorTipsContent;
            set => SetProperty(ref _errorTipsContent, value);
        }
    }
}
