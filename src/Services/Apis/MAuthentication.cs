/*
 * Wraps the account service's asynchronous operations behind one object whose constructor fixes
 * the Host value. Every method looks up AuthenticationService from MServiceManager at call time
 * and forwards its arguments unchanged, with this instance first, so the service receives the Host
 * along with each request. Each ServiceResult is passed back without being inspected, and nothing
 * here validates, caches or handles errors. The class enforces no call order, so any sequence,
 * such as requesting a code before a phone sign-up or binding, is left to callers and the service.
 */
using SeldaLor.Services.LogicService;
using System;
using System.Threading.Tasks;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.Services.Apis
{
    /// <summary>
    /// Cannot be subclassed, and the Host member assigned below is inherited from AsyncObject.
    /// </summary>
    sealed class MAuthentication : AsyncObject
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MAuthentication()
        {
            // Set once here and never changed in this class, so every forwarded call carries this
            // same value to the service.
            this.Host = "api.example";
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public async Task<ServiceResult> SignInAsync(string account, string password)
        {
            // ConfigureAwait(false) lets the continuation run off the caller's synchronization
            // context, and nothing after it here touches UI. The caller's own await still resumes
            // on its context.
            return await MServiceManager.GetService<AuthenticationService>().SignInAsync(this, account, password).ConfigureAwait(false);
        }

        /// <summary>
        /// 用户退出
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResult> SignOutAsync()
        {
            // Only the instance is passed, and no credentials are needed.
            return await MServiceManager.GetService<AuthenticationService>().SignOutAsync(this).ConfigureAwait(false);
        }

        /// <summary>
        /// 普通用户注册
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public async Task<ServiceResult> NormalSignUpAsync(string account, string password)
        {
            // The argument order matches SignInAsync, and nothing here checks for null or empty
            // input, so such values reach the service as given.
            return await MServiceManager.GetService<AuthenticationService>().NormalSignUpAsync(this, account, password).ConfigureAwait(false);
        }

        /// <summary>
        /// 手机注册
        /// </summary>
        /// <param name="phone">手机号码</param>
        /// <param name="code">短信验证码</param>
        /// <returns></returns>
        public async Task<ServiceResult> PhoneSignUpAsync(string phone, string code)
        {
            // Phone and code are forwarded as raw strings with no format check.
            return await MServiceManager.GetService<AuthenticationService>().PhoneSignUpAsync(this, phone, code).ConfigureAwait(false);
        }

        /// <summary>
        /// 用户资料
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResult> GetUserProfileAsync()
        {
            // GetService runs on every call rather than being cached, so each call uses whatever
            // service the manager returns at that moment.
            return await MServiceManager.GetService<AuthenticationService>().GetUserProfileAsync(this).ConfigureAwait(false);
        }

        /// <summary>
        /// 判断允许注册的允许数
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResult> AllowRegisterAsync()
        {
            // Takes no input beyond the instance, and any answer comes back only inside the
            // ServiceResult.
            return await MServiceManager.GetService<AuthenticationService>().AllowRegisterAsync(this).ConfigureAwait(false);
        }

        /// <summary>
        /// 发送手机注册验证码
        /// </summary>
        /// <param name="phone">手机号码</param>
        /// <returns></returns>
        public async Task<ServiceResult> GetCodeAsync(string phone)
        {
            // Its comment marks this code for registration, while binding uses the two methods
            // that follow, which call separate service methods.
            return await MServiceManager.GetService<AuthenticationService>().GetCodeAsync(this, phone).ConfigureAwait(false);
        }

        /// <summary>
        /// 发送手机绑定验证码
        /// </summary>
        /// <param name="phone">手机号码</param>
        /// <returns></returns>
        public async Task<ServiceResult> GetCodeInBindPhoneAsync(string phone)
        {
            return await MServiceManager.GetService<AuthenticationService>().GetCodeInBindPhoneAsync(this, phone).ConfigureAwait(false);
        } 

        /// <summary>
        /// 发送邮件绑定验证码
        /// </summary>
        /// <param name="email">电子邮件</param>
        /// <returns></returns>
        public async Task<ServiceResult> GetCodeInBindEmailAsync(string email)
        {
            // Has the same shape as GetCodeInBindPhoneAsync but takes an address, and the code it
            // requests pairs with BindEmailAndSignInAsync.
            return await MServiceManager.GetService<AuthenticationService>().GetCodeInBindEmailAsync(this, email).ConfigureAwait(false);
        }

        /// <summary>
        /// 登录绑定手机
        /// </summary>
        /// <param name="phone">手机号码</param>
        /// <param name="code">短信验证码</param>
        /// <returns></returns>
        public async Task<ServiceResult> BindPhoneAndSignInAsync(string phone, string code)
        {
            return await MServiceManager.GetService<AuthenticationService>().BindPhoneAndSignInAsync(this, phone, code).ConfigureAwait(false);
        }

        /// <summary>
        /// 登录绑定电子邮件
        /// </summary>
        /// <param name="email">电子邮件</param>
        /// <param name="code">邮件验证码</param>
        /// <returns></returns>
        public async Task<ServiceResult> BindEmailAndSignInAsync(string email, string code)
        {
            return await MServiceManager.GetService<AuthenticationService>().BindEmailAndSignInAsync(this, email, code).ConfigureAwait(false);
        }

        /// <summary>
        /// 获取新账号
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResult> GetNewAccountAsync()
        {
            // Takes no input, and any account the service produces arrives in the ServiceResult.
            return await MServiceManager.GetService<AuthenticationService>().GetNewAccountAsync(this).ConfigureAwait(false);
        }

        /// <summary>
        /// 查询帐户绑定
        /// </summary>
        /// <param name="account">用户帐户</param>
        /// <returns></returns>
        public async Task<ServiceResult> QueryBindingAsync(string account)
        {
            // The account is passed through as given, so an unknown or empty account is answered
            // by the service, not here.
            return await MServiceManager.GetService<AuthenticationService>().QueryBindingAsync(this, account).ConfigureAwait(false);
        }

        /// <summary>
        /// 产品评论 
        /// </summary>
        /// <param name="appKey">产品标识</param>
        /// <param name="userId">用户标识</param>
        /// <returns></returns>
        public async Task<ServiceResult> RatingReviewAsync(string appKey, string userId)
        {
            // Submits a review, while IsRatingReviewAsync only queries, and both take appKey then
            // userId.
            return await MServiceManager.GetService<AuthenticationService>().RatingReviewAsync(this, appKey, userId).ConfigureAwait(false);
        }

        /// <summary>
        /// 是否已产品评论 
        /// </summary>
        /// <param name="appKey">产品标识</param>
        /// <param name="userId">用户标识</param>
        /// <returns></returns>
        public async Task<ServiceResult> IsRatingReviewAsync(string appKey, string userId)
        {
            return await MServiceManager.GetService<AuthenticationService>().IsRatingReviewAsync(this, appKey, userId).ConfigureAwait(false);
        }
    }
}
