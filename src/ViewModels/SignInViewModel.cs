/*
 * Runs a sign-in page that shows one of seven panels at a time, chosen by SelectedIndex: 0
 * password login, 1 saved-account list, 2 sign-up, 3 guest, 4 bind email, 5 bind phone, 6
 * phone-code login. OnNavigatedTo keeps the Tcs, Callback and CurrentFrame from a
 * SignInNavigationParam, then runs Initialize, InitDisplayLanguage and InitCountryCode in that
 * order. Most actions follow the same path: check the fields, show a localized error tip through
 * UpdateErrorTipsByErrorCode when a check fails, set IsLoading around calls to
 * AuthenticationManager2, and on success call FireCallback to hand the ServiceResult back. Three
 * DispatcherTimer countdowns lock the verification-code buttons, and suspend and resume handlers
 * correct those countdowns for time spent suspended. Choosing a new UI language navigates the
 * frame to a fresh instance of the same page, carrying the same Tcs, Callback and panel index.
 */
namespace SeldaLor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading.Tasks;
    using Windows.ApplicationModel;
    using Windows.ApplicationModel.Core;
    using Windows.System;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media.Animation;
    using System.Runtime.InteropServices.WindowsRuntime;
    using Windows.Globalization;
    using Windows.UI.Xaml.Navigation;
    using Controls.User;
    using Models;
    using Services.Core.Common;
    using Utilities;
    using ViewModels.Core;
    using Windows.ApplicationModel.Resources.Core;

    /// <summary>
    /// Bindable state for the sign-in page; the host Page is held so visual states can be set on it
    /// and its type can be reused for re-navigation.
    /// </summary>
    internal class SignInViewModel : BaseViewModel
    {
        /// <summary>
        /// Countdown length in seconds. Each timer ticks once a second and each stop resets its
        /// counter to this value, so a code button stays locked for about 60 ticks.
        /// </summary>
        private const int CodeTimerInterval = 60;

        /// <summary>
        /// Null when the parameterless constructor is used. In that case IsTipsEnable skips the
        /// visual-state change and UpdateUiLanguage returns early.
        /// </summary>
        private Page _host;

        /// <summary>
        /// Each timer is created on its first start and then reused, so the Tick handler is
        /// detached before it is attached again.
        /// </summary>
        private DispatcherTimer _emailCodeTimer;
        private DispatcherTimer _mobileCodeTimer;
        private DispatcherTimer _mobileLoginCodeTimer;

        /// <summary>
        /// Seconds left on each countdown. They start at 0, but every start first calls the
        /// matching stop method, which sets them to CodeTimerInterval.
        /// </summary>
        private int _emailCountDown = 0;
        private int _mobileCountDown = 0;
        private int _mobileLoginCountDown = 0;

        /// <summary>
        /// UTC moments taken in OnSuspending, but only for countdowns still running. OnResuming
        /// subtracts the time elapsed since then.
        /// </summary>
        private DateTime _lastEmailCodeTime;
        private DateTime _lastMobileCodeTime;
        private DateTime _lastMobileLoginCodeTime;

        /// <summary>
        /// Set only by ShowNormalLoginContainer. GoBack reads it on panel 0 to return to panel 1 or
        /// panel 2.
        /// </summary>
        private int _previousIndex = 0;
        
        private string _account;
        /// <summary>
        /// Callback, Tcs and CurrentFrame come from the navigation parameter. They are passed on
        /// unchanged when the page re-navigates for a language change or opens ThirdLoginPage, so
        /// the game still waits on the same Tcs.
        /// </summary>
        public Action Callback { get; set; }
        public TaskCompletionSource<ServiceResult> Tcs { get; set; }
        public Frame CurrentFrame { get; set; }

        public string Account
        {
            get => _account;
            set => SetProperty(ref _account, value);
        }

        private string _password;

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        private bool _isNormalToggleReveal = false;

        private PasswordRevealMode _normalRevealMode = PasswordRevealMode.Hidden;
        public PasswordRevealMode NormalRevealMode
        {
            get => _normalRevealMode;
            set => SetProperty(ref _normalRevealMode, value);
        }

        public bool IsNormalToggleReveal
        {
            get => _isNormalToggleReveal;
            set => SetProperty(ref _isNormalToggleReveal, value);
        }

        private bool _isToggleReveal = false;

        private PasswordRevealMode _revealMode = PasswordRevealMode.Hidden;
        public PasswordRevealMode RevealMode
        {
            get => _revealMode;
            set => SetProperty(ref _revealMode, value);
        }

        public bool IsToggleReveal
        {
            get => _isToggleReveal;
            set => SetProperty(ref _isToggleReveal, value);
        }

        /// <summary>
        /// Filled from AuthenticationManager2.CacheUserData in Initialize. Removing an item also
        /// deletes that account from the cache through HistoryUsersOnCollectionChanged.
        /// </summary>
        public ObservableCollection<UserHistoryItem> HistoryUsers { get; set; } = new ObservableCollection<UserHistoryItem>();
        private UserHistoryItem _selectedUser;
        /// <summary>
        /// Setting the same item again does nothing, and setting null clears the selection without
        /// a query. Any other item starts QueryBindingInfo for its account.
        /// </summary>
        public UserHistoryItem SelectedUser
        {
            get => _selectedUser;
            set
            {
                if (value == _selectedUser) return;
                SetProperty(ref _selectedUser, value);
                if (value == null) return;
                // QueryBindingInfo is async void, so the setter returns before the answer arrives.
                // The answer is applied only if this account is still selected by then.
                QueryBindingInfo(value.Account);
            }
        }

        private bool _isComboOpen;
        public bool IsComboOpen
        {
            get => _isComboOpen;
            set => SetProperty(ref _isComboOpen, value);
        }

        private bool _isUserBindable;
        public bool IsUserBindable
        {
            get => _isUserBindable;
            set => SetProperty(ref _isUserBindable, value);
        }

        private bool _isUserProfileEnable;

        public bool IsUserProfileEnable
        {
            get => _isUserProfileEnable;
            set => SetProperty(ref _isUserProfileEnable, value);
        }

        private string _signUpAccount;
        public string SignUpAccount
        {
            get => _signUpAccount;
            set => SetProperty(ref _signUpAccount, value);
        }

        private string _signUpPassword;
        public string SignUpPassword
        {
            get => _signUpPassword;
            set => SetProperty(ref _signUpPassword, value);
        }

        private string _guestAccount;
        public string GuestAccount
        {
            get => _guestAccount;
            set => SetProperty(ref _guestAccount, value);
        }

        private string _guestPassword;
        public string GuestPassword
        {
            get => _guestPassword;
            set => SetProperty(ref _guestPassword, value);
        }

        private string _bindEmailValue;
        public string BindEmailValue
        {
            get => _bindEmailValue;
            set => SetProperty(ref _bindEmailValue, value);
        }

        private string _bindPhoneValue;
        public string BindPhoneValue
        {
            get => _bindPhoneValue;
            set => SetProperty(ref _bindPhoneValue, value);
        }

        private string _emailValidationCode;
        public string EmailValidationCode
        {
            get => _emailValidationCode;
            set => SetProperty(ref _emailValidationCode, value);
        }
        private string _emailCodeBtnContent;
        public string EmailCodeBtnContent
        {
            get => _emailCodeBtnContent;
            set => SetProperty(ref _emailCodeBtnContent, value);
        }

        private bool _isEmailCodeBtnEnable = true;
        public bool IsEmailCodeBtnEnable
        {
            get => _isEmailCodeBtnEnable;
            set => SetProperty(ref _isEmailCodeBtnEnable, value);
        }

        private string _mobilePhone;
        public string MobilePhone
        {
            get => _mobilePhone;
            set => SetProperty(ref _mobilePhone, value);
        }

        private string _mobileValidationCode;
        public string MobileValidationCode
        {
            get => _mobileValidationCode;
            set => SetProperty(ref _mobileValidationCode, value);
        }
        
        private string _mobileCodeBtnContent;
        public string MobileCodeBtnContent
        {
            get => _mobileCodeBtnContent;
            set => SetProperty(ref _mobileCodeBtnContent, value);
        }

        private bool _isMobileCodeBtnEnable = true;
        public bool IsMobileCodeBtnEnable
        {
            get => _isMobileCodeBtnEnable;
            set => SetProperty(ref _isMobileCodeBtnEnable, value);
        }

        private string _mobileLoginValidationCode;
        public string MobileLoginValidationCode
        {
            get => _mobileLoginValidationCode;
            set => SetProperty(ref _mobileLoginValidationCode, value);
        }
        
        private string _mobileLoginCodeBtnContent;
        public string MobileLoginCodeBtnContent
        {
            get => _mobileLoginCodeBtnContent;
            set => SetProperty(ref _mobileLoginCodeBtnContent, value);
        }

        private bool _isMobileLoginCodeBtnEnable = true;
        public bool IsMobileLoginCodeBtnEnable
        {
            get => _isMobileLoginCodeBtnEnable;
            set => SetProperty(ref _isMobileLoginCodeBtnEnable, value);
        }


        /// <summary>
        /// Besides raising the change, this moves the host page to "VisibleState" or "HiddenState"
        /// with a transition, so the tip panel is shown or hidden by its visual states.
        /// </summary>
        private bool _isTipsEnable;
        public bool IsTipsEnable
        {
            get => _isTipsEnable;
            set
            {
                SetProperty(ref _isTipsEnable, value);
                if (_host == null) return;
                VisualStateManager.GoToState(_host, value ? "VisibleState" : "HiddenState", true);
            }
        }

        private string _errorTipsContent;
        public string ErrorTipsContent
        {
            get => _errorTipsContent;
            set => SetProperty(ref _errorTipsContent, value);
        }

        private int _selectedIndex = 0;
        /// <summary>
        /// Every panel switch goes through this setter, which also clears IsLoading. A spinner left
        /// on by an earlier request is therefore dropped as soon as the user changes panel.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                SetProperty(ref _selectedIndex, value);
                // Panels 1 and 2 are the starting panels. Hiding the back button there also makes
                // GoBack return at once, because GoBack checks IsGoBackVisible first.
                IsGoBackVisible = value != 1 && value != 2;
                //自动关闭Loading
                HideLoading();
            }
        }

        private bool _isGoBackVisible = true;
        public bool IsGoBackVisible
        {
            get => _isGoBackVisible;
            set => SetProperty(ref _isGoBackVisible, value);
        }

        /// <summary>
        /// Starts from CountryCodeConfig.DefaultCountryCodeList. InitCountryCode later fills in
        /// localized country names and sorts the list by them.
        /// </summary>
        public ObservableCollection<CountryCode> CountryCodeList { get; set; } =
            new ObservableCollection<CountryCode>(CountryCodeConfig.DefaultCountryCodeList);

        private CountryCode _selectedCountryCode;
        /// <summary>
        /// The equality check skips a redundant change notification when InitCountryCode picks the
        /// entry that is already selected.
        /// </summary>
        public CountryCode SelectedCountryCode
        {
            get => _selectedCountryCode;
            set
            {
                if (_selectedCountryCode == value) return;
                SetProperty(ref _selectedCountryCode, value);
            }
        }

        public ObservableCollection<UiLanguageItem> UiLanguageList { get; set; } =
            new ObservableCollection<UiLanguageItem>(DeviceInfo.Info.DefaultUiLanguageList);

        private UiLanguageItem _selectedUiLanguage;
        /// <summary>
        /// Choosing a different language calls UpdateUiLanguage, which re-navigates the frame.
        /// Setting the current value again does nothing.
        /// </summary>
        public UiLanguageItem SelectedUiLanguage
        {
            get => _selectedUiLanguage;
            set
            {
                if (_selectedUiLanguage == value) return;
                SetProperty(ref _selectedUiLanguage, value);
                UpdateUiLanguage(value);
            }
        }

        /// <summary>
        /// Built by InitUserAgreement. It can be rewritten after Initialize returns, when the
        /// background HEAD check fails.
        /// </summary>
        public string PrivacyUrl { get; set; }

        private bool _isLoading = false;

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// 是否显示第三方登录
        /// </summary>
        private bool _isShowThirdLogins;
        public bool IsShowThirdLogins
        {
            get => _isShowThirdLogins;
            set => SetProperty(ref _isShowThirdLogins, value);
        }

        /// <summary>
        /// Only entries with IsUsed set are added, by InitThirdLogins. IsShowThirdLogins reports
        /// whether any were added.
        /// </summary>
        public ObservableCollection<ThirdLoginInfo> ThirdLogins { get; set; } =
            new ObservableCollection<ThirdLoginInfo>();

        private string _displaySdkVersion;

        public string DisplaySdkVersion
        {
            get => _displaySdkVersion;
            set => SetProperty(ref _displaySdkVersion, value);
        }

        public SignInViewModel()
        {

        }
        
        /// <summary>
        /// Keeps the page so later code can drive its visual states and reuse its type when
        /// navigating.
        /// </summary>
        public SignInViewModel(Page page)
        {
            SetupHost(page);
        }

        /// <summary>
        /// Nothing is set up unless the parameter is a SignInNavigationParam. hideHistory is true
        /// only when navigating Back onto this same page type. In that case Initialize opens
        /// sign-up and ignores DisplayIndex. The language and country steps run after Initialize so
        /// the code-button captions and country names are loaded last.
        /// </summary>
        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            if (!(param is SignInNavigationParam data)) return;
            Tcs = data.Tcs;
            Callback = data.Callback;
            CurrentFrame = data.CurrentFrame;
            bool hideHistory = e == NavigationMode.Back && sourcePageType == _host.GetType();
            Initialize(hideHistory, data.DisplayIndex);
            InitDisplayLanguage();
            InitCountryCode();
        }

        /// <summary>
        /// Detaches the suspend and resume handlers that Initialize attached. Otherwise the static
        /// CoreApplication events would keep this view model reachable and keep adjusting its
        /// timers.
        /// </summary>
        public override void OnNavigatedFrom(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedFrom(e, param, sourcePageType);

            CoreApplication.Suspending -= OnSuspending;
            CoreApplication.Resuming -= OnResuming;
        }

        private void SetupHost(Page page)
        {
            _host = page;
        }

        /// <summary>
        /// Picks the first panel and wires the page-level events. With two cached users,
        /// hideHistory false and displayIndex -1, panel 1 opens, both users are listed and the
        /// first is selected. With displayIndex 4, the bind-email panel replaces that choice. A
        /// value above 6 matches no case and leaves the cache-based choice.
        /// </summary>
        private void Initialize(bool hideHistory,int displayIndex)
        {
            
            InitUserAgreement();
            InitThirdLogins();
            //如果有保存的账号,则展示下拉框
            if (AuthenticationManager2.CacheUserData != null)
            {
                if (AuthenticationManager2.CacheUserData.ComboUsers.Any(t => t != null))
                {
                    if (hideHistory)
                    {
                        ShowSignUpContainer();
                    }
                    else
                    {
                        ShowHistoryLoginContainer();
                    }
                    // Null slots in ComboUsers are skipped, which matches the Any check above that
                    // counts only non-null entries.
                    foreach (var cacheUser in AuthenticationManager2.CacheUserData.ComboUsers)
                    {
                        if (cacheUser != null) HistoryUsers.Add(cacheUser);
                    }

                    // Detaching first makes sure the handler is attached only once, even if
                    // Initialize runs again on the same instance.
                    HistoryUsers.CollectionChanged -= HistoryUsersOnCollectionChanged;
                    HistoryUsers.CollectionChanged += HistoryUsersOnCollectionChanged;
                    // Selecting the first user also triggers the binding query through the
                    // SelectedUser setter.
                    SelectedUser = HistoryUsers.FirstOrDefault();
                }
                else
                {
                    ShowSignUpContainer();
                }
            }
            else
            {
                ShowSignUpContainer();
            }

            // Runs after the cache-based choice, so a requested index takes priority. A negative
            // index keeps the cache-based panel.
            if (displayIndex >= 0 && !hideHistory)
            {
                switch (displayIndex)
                {
                    case 0:
                        ShowNormalLoginContainer();
                        break;
                    case 1:
                        ShowHistoryLoginContainer();
                        break;
                    case 2:
                        ShowSignUpContainer();
                        break;
                    case 3:
                        ShowGuestLoginContainer();
                        break;
                    case 4:
                        ShowBindEmailContainer();
                        break;
                    case 5:
                        ShowBindPhoneContainter();
                        break;
                    case 6:
                        ShowMobileSignInContainer();
                        break;
                }
            }
            
            if (AppManager.AppInfo != null)
            {
                IsUserProfileEnable = AppManager.AppInfo.DisplayCustomerCenter;
            }

            // Paired with the removals in OnNavigatedFrom. These handlers let the code countdowns
            // account for time spent suspended.
            CoreApplication.Suspending += OnSuspending;
            CoreApplication.Resuming += OnResuming;
            DisplaySdkVersion =  "v"+DeviceInfo.Info.SdkVersion;
        }

        /// <summary>
        /// Reacts only to removals. Each removed account is deleted from the cache without
        /// awaiting, and the dropdown is closed. When the last saved account goes, the page falls
        /// back to sign-up.
        /// </summary>
        private void HistoryUsersOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (UserHistoryItem item in e.OldItems)
                {
                    AuthenticationManager2.DeleteCacheUserAsync(item.Account);
                }

                IsComboOpen = false;

                if (HistoryUsers.Count == 0)
                {
                    ShowSignUpContainer();
                }
            }
        }

        /// <summary>
        /// Does nothing when the list is empty, and SelectedCountryCode keeps its value. Otherwise
        /// each entry gets its name from the resource "CountryCode_{Code}", the list is sorted by
        /// that name, and the entry whose Code matches the device region's two-letter code is
        /// selected, or the first entry if none matches. Because panels 5 and 6 call this again,
        /// the selection returns to the region default each time they open.
        /// </summary>
        private void InitCountryCode()
        {
            if (!CountryCodeList.Any()) return;
            var geographicRegion = new GeographicRegion();
            var code = geographicRegion.CodeTwoLetter;
            foreach (CountryCode item in CountryCodeList)
            {
                item.Country = ResourceLoaderHelper.GetString($"CountryCode_{item.Code}");
            }
            ObservableCollectionHelper.Sort(CountryCodeList,t=>t.Country);

            var result = CountryCodeList.FirstOrDefault(t => t.Code == code);

            SelectedCountryCode = result ?? CountryCodeList.FirstOrDefault();
        }

        /// <summary>
        /// Compares AppManager.DisplayLanguage, ignoring case, with every code of every list item,
        /// and the first item with a match wins. If none matches, it falls back to the item named
        /// "English", which may also be absent and leave the selection null. The three code buttons
        /// then get their default caption.
        /// </summary>
        private void InitDisplayLanguage()
        {
            foreach (var languageItem in UiLanguageList)
            {
                // FirstOrDefault yields null when no code matches, so IsNullOrEmpty is true and
                // the item is skipped.
                if (!string.IsNullOrEmpty(languageItem.LanguageCodes.FirstOrDefault(t => t.ToLower() == AppManager.DisplayLanguage.ToLower())))
                {
                    SetProperty(ref _selectedUiLanguage, languageItem, nameof(SelectedUiLanguage));
                    break;
                }
            }

            if (SelectedUiLanguage == null)
            {
                SetProperty(ref _selectedUiLanguage, UiLanguageList.FirstOrDefault(t => t.LanguageName == "English"), nameof(SelectedUiLanguage));
            }
            MobileCodeBtnContent = MobileLoginCodeBtnContent = EmailCodeBtnContent = ResourceLoaderHelper.GetString("GetCodeButton/Content");
        }

        /// <summary>
        /// Leaves PrivacyUrl unset unless setup succeeded and the privacy section has a user URL.
        /// The token and app key are appended as query parameters. A "{0}" placeholder is filled
        /// with the UI language, and a background HEAD request checks that the localized page
        /// exists. For a URL shaped "a/{0}/b", the language "en" gives "a/en/b", and a failed check
        /// gives "a/b".
        /// </summary>
        private void InitUserAgreement()
        {
            if (!AppManager.SetupCompletedSuccessfully) return;
            if (AppManager.AppInfo.Privacy == null) return;
            var privacyUrl = AppManager.AppInfo.Privacy.UserUrl;
            if (string.IsNullOrEmpty(privacyUrl)) return;
            privacyUrl = $"{privacyUrl}?token={AppManager.AppInfo.Token.Id}&app_key={AppManager.AppKey}";
            PrivacyUrl = privacyUrl;
            if (PrivacyUrl.Contains("{0}"))
            {
                var language = DeviceInfo.Info.UiLanguage;
                PrivacyUrl = PrivacyUrl.Replace("{0}", language);
                // Runs off the calling thread so Initialize does not wait on the network. Until
                // the check finishes, ViewAgreement opens the localized form.
                Task.Run(async () =>
                {
                    using (var httpClient = new Windows.Web.Http.HttpClient())
                    {
                        var httpRequestMessage = new Windows.Web.Http.HttpRequestMessage
                        {
                            RequestUri = new Uri(PrivacyUrl),
                            Method = Windows.Web.Http.HttpMethod.Head
                        };
                        try
                        {
                            // EnsureSuccessStatusCode throws on a non-success status, so both a
                            // network error and a missing page reach the catch below.
                            var httpResponseMessage = await httpClient.SendRequestAsync(httpRequestMessage);
                            httpResponseMessage?.EnsureSuccessStatusCode();
                        }
                        catch
                        {
                            // Uses the local copy taken before substitution, so "{0}/" is still
                            // present to remove. A placeholder not followed by "/" is left in
                            // place.
                            PrivacyUrl = privacyUrl.Replace("{0}/", "");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Being async void, this returns to Initialize at its first await. The provider list fills
        /// in after language initialization completes.
        /// </summary>
        private async void InitThirdLogins()
        {
            await AppManager.InitLanguage();
            if (AppManager.AppInfo != null && AppManager.AppInfo.ThirdLoginList != null)
            {
                foreach (var info in AppManager.AppInfo.ThirdLoginList)
                {
                    if (info.IsUsed) ThirdLogins.Add(info);
                }

                IsShowThirdLogins = ThirdLogins.Any();
            }
        }

        

        /// <summary>
        /// Runs the page callback before completing the task. TrySetResult ignores a second
        /// completion, so a later success on the same Tcs does not throw.
        /// </summary>
        public void FireCallback(ServiceResult result)
        {
            Callback?.Invoke();
            Tcs.TrySetResult(result);
        }

        /// <summary>
        /// The IsLoading guard blocks a second submit while a request is in flight. Empty fields
        /// return silently after the tip is cleared, without showing a new error.
        /// </summary>
        public async void SignIn()
        {
            if (IsLoading) return;
            ResetErrorTips();
            if (string.IsNullOrEmpty(Account) || string.IsNullOrEmpty(Password)) return;
            await TrackEventManager.TrackEventAsync("press_sign_in_btn");
            await SignInInternal(Account, Password);
        }

        /// <summary>
        /// Uses the stored credentials of the selected saved account instead of the typed fields.
        /// </summary>
        public async void ContinueSignIn()
        {
            if (IsLoading) return;
            ResetErrorTips();
            if (string.IsNullOrEmpty(SelectedUser?.Account) || string.IsNullOrEmpty(SelectedUser.Password)) return;
            await TrackEventManager.TrackEventAsync("press_continue_sign_in_btn");
            await ContinueSignInInternal(SelectedUser.Account, SelectedUser.Password);
        }

        /// <summary>
        /// Proceeds only if IsEnableNewCacheUserCount accepts the account. Otherwise it returns
        /// with no spinner and no tip. Any current session is signed out before the new sign-in. On
        /// success, assets are refreshed with argument 1 and that result is discarded before the
        /// result goes back. The spinner is cleared on both outcomes.
        /// </summary>
        private async Task SignInInternal(string account, string password)
        {
            if (await AuthenticationManager2.IsEnableNewCacheUserCount(account))
            {
                ShowLoading();
                await SignOutInternal();
                await TrackEventManager.TrackEventAsync("sign_in_req_start");
                var result = await AuthenticationManager2.SignInAsync(account, password);
                if (result.ReturnValue)
                {
                    await TrackEventManager.TrackEventAsync("sign_in_req_end");
                    var assetsResult = await PaymentManager2.UpdateAssetsAsync(1);
                    bool _ = assetsResult.ReturnValue;
                    FireCallback(result);
                }
                else
                {
                    UpdateErrorTipsByErrorCode(result.ErrorCode);
                    await TrackEventManager.TrackEventAsync("sign_in_req_fail", $"{result.ErrorCode},{account}");
                }
                HideLoading();
            }
        }

        /// <summary>
        /// Same sequence as SignInInternal without the cache-count check, since the account is
        /// already among the saved users.
        /// </summary>
        private async Task ContinueSignInInternal(string account, string password)
        {
            ShowLoading();
            await SignOutInternal();
            await TrackEventManager.TrackEventAsync("continue_sign_in_req_start");
            var result = await AuthenticationManager2.SignInAsync(account, password);
            if (result.ReturnValue)
            {
                await TrackEventManager.TrackEventAsync("continue_sign_in_req_end");
                var assetsResult = await PaymentManager2.UpdateAssetsAsync(1);
                bool _ = assetsResult.ReturnValue;
                FireCallback(result);
            }
            else
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
                await TrackEventManager.TrackEventAsync("continue_sign_in_req_fail", $"{result.ErrorCode},{account}");
            }
            HideLoading();
        }

        /// <summary>
        /// Signs out only when a session exists; the sign-out result is read but not acted on.
        /// </summary>
        private async Task SignOutInternal()
        {
            if (AuthenticationManager2.IsSignedIn)
            {
                var result = await AuthenticationManager2.SignOutAsync();
                var _ = result.ReturnValue;
            }
        }

        /// <summary>
        /// IsUserBindable becomes true only when the account has neither an email nor a phone
        /// bound. A failed query or an unexpected Tag leaves the earlier value in place.
        /// </summary>
        private async void QueryBindingInfo(string account)
        {
            var result = await AuthenticationManager2.QueryBindingAsync(account);
            if (result.ReturnValue)
            {
                if (SelectedUser != null && SelectedUser.Account == account)
                {
                    if (result.Tag is UserBindingInfo info)
                    {
                        IsUserBindable = !info.IsBindEmail && !info.IsBindPhone;
                    }
                }
            }
        }

        /// <summary>
        /// Checks run cheapest first: local account format (code 601), local password format (602),
        /// then the server's registration permission (612). All of this happens before any spinner
        /// is shown.
        /// </summary>
        public async void SignUp()
        {
            if (IsLoading) return;
            ResetErrorTips();
            if (string.IsNullOrEmpty(SignUpAccount) || string.IsNullOrEmpty(SignUpPassword)) return;
            if (!StringHelper.IsValidAccount(SignUpAccount))
            {
                UpdateErrorTipsByErrorCode(601);
                return;
            }

            if (!StringHelper.IsValidPassword(SignUpPassword))
            {
                UpdateErrorTipsByErrorCode(602);
                return;
            }
            var result = await AuthenticationManager2.AllowRegisterAsync();
            if (!result.ReturnValue)
            {
                UpdateErrorTipsByErrorCode(612);
                return;
            }

            await TrackEventManager.TrackEventAsync("press_sign_up_btn");
            await SignUpInternal(SignUpAccount, SignUpPassword);
        }

        /// <summary>
        /// Same guard and sign-out order as SignInInternal, but success calls FireCallback without
        /// an asset refresh.
        /// </summary>
        private async Task SignUpInternal(string account, string password)
        {
            if (await AuthenticationManager2.IsEnableNewCacheUserCount(account))
            {
                ShowLoading();
                await SignOutInternal();
                await TrackEventManager.TrackEventAsync("normal_sign_up_req_start");
                var result = await AuthenticationManager2.NormalSignUpAsync(account, password);
                if (result.ReturnValue)
                {
                    await TrackEventManager.TrackEventAsync("normal_sign_up_req_end");
                    FireCallback(result);
                }
                else
                {
                    UpdateErrorTipsByErrorCode(result.ErrorCode);
                    await TrackEventManager.TrackEventAsync("normal_sign_up_req_fail", $"{result.ErrorCode},{account}");
                }
                HideLoading();
            }
        }

        /// <summary>
        /// Fills the guest fields from a server-issued account. If the call fails or the Tag is not
        /// NewAccountInfo, the fields keep their earlier values.
        /// </summary>
        private async void FetchGuestInfo()
        {
            var result = await AuthenticationManager2.GetNewAccountAsync();
            if (result.ReturnValue)
            {
                if (!(result.Tag is NewAccountInfo info)) return;
                GuestAccount = info.Account;
                GuestPassword = info.Password;
            }
        }

        /// <summary>
        /// Returns silently when the guest fields are empty or the cache-count check refuses the
        /// account. The generated credentials are registered with NormalSignUpAsync, after the
        /// registration permission check and a sign-out.
        /// </summary>
        public async void GuestLogin()
        {
            if (IsLoading) return;
            ResetErrorTips();
            if (string.IsNullOrEmpty(GuestAccount) || string.IsNullOrEmpty(GuestPassword)) return;
            if (!await AuthenticationManager2.IsEnableNewCacheUserCount(GuestAccount)) return;

            ShowLoading();

            var result = await AuthenticationManager2.AllowRegisterAsync();
            if (!result.ReturnValue)
            {
                UpdateErrorTipsByErrorCode(612);
                HideLoading();
                return;
            }
            await TrackEventManager.TrackEventAsync("press_guest_sign_up_btn");
            await SignOutInternal();
            await TrackEventManager.TrackEventAsync("guest_sign_up_req_start");
            var loginResult = await AuthenticationManager2.NormalSignUpAsync(GuestAccount, GuestPassword);
            if (loginResult.ReturnValue)
            {
                await TrackEventManager.TrackEventAsync("guest_sign_up_req_end");
                FireCallback(loginResult);
            }
            else
            {
                await TrackEventManager.TrackEventAsync("guest_sign_up_req_fail", $"{loginResult.ErrorCode},{GuestAccount}");
            }

            HideLoading();
        }

        /// <summary>
        /// An empty address gives code 632 and a badly formed one gives 633. The countdown starts
        /// whether or not the request succeeded, so the button stays locked for 60 seconds either
        /// way.
        /// </summary>
        public async void GetEmailBindCode()
        {
            ResetErrorTips();
            if (string.IsNullOrEmpty(BindEmailValue))
            {
                UpdateErrorTipsByErrorCode(632);
                return;
            }

            if (!StringHelper.IsEmail(BindEmailValue))
            {
                UpdateErrorTipsByErrorCode(633);
                return;
            }
            ShowLoading();
            var result = await AuthenticationManager2.GetCodeInBindEmailAsync(BindEmailValue);
            if (!result.ReturnValue) UpdateErrorTipsByErrorCode(result.ErrorCode);
            EmailCodeStartTimer();
            HideLoading();
        }

        /// <summary>
        /// A missing number and a missing country both report 622. The number is sent as
        /// "{TelAreaCode}-{number}", so area code 44 with number 7700 is sent as "44-7700".
        /// </summary>
        public async void GetPhoneBindCode()
        {
            ResetErrorTips();
            if (string.IsNullOrEmpty(BindPhoneValue))
            {
                UpdateErrorTipsByErrorCode(622);
                return;
            }

            if (SelectedCountryCode == null)
            {
                UpdateErrorTipsByErrorCode(622);
                return;
            }
            ShowLoading();
            var result = await AuthenticationManager2.GetCodeInBindPhoneAsync($"{SelectedCountryCode.TelAreaCode}-{_bindPhoneValue}");
            if (!result.ReturnValue) UpdateErrorTipsByErrorCode(result.ErrorCode);
            MobileCodeStartTimer();
            HideLoading();
        }

        /// <summary>
        /// Uses the same "{TelAreaCode}-{number}" form as phone binding and reports 605 for a
        /// missing number or country. The login countdown starts on both success and failure.
        /// </summary>
        public async void GetMobileSignInCode()
        {
            ResetErrorTips();
            if (string.IsNullOrEmpty(MobilePhone))
            {
                UpdateErrorTipsByErrorCode(605);
                return;
            }

            if (SelectedCountryCode == null)
            {
                UpdateErrorTipsByErrorCode(605);
                return;
            }

            ShowLoading();
            await TrackEventManager.TrackEventAsync("press_get_phone_code");
            await TrackEventManager.TrackEventAsync("get_code_req_start", $"{SelectedCountryCode.TelAreaCode}-{MobilePhone}");
            var result = await AuthenticationManager2.GetCodeAsync($"{SelectedCountryCode.TelAreaCode}-{MobilePhone}");
            if (result.ReturnValue)
            {
                await TrackEventManager.TrackEventAsync("get_code_req_end");
            }
            else
            {
                await TrackEventManager.TrackEventAsync("get_code_req_fail", $"{result.ErrorCode},{SelectedCountryCode.TelAreaCode}-{MobilePhone}");
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }

            MobileLoginCodeStartTimer();
            HideLoading();
        }

        #region CodeTimer
        /// <summary>
        /// Calling stop first resets the counter to 60 and restores the caption before the timer
        /// starts again. From 60, ticks show "59s" down to "0s", and the 60th tick calls stop,
        /// which re-enables the button.
        /// </summary>
        private void EmailCodeStartTimer()
        {
            EmailCodeStopTimer();
            _emailCodeTimer = _emailCodeTimer ?? new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
            _emailCodeTimer.Start();
            IsEmailCodeBtnEnable = false;
            _emailCodeTimer.Tick -= EmailCodeTimerOnTick;
            _emailCodeTimer.Tick += EmailCodeTimerOnTick;
        }

        private void EmailCodeTimerOnTick(object sender, object o)
        {
            // The counter is only decremented while positive, so a tick never drives it below
            // zero.
            if (_emailCountDown > 0)
            {
                --_emailCountDown;
            }
            EmailCodeBtnContent = $"{_emailCountDown}s";
            if (_emailCountDown == 0)
            {
                EmailCodeStopTimer();
            }
        }

        /// <summary>
        /// Doubles as the reset step for EmailCodeStartTimer. It runs before the timer exists on
        /// the first start, hence the null-conditional Stop.
        /// </summary>
        private void EmailCodeStopTimer()
        {
            _emailCountDown = CodeTimerInterval;
            IsEmailCodeBtnEnable = true;
            EmailCodeBtnContent = ResourceLoaderHelper.GetString("GetCodeButton/Content");
            _emailCodeTimer?.Stop();
        }

        /// <summary>
        /// Bind-phone countdown, driven the same way as the email one.
        /// </summary>
        private void MobileCodeStartTimer()
        {
            MobileCodeStopTimer();
            _mobileCodeTimer = _mobileCodeTimer ?? new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
            _mobileCodeTimer.Start();
            IsMobileCodeBtnEnable = false;
            _mobileCodeTimer.Tick -= MobileCodeTimerOnTick;
            _mobileCodeTimer.Tick += MobileCodeTimerOnTick;
        }

        /// <summary>
        /// Same countdown steps as EmailCodeTimerOnTick, for the bind-phone button.
        /// </summary>
        private void MobileCodeTimerOnTick(object sender, object o)
        {
            if (_mobileCountDown > 0)
            {
                --_mobileCountDown;
            }
            MobileCodeBtnContent = $"{_mobileCountDown}s";
            if (_mobileCountDown == 0)
            {
                MobileCodeStopTimer();
            }
        }

        /// <summary>
        /// Resets the bind-phone countdown and unlocks its button.
        /// </summary>
        private void MobileCodeStopTimer()
        {
            _mobileCountDown = CodeTimerInterval;
            IsMobileCodeBtnEnable = true;
            MobileCodeBtnContent = ResourceLoaderHelper.GetString("GetCodeButton/Content");
            _mobileCodeTimer?.Stop();
        }

        /// <summary>
        /// Phone-login countdown, separate from the bind-phone one, so each panel locks only its
        /// own button.
        /// </summary>
        private void MobileLoginCodeStartTimer()
        {
            MobileLoginCodeStopTimer();
            _mobileLoginCodeTimer = _mobileLoginCodeTimer ?? new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
            _mobileLoginCodeTimer.Start();
            IsMobileLoginCodeBtnEnable = false;
            _mobileLoginCodeTimer.Tick -= MobileLoginCodeTimerOnTick;
            _mobileLoginCodeTimer.Tick += MobileLoginCodeTimerOnTick;
        }

        /// <summary>
        /// Same countdown steps as EmailCodeTimerOnTick, for the phone-login button.
        /// </summary>
        private void MobileLoginCodeTimerOnTick(object sender, object o)
        {
            if (_mobileLoginCountDown > 0)
            {
                --_mobileLoginCountDown;
            }
            MobileLoginCodeBtnContent = $"{_mobileLoginCountDown}s";
            if (_mobileLoginCountDown == 0)
            {
                MobileLoginCodeStopTimer();
            }
        }

        /// <summary>
        /// Resets the phone-login countdown and unlocks its button.
        /// </summary>
        private void MobileLoginCodeStopTimer()
        {
            _mobileLoginCountDown = CodeTimerInterval;
            IsMobileLoginCodeBtnEnable = true;
            MobileLoginCodeBtnContent = ResourceLoaderHelper.GetString("GetCodeButton/Content");
            _mobileLoginCodeTimer?.Stop();
        }

        /// <summary>
        /// A disabled code button marks a running countdown, so only those get a suspend timestamp.
        /// </summary>
        private void OnSuspending(object sender, SuspendingEventArgs suspendingEventArgs)
        {
            if (!IsEmailCodeBtnEnable)
            {
                _lastEmailCodeTime = DateTime.UtcNow;
            }

            if (!IsMobileCodeBtnEnable)
            {
                _lastMobileCodeTime = DateTime.UtcNow;
            }

            if (!IsMobileLoginCodeBtnEnable)
            {
                _lastMobileLoginCodeTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Subtracts whole seconds spent suspended; the cast drops any fraction. A counter at 45
        /// resumed 20.7 seconds later becomes 25. Resumed 50 seconds later it would be -5, so stop
        /// resets it to 60 and unlocks the button.
        /// </summary>
        private void OnResuming(object sender, object args)
        {
            if (!IsEmailCodeBtnEnable)
            {
                var elapsed = DateTime.UtcNow - _lastEmailCodeTime;
                if (elapsed.TotalSeconds > 0)
                {
                    _emailCountDown -= (int)elapsed.TotalSeconds;
                    if (_emailCountDown <= 0)
                    {
                        EmailCodeStopTimer();
                    }
                }
            }

            if (!IsMobileCodeBtnEnable)
            {
                var elapsed = DateTime.UtcNow - _lastMobileCodeTime;
                if (elapsed.TotalSeconds > 0)
                {
                    _mobileCountDown -= (int)elapsed.TotalSeconds;
                    if (_mobileCountDown <= 0)
                    {
                        MobileCodeStopTimer();
                    }
                }
            }

            if (!IsMobileLoginCodeBtnEnable)
            {
                var elapsed = DateTime.UtcNow - _lastMobileLoginCodeTime;
                if (elapsed.TotalSeconds > 0)
                {
                    _mobileLoginCountDown -= (int)elapsed.TotalSeconds;
                    if (_mobileLoginCountDown <= 0)
                    {
                        MobileLoginCodeStopTimer();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Reuses the 632 and 633 checks from GetEmailBindCode and adds 624 for an empty code. A
        /// successful bind also signs in, so the result goes straight back through FireCallback.
        /// </summary>
        public async void BindEmail()
        {
            ResetErrorTips();
            if (string.IsNullOrEmpty(BindEmailValue))
            {
                UpdateErrorTipsByErrorCode(632);
                return;
            }
            if (!StringHelper.IsEmail(BindEmailValue))
            {
                UpdateErrorTipsByErrorCode(633);
                return;
            }
            if (string.IsNullOrEmpty(EmailValidationCode))
            {
                UpdateErrorTipsByErrorCode(624);
                return;
            }
            ShowLoading();
            var result = await AuthenticationManager2.BindEmailAndSignInAsync(BindEmailValue, EmailValidationCode);
            if (result.ReturnValue)
            {
                FireCallback(result);
            }
            else
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }

            HideLoading();
        }

        /// <summary>
        /// Sends the number in the same "{TelAreaCode}-{number}" form used when the code was
        /// requested. A missing number or country gives 622 and an empty code gives 624.
        /// </summary>
        public async void BindMobile()
        {
            ResetErrorTips();
            if (string.IsNullOrEmpty(BindPhoneValue))
            {
                UpdateErrorTipsByErrorCode(622);
                return;
            }

            if (SelectedCountryCode == null)
            {
                UpdateErrorTipsByErrorCode(622);
                return;
            }

            if (string.IsNullOrEmpty(MobileValidationCode))
            {
                UpdateErrorTipsByErrorCode(624);
                return;
            }
            ShowLoading();
            var result = await AuthenticationManager2.BindPhoneAndSignInAsync($"{SelectedCountryCode.TelAreaCode}-{BindPhoneValue}", MobileValidationCode);
            if (result.ReturnValue)
            {
                FireCallback(result);
            }
            else
            {
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }
            HideLoading();
        }

        /// <summary>
        /// Reports 670 for a missing number or country and 607 for an empty code. Any current
        /// session is signed out before PhoneSignUpAsync, and the spinner is shown before tracking
        /// starts.
        /// </summary>
        public async void MobileLogin()
        {
            ResetErrorTips();
            if (string.IsNullOrEmpty(MobilePhone))
            {
                UpdateErrorTipsByErrorCode(670);
                return;
            }

            if (SelectedCountryCode == null)
            {
                UpdateErrorTipsByErrorCode(670);
                return;
            }

            if (string.IsNullOrEmpty(MobileLoginValidationCode))
            {
                UpdateErrorTipsByErrorCode(607);
                return;
            }
            ShowLoading();
            await TrackEventManager.TrackEventAsync("press_phone_sign_up_btn");
            await SignOutInternal();
            await TrackEventManager.TrackEventAsync("phone_sign_up_req_start", $"{SelectedCountryCode.TelAreaCode}-{MobilePhone}");
            var result = await AuthenticationManager2.PhoneSignUpAsync($"{SelectedCountryCode.TelAreaCode}-{MobilePhone}", MobileLoginValidationCode);
            if (result.ReturnValue)
            {
                await TrackEventManager.TrackEventAsync("phone_sign_up_req_end");
                FireCallback(result);
            }
            else
            {
                await TrackEventManager.TrackEventAsync("phone_sign_up_req_fail", $"{result.ErrorCode}");
                UpdateErrorTipsByErrorCode(result.ErrorCode);
            }
            HideLoading();
        }

        /// <summary>
        /// Flips the reveal flag for the password-login box and maps it to the PasswordBox reveal
        /// mode.
        /// </summary>
        public void NormalTogglePassword()
        {
            IsNormalToggleReveal = !IsNormalToggleReveal;
            NormalRevealMode = IsNormalToggleReveal ? PasswordRevealMode.Visible : PasswordRevealMode.Hidden;
        }

        /// <summary>
        /// Same toggle for the second password box, kept separate so the two boxes reveal
        /// independently.
        /// </summary>
        public void TogglePassword()
        {
            IsToggleReveal = !IsToggleReveal;
            RevealMode = IsToggleReveal ? PasswordRevealMode.Visible : PasswordRevealMode.Hidden;
        }

        /// <summary>
        /// Records the panel being left so GoBack can return to it. Coming from panel 1 sets
        /// _previousIndex to 1, and GoBack then reopens the saved-account list.
        /// </summary>
        public void ShowNormalLoginContainer()
        {
            _previousIndex = SelectedIndex;
            SelectedIndex = 0;
            // Hides the tip but leaves ErrorTipsContent. ResetErrorTips clears both.
            CloseTips();
        }

        public void ShowHistoryLoginContainer()
        {
            SelectedIndex = 1;
            CloseTips();
        }

        public void ShowSignUpContainer()
        {
            SelectedIndex = 2;
            CloseTips();
        }

        /// <summary>
        /// FetchGuestInfo is async void, so the guest fields fill in after the panel is already
        /// shown.
        /// </summary>
        public void ShowGuestLoginContainer()
        {
            SelectedIndex = 3;
            FetchGuestInfo();
            CloseTips();
        }

        public void ShowBindEmailContainer()
        {
            SelectedIndex = 4;
            CloseTips();
        }

        /// <summary>
        /// Re-runs InitCountryCode, so the country list is re-localized and the selection returns
        /// to the device region.
        /// </summary>
        public void ShowBindPhoneContainter()
        {
            SelectedIndex = 5;
            CloseTips();
            InitCountryCode();
        }

        public void ResetErrorTips()
        {
            IsTipsEnable = false;
            ErrorTipsContent = null;
        }

        /// <summary>
        /// Code 0 keeps the tip hidden but still sets its text. The message comes from resource
        /// "ErrorCode{code}", for example "ErrorCode601", with "ErrorCodeUnknown" used when that
        /// key is empty. The "ErrorCodePrefix" format string receives the code as its first
        /// argument.
        /// </summary>
        public void UpdateErrorTipsByErrorCode(int errorCode)
        {
            IsTipsEnable = errorCode != 0;
            var msg = ResourceLoaderHelper.GetString($"ErrorCode{errorCode}");
            if (string.IsNullOrEmpty(msg))
            {
                msg = ResourceLoaderHelper.GetString("ErrorCodeUnknown");
            }
            ErrorTipsContent = $"{string.Format(ResourceLoaderHelper.GetString("ErrorCodePrefix"),errorCode)}{msg}";
        }

        public void CloseTips() => IsTipsEnable = false;


        /// <summary>
        /// Back targets: panel 0 returns to panel 1 or 2 from _previousIndex and otherwise stays
        /// put; panels 3 and 6 go to sign-up; panels 4 and 5 go to the saved-account list. Panels 1
        /// and 2 never get here, because the IsGoBackVisible check returns first.
        /// </summary>
        public void GoBack()
        {
            if (!IsGoBackVisible) return;
            switch (SelectedIndex)
            {
                case 0:
                    //正常登录
                    if (_previousIndex == 1)
                    {
                        ShowHistoryLoginContainer();
                        break;
                    }

                    if (_previousIndex == 2)
                    {
                        ShowSignUpContainer();
                    }

                    break;
                case 3:
                case 6:
                    ShowSignUpContainer();
                    break;
                case 4:
                case 5:
                    ShowHistoryLoginContainer();
                    break;
            }
        }

        /// <summary>
        /// Takes the item's first language code, or "en" when there is none, and applies it both to
        /// AppManager and to the app-wide primary language override. Both resource contexts are
        /// reset so new strings resolve in that language. A new instance of this page is then
        /// opened with the same Tcs, Callback and current panel. The back stack is cleared so Back
        /// cannot reach the page in the old language.
        /// </summary>
        private void UpdateUiLanguage(UiLanguageItem uiLanguage)
        {
            if (uiLanguage == null || _host == null || CurrentFrame == null) return;
            var language = uiLanguage.LanguageCodes.FirstOrDefault();
            if (string.IsNullOrEmpty(language)) language = "en";
            AppManager.DisplayLanguage = language;
            ApplicationLanguages.PrimaryLanguageOverride = language;
            ResourceContext.GetForCurrentView().Reset();
            ResourceContext.GetForViewIndependentUse().Reset();
            var data = new SignInNavigationParam
            {
                Callback = Callback,
                Tcs = Tcs,
                CurrentFrame = CurrentFrame,
                DisplayIndex = SelectedIndex
            };
            CurrentFrame.Navigate(_host.GetType(), data,new EntranceNavigationTransitionInfo());
            CurrentFrame.BackStack.Clear();
        }

        /// <summary>
        /// Opens the agreement in the system's default handler for the URI, and does nothing before
        /// InitUserAgreement has set it.
        /// </summary>
        public async void ViewAgreement()
        {
            if (string.IsNullOrEmpty(PrivacyUrl)) return;
            await Launcher.LaunchUriAsync(new Uri(PrivacyUrl));
        }

        /// <summary>
        /// Requires finished setup, because the address carries the app token.
        /// </summary>
        public async void ViewUserProfile()
        {
            if (!AppManager.SetupCompletedSuccessfully) return;
            var url = $"https://api.game-portal.example/uc/index?token={AppManager.AppInfo.Token.Id}";
            if (string.IsNullOrEmpty(url)) return;
            await Launcher.LaunchUriAsync(new Uri(url));
        }

        /// <summary>
        /// The lower-cased address is sent with the tracking event before the browser is launched.
        /// </summary>
        public async void ViewForgotPassword()
        {
            var url = "https://api.game-portal.example/sso/forgetpwd";
            await TrackEventManager.TrackEventAsync("press_forgot_pwd_btn", url.ToLower());
            await Launcher.LaunchUriAsync(new Uri(url));
        }

        /// <summary>
        /// IsLoading is the re-entry guard read by SignIn, ContinueSignIn, SignUp and GuestLogin.
        /// </summary>
        private void ShowLoading()
        {
            IsLoading = true;
        }

        private void HideLoading()
        {
            IsLoading = false;
        }

        /// <summary>
        /// Ignores clicks on anything but a ThirdLoginInfo and anything before setup completes. A
        /// provider flagged as mobile opens panel 6 in place; any other opens the web login page.
        /// </summary>
        public void ThirdLoginItemClick(object sender, ItemClickEventArgs e)
        {
            if (!(e.ClickedItem is ThirdLoginInfo info)) return;
            if (!AppManager.SetupCompletedSuccessfully) return;
            if (info.IsMobileProvider)
            {
                ShowMobileSignInContainer();
            }
            else
            {
                NavigateToThirdPartyLogin(info);
            }
        }

        private void ShowMobileSignInContainer()
        {
            SelectedIndex = 6;
            CloseTips();
            InitCountryCode();
        }

        /// <summary>
        /// A width or height of 0 falls back to 750 by 450. The provider tag is the part before "_"
        /// only when the Id splits into exactly two parts: "abc_def" gives "abc", while "abc" and
        /// "a_b_c" are used whole. Without a CurrentFrame only the press event is tracked and no
        /// navigation happens. Tcs and Callback go with the parameter so ThirdLoginPage can
        /// complete the same result.
        /// </summary>
        private async void NavigateToThirdPartyLogin(ThirdLoginInfo thirdLoginInfo)
        {
            var providerName = thirdLoginInfo.Id;
            var width = thirdLoginInfo.Width == 0 ? 750 : thirdLoginInfo.Width;
            var height = thirdLoginInfo.Height == 0 ? 450 : thirdLoginInfo.Height;
            var parts = thirdLoginInfo.Id.Split('_');
            if (parts.Length == 2)
            {
                providerName = parts[0];
            }
            await TrackEventManager.TrackEventAsync("press_third_login_btn", providerName);
            var providerUrl = $"https://api.game-portal.example/thirdlogin/index?flag=1&tag={providerName}&token={AppManager.AppInfo.Token.Id}";
            if (CurrentFrame != null)
            {
                await TrackEventManager.TrackEventAsync("third_login_start");
                var data = new ThirdLoginNavigationParam
                {
                    Callback = Callback,
                    Tcs = Tcs,
                    CurrentFrame = CurrentFrame,
                    Url = providerUrl,
                    Height = height,
                    Width = width,
                };
                CurrentFrame.Navigate(typeof(ThirdLoginPage), data, new EntranceNavigationTransitionInfo());
            }
        }
    }
}
