/*
 * Wraps the authentication API's sign-in, sign-up, sign-out, verification-code and binding calls
 * as Windows Runtime async operations, and keeps an encrypted list of recently used accounts. Each
 * wrapper runs its API call on the thread pool. On success, password sign-in and username sign-up
 * pass the current user id, account and password to UpdateCacheUserId, which reloads the cache
 * file and rewrites it with that account moved to the front. The cache is held in CacheUserData
 * and in one file in the app's local folder; Init loads that file, and until then CacheUserData
 * holds a freshly constructed UserCache. UI work (the sign-in popup and the overwrite prompt) is
 * posted through DispatcherHelper and brought back to the caller with a TaskCompletionSource.
 */
using SeldaLor.Controls.User;
using SeldaLor.Models;
using UserCache = SeldaLor.Models.CacheUserData;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.DataProtection;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Popups;
using AuthenticationApi = SeldaLor.Services.Apis.MAuthentication;

namespace SeldaLor
{

    internal sealed class AuthenticationManager2 : IAuthenticationManagerClass
    {
        /// <summary>
        /// Runs LoadUserFromCacheAsync and returns it as a Windows Runtime action, so callers can
        /// await until CacheUserData reflects the stored file.
        /// </summary>
        internal static IAsyncAction Init()
        {
            return LoadUserFromCacheAsync().AsAsyncAction();
        }

        /// <summary>
        /// 打开登陆UI
        /// </summary>
        public static IAsyncOperation<ServiceResult> AuthenticateAsync()
        {
            // The returned operation completes only when something sets a result on this source,
            // which is handed to the popup. Creating the popup alone does not complete it.
            var tcs = new TaskCompletionSource<ServiceResult>();
            // The popup must be created on the UI thread, so its creation is posted through the
            // dispatcher while the caller gets the pending task at once.
            DispatcherHelper.SafeInvoke(async () =>
            {
                await TrackEventManager.TrackEventAsync("open_auth_ui");

                new SignInPopupWindow() { Tcs = tcs, IsOpen = true };
            });
            return tcs.Task.AsAsyncOperation();
        }

        /// <summary>
        /// 账号密码登录
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> SignInAsync(string account, string password)
        {
            // The API call runs on the thread pool, and ConfigureAwait(false) keeps the
            // continuation, including the cache update, off the UI thread. The other wrappers
            // below follow the same pattern.
            return Task.Run(async () =>
            {
                var result = await new AuthenticationApi().SignInAsync(account, password).ConfigureAwait(false);
                if (result.ReturnValue)
                {
                    // UserInfo.Id is read only after the call reports success. UpdateCacheUserId
                    // is async void, so the result is returned without waiting for the cache write
                    // to finish.
                    UpdateCacheUserId(UserInfo.Id, account, password);
                }

                return result;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 注销
        /// </summary>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> SignOutAsync()
        {
            return Task.Run(async () =>
            {
                var result = await new AuthenticationApi().SignOutAsync().ConfigureAwait(false);
                // Assets are dropped only when sign-out succeeded. The null-conditional skips the
                // clear when AssetsList is null.
                if (result.ReturnValue)
                {
                    PaymentManager2.AssetsList?.Clear();
                }

                return result;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 用户名密码注册
        /// </summary>
        /// <param name="account">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> NormalSignUpAsync(string account, string password)
        {
            return Task.Run(async () =>
            {
                var result = await new AuthenticationApi().NormalSignUpAsync(account, password).ConfigureAwait(false);
                if (result.ReturnValue)
                {
                    // Same caching step as password sign-in, so a newly registered account goes to
                    // the front of the recent-accounts list.
                    UpdateCacheUserId(UserInfo.Id, account, password);
                }

                return result;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 手机号、验证码注册
        /// </summary>
        /// <param name="phone">用户名,对应手机号</param>
        /// <param name="code">验证码</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> PhoneSignUpAsync(string phone, string code)
        {
            return Task.Run(async () =>
            {
                // Unlike the other sign-up path, a successful phone sign-up is returned without
                // touching the account cache.
                return await new AuthenticationApi().PhoneSignUpAsync(phone, code).ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 用户信息 根据token
        /// </summary>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> GetUserProfileAsync()
        {
            return Task.Run(async () =>
            {
                return await new AuthenticationApi().GetUserProfileAsync().ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 配置注册 
        /// </summary>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> AllowRegisterAsync()
        {
            return Task.Run(async () =>
            {
                return await new AuthenticationApi().AllowRegisterAsync().ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 账号注册 获取验证码
        /// </summary>
        /// <param name="phone">用户名,对应手机号</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> GetCodeAsync(string phone)
        {
            return Task.Run(async () =>
            {
                return await new AuthenticationApi().GetCodeAsync(phone).ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 绑定时 获取验证码
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> GetCodeInBindPhoneAsync(string phone)
        {
            return Task.Run(async () =>
            {
                return await new AuthenticationApi().GetCodeInBindPhoneAsync(phone).ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 绑定时 获取验证码
        /// </summary>
        /// <param name="email">邮箱</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> GetCodeInBindEmailAsync(string email)
        {
            return Task.Run(async () =>
            {
                return await new AuthenticationApi().GetCodeInBindEmailAsync(email).ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 绑定手机号（登录账号）
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <param name="code">验证码</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> BindPhoneAndSignInAsync(string phone, string code)
        {
            return Task.Run(async () =>
            {
                var result = await new AuthenticationApi().BindPhoneAndSignInAsync(phone, code).ConfigureAwait(false);
                if (result.ReturnValue)
                {
                    // Only the local flag is updated here. Nothing is written to the account cache
                    // for a bind.
                    UserInfo.IsBindPhone = true;
                }

                return result;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 绑定邮箱（登录账号）
        /// </summary>
        /// <param name="email">邮箱</param>
        /// <param name="code">验证码</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> BindEmailAndSignInAsync(string email, string code)
        {
            return Task.Run(async () =>
            {
                var result = await new AuthenticationApi().BindEmailAndSignInAsync(email, code).ConfigureAwait(false);
                if (result.ReturnValue)
                {
                    UserInfo.IsBindEmail = true;
                }

                return result;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 获取新账号
        /// </summary>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> GetNewAccountAsync()
        {
            return Task.Run(async () =>
            {
                return await new AuthenticationApi().GetNewAccountAsync().ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        /// <summary>
        ///  查询是否绑定
        /// </summary>
        /// <param name="account">账号</param>
        /// <returns></returns>
        internal static IAsyncOperation<ServiceResult> QueryBindingAsync(string account)
        {
            return Task.Run(async () =>
            {
                return await new AuthenticationApi().QueryBindingAsync(account).ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        #region 工具

        /// <summary>
        /// Reads the protected file, decrypts it with DataProtectionProvider, decodes it as UTF-8
        /// and deserializes it as XML into CacheUserData. A missing file, a decryption failure or
        /// malformed XML all leave CacheUserData unchanged, because every exception is swallowed.
        /// </summary>
        private static Task LoadUserFromCacheAsync()
        {
            return Task.Run(async () =>
            {
                try
                {
                    var folder = ApplicationData.Current.LocalFolder;

                    if (await folder.TryGetItemAsync(OAuthFile) is StorageFile file)
                    {
                        var bufferProtected = await FileIO.ReadBufferAsync(file);
                        if (bufferProtected is not null)
                        {
                            // Unprotect needs no descriptor; the one used at protect time is
                            // carried inside the protected data.
                            var provider = new DataProtectionProvider();
                            var buffer = await provider.UnprotectAsync(bufferProtected);
                            var text = CryptographicBuffer.ConvertBinaryToString(BinaryStringEncoding.Utf8, buffer);
                            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(UserCache));
                            using var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
                            // CacheUserData is replaced only when deserialization yields a
                            // UserCache, so a null result keeps the previous value.
                            if (serializer.Deserialize(stream) is UserCache cacheUser)
                            {
                                CacheUserData = cacheUser;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 缓存登录账号数据
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="password">密码</param>
        internal static async Task SaveUserToCacheAsync(string account, string password)
        {
            // Moves the account to the front of ComboUsers, caps the list at MaxCacheUserCount,
            // and writes the whole cache back encrypted. Errors are swallowed, so callers cannot
            // tell whether the write happened.
            await Task.Run(async () =>
            {
                try
                {
                    var folder = ApplicationData.Current.LocalFolder;
                    if ((await folder.TryGetItemAsync(OAuthFile)) is StorageFile file)
                    {
                        await file.DeleteAsync();
                    }

                    // This also overwrites any user id set just before, so the stored id is always
                    // UserInfo.Id at save time.
                    CacheUserData.User = UserInfo.Id;
                    var cachedAccounts = CacheUserData.ComboUsers.ToList();
                    // Null entries are skipped, and the match is an exact, case-sensitive string
                    // comparison on Account.
                    var oldAccount = cachedAccounts.FirstOrDefault(t => t is not null && t.Account == account);
                    if (oldAccount is not null)
                    {
                        cachedAccounts.Remove(oldAccount);
                    }
                    // The newest account goes to index 0, which makes the last element the oldest
                    // one.
                    cachedAccounts.Insert(0, new UserHistoryItem { Account = account, Password = password });
                    // Example: with 10 cached accounts and a new one, the insert makes 11 and
                    // Take(10) drops the oldest. When the account was already present at index 4,
                    // it is removed and reinserted at 0, so the count stays 10 and nothing is
                    // dropped.
                    CacheUserData.ComboUsers = cachedAccounts.Take(MaxCacheUserCount).ToArray();

                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(UserCache));
                    using var writer = new Utf8StringWriter();
                    serializer.Serialize(writer, CacheUserData);

                    // The "LOCAL=user" descriptor ties decryption to the current Windows user, so
                    // the file cannot be read under another account.
                    var provider = new DataProtectionProvider("LOCAL=user");
                    var buffer = CryptographicBuffer.ConvertStringToBinary(writer.ToString(), BinaryStringEncoding.Utf8);

                    var bufferProtected = await provider.ProtectAsync(buffer);
                    // ReplaceExisting covers the case where the earlier delete was skipped or
                    // another write created the file in the meantime.
                    file = await folder.CreateFileAsync(OAuthFile, CreationCollisionOption.ReplaceExisting);
                    await FileIO.WriteBufferAsync(file, bufferProtected);
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Removes one account from ComboUsers and rewrites the encrypted file in the same way as
        /// SaveUserToCacheAsync, but leaves User unchanged. An account that is not in the list
        /// still causes a rewrite with the same contents.
        /// </summary>
        internal static async Task DeleteCacheUserAsync(string account)
        {
            await Task.Run(async () =>
            {
                try
                {
                    var folder = ApplicationData.Current.LocalFolder;
                    if ((await folder.TryGetItemAsync(OAuthFile)) is StorageFile file)
                    {
                        await file.DeleteAsync();
                    }

                    var cachedAccounts = CacheUserData.ComboUsers.ToList();
                    var oldAccount = cachedAccounts.FirstOrDefault(t => t is not null && t.Account == account);
                    if (oldAccount is not null)
                    {
                        cachedAccounts.Remove(oldAccount);
                    }
                    // Removal can only shrink the list, so Take here just keeps the same upper
                    // bound as a save.
                    CacheUserData.ComboUsers = cachedAccounts.Take(MaxCacheUserCount).ToArray();

                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(UserCache));
                    using var writer = new Utf8StringWriter();
                    serializer.Serialize(writer, CacheUserData);

                    var provider = new DataProtectionProvider("LOCAL=user");
                    var buffer = CryptographicBuffer.ConvertStringToBinary(writer.ToString(), BinaryStringEncoding.Utf8);

                    var bufferProtected = await provider.ProtectAsync(buffer);
                    file = await folder.CreateFileAsync(OAuthFile, CreationCollisionOption.ReplaceExisting);
                    await FileIO.WriteBufferAsync(file, bufferProtected);
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// 提示是否覆盖最早缓存的账户
        /// </summary>
        /// <param name="account">新账户</param>
        /// <returns></returns>
        internal static async Task<bool> IsEnableNewCacheUserCount(string account)
        {
            // Returns true without asking when there is no cache, the list has room, the account
            // is already cached (it will only move to the front), or the last slot is null.
            // Otherwise it asks the user before the oldest entry is pushed out.
            if (CacheUserData is null)
            {
                return true;
            }

            // Example: with MaxCacheUserCount 10, a list of 9 returns true, and a list of 10 goes
            // on to the checks below.
            if (CacheUserData.ComboUsers.Length < MaxCacheUserCount)
            {
                return true;
            }

            if (CacheUserData.ComboUsers.Any(t => t?.Account == account))
            {
                return true;
            }

            // Because saves insert at index 0, the last entry is the account that a further save
            // would drop.
            var lastCacheAccount = CacheUserData.ComboUsers.LastOrDefault();

            if (lastCacheAccount is null)
            {
                return true;
            }

            var tcs = new TaskCompletionSource<bool>();
            // MessageDialog must be shown on the UI thread. The TaskCompletionSource carries the
            // button choice back to this method.
            DispatcherHelper.SafeInvoke(async () =>
            {
                var title = ResourceLoaderHelper.GetString("CoverCacheUserTipsTitle");
                var content = string.Format(ResourceLoaderHelper.GetString("CoverCacheUserTipsContent"),lastCacheAccount.Account);

                var confirmTitle = ResourceLoaderHelper.GetString("CoverCacheUserTipsConfirm");
                var cancelTitle = ResourceLoaderHelper.GetString("CoverCacheUserTipsCancel");
                // The confirm command carries id 1 and the cancel command id 0. Only id 1 counts
                // as consent.
                var confirm = new UICommand(confirmTitle, onUICommandInvoked => { }, 1);
                var cancel = new UICommand(cancelTitle, onUICommandInvoked => { }, 0);

                var msgDialog = new MessageDialog(content, title);
                msgDialog.Commands.Add(confirm);
                msgDialog.Commands.Add(cancel);

                var userAction = await msgDialog.ShowAsync();
                // The id is turned into a string and compared with "1", so any result other than
                // the confirm command, including a null id, gives false.
                tcs.SetResult(userAction.Id + string.Empty == "1");
            });
            return await tcs.Task;
        }


        /// <summary>
        /// 1.  更新+缓存 userId
        /// 2.  缓存帐号数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="account"></param>
        /// <param name="psw"></param>
        internal static async void UpdateCacheUserId(string userId, string account, string psw)
        {
            // Nothing is cached while CacheUserData is null. Reloading first makes the save start
            // from the file's contents instead of in-memory changes.
            if (CacheUserData is not null)
            {
                await LoadUserFromCacheAsync().ConfigureAwait(false);
                // SaveUserToCacheAsync sets User again from UserInfo.Id, so this value is kept
                // only when userId equals UserInfo.Id, as it does for the callers in this class.
                CacheUserData.User = userId;
                await SaveUserToCacheAsync(account, psw).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Classifies the signed-in user against the previous id, then records the current id for
        /// the next call. When the id is unchanged, Type is left as it was. Example: previous empty
        /// and current "A" gives New; previous "A" and current "B" gives Change; previous "B" and
        /// current "B" changes nothing.
        /// </summary>
        internal static void DetectType()
        {
            // When nobody is signed in, PreviousUserId is left alone, so a later sign-in is
            // compared with the last signed-in user.
            if (IsSignedIn is false)
            {
                return;
            }
            if (string.IsNullOrEmpty(PreviousUserId))
            {
                UserInfo.Type = UserType.New;
            }
            else if (PreviousUserId != UserInfo.Id)
            {
                UserInfo.Type = UserType.Change;

            }
            PreviousUserId = UserInfo.Id;
        }


        #endregion

        #region 更新数据


        /// <summary>
        /// Name of the single encrypted cache file in the app's local folder. Load, save and delete
        /// all use this file.
        /// </summary>
        private const string OAuthFile = "05C684B7-E422-4BE3-B9FF-CE3474E5F9DC.oauth";

        /// <summary>
        /// Starts as a new instance so that saves before Init have an object to work on.
        /// LoadUserFromCacheAsync replaces it once the file is read.
        /// </summary>
        internal static UserCache CacheUserData { set; get; } = new UserCache();

        /// <summary>
        /// Upper bound on cached accounts. Saves keep at most this many, and
        /// IsEnableNewCacheUserCount uses it to decide when to ask before dropping the oldest.
        /// </summary>
        internal static int MaxCacheUserCount { get; } = 10;


        /// <summary>
        /// False when UserInfo is null or its Id is null or empty.
        /// </summary>
        public static bool IsSignedIn => !string.IsNullOrEmpty(UserInfo?.Id);

        public static UserInfo UserInfo { get; set; }

        /// <summary>
        /// 以前登录的账号Id
        /// </summary>
        internal static string PreviousUserId { get; set; }
        #endregion
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AuthenticationManager2))]
    [global::System.Runtime.InteropServices.Guid("A70FC86B-35F7-4EF4-82F0-AB2101A4A3C6")]
    interface IAuthenticationManagerClass
    {
    }
}
