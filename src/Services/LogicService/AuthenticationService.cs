/*
 * Wraps the user-account endpoints (sign-in, sign-out, sign-up, profile, verification codes, phone
 * or email binding, new-account lookup, binding query and rating) as async calls over MTransport,
 * each paired with a parser that turns the reply into a ServiceResult. Each public method builds a
 * Normal transport and sets the caller as Sender, a relative Path and a ParseCommand key. It then
 * adds its own parameters, then the token and sign parameters, and awaits RequestAsync. The
 * constructor registers one parser under each of those keys, so a reply is handled by the parser
 * registered for the request's ParseCommand. Most parsers deserialize an XML string into a model
 * type, the two rating parsers read the raw text, and only ParseUserInfo writes shared state, the
 * static AuthenticationManager2.UserInfo.
 */
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace SeldaLor.Services.LogicService
{
    /// <summary>
    /// 用户认证服务。
    /// </summary>
    class AuthenticationService : MService
    {
        #region ParseCommand常量

        /// <summary>
        /// 登入。
        /// </summary>
        private const string SIGNIN = "SIGNIN";

        /// <summary>
        /// 登出。
        /// </summary>
        private const string SIGNOUT = "SIGNOUT";

        /// <summary>
        /// 登入注册。
        /// </summary>
        private const string NORMALSIGNUP = "NORMALSIGNUP";

        /// <summary>
        /// 手机登入注册。
        /// </summary>
        private const string PHONESIGNUP = "PHONESIGNUP";

        /// <summary>
        /// 获取用户配置信息。
        /// </summary>
        private const string USERPROFILE = "USERPROFILE";

        /// <summary>
        /// 获取是否允许绑定。
        /// </summary>
        private const string ALLOWREGISTER = "ALLOWREGISTER";

        /// <summary>
        /// 获取验证码。
        /// </summary>
        private const string GETCODE = "GETCODE";

        /// <summary>
        /// 绑定手机 - 获取验证码。
        /// </summary>
        private const string GETCODEINBINDPHONE = "GETCODEINBINDPHONE";

        /// <summary>
        /// 绑定邮箱 - 获取验证码。
        /// </summary>
        private const string GETCODEINBINDEMAIL = "GETCODEINBINDEMAIL";

        /// <summary>
        /// 绑定手机并免登。
        /// </summary>
        private const string BINDPHONEANDSIGNIN = "BINDPHONEANDSIGNIN";

        /// <summary>
        /// 绑定邮箱并免登。
        /// </summary>
        private const string BINDEMAILANDSIGNIN = "BINDEMAILANDSIGNIN";

        /// <summary>
        /// 获取新账号模式。
        /// </summary>
        private const string NEWACCOUNT = "NEWACCOUNT";

        /// <summary>
        /// 查询绑定。
        /// </summary>
        private const string QUERYBINDING = "QUERYBINDING";

        /// <summary>
        /// 提交评价。
        /// </summary>
        private const string RATINGREVIEW = "RATINGREVIEW";

        /// <summary>
        /// 评价显示。
        /// </summary>
        private const string ISRATINGREVIEW = "ISRATINGREVIEW";

        #endregion ParseCommand常量

        /// <summary>
        /// Maps each command key to its parser; several keys share one parser because their replies
        /// come back in the same model type.
        /// </summary>
        public AuthenticationService()
        {
            // The five account commands all answer with a UserInfo document, so each goes to
            // ParseUserInfo; a new command whose key is not registered here has no parser under
            // its ParseCommand.
            RegisterCommand(SIGNIN, ParseUserInfo);
            RegisterCommand(SIGNOUT, ParseUserInfo);
            RegisterCommand(NORMALSIGNUP, ParseUserInfo);
            RegisterCommand(PHONESIGNUP, ParseUserInfo);
            RegisterCommand(USERPROFILE, ParseUserInfo);
            // ALLOWREGISTER alone uses ParseResult, which reduces a SimpleResult to either Success
            // or OtherProblem.
            RegisterCommand(ALLOWREGISTER, ParseResult);
            RegisterCommand(GETCODE, ParseGetCode);
            // The four binding commands share ParseFormattedResult, which keeps the server's own
            // numeric error code on failure instead of collapsing it to OtherProblem.
            RegisterCommand(GETCODEINBINDPHONE, ParseFormattedResult);
            RegisterCommand(GETCODEINBINDEMAIL, ParseFormattedResult);
            RegisterCommand(BINDPHONEANDSIGNIN, ParseFormattedResult);
            RegisterCommand(BINDEMAILANDSIGNIN, ParseFormattedResult);
            RegisterCommand(NEWACCOUNT, ParseNewAccount);
            RegisterCommand(QUERYBINDING, ParseQueryBinding);
            RegisterCommand(RATINGREVIEW, ParseRating);
            RegisterCommand(ISRATINGREVIEW, ParseIsRating);
        }

        #region 登录

        /// <summary>
        /// 使用账号登录，登录后需要使用MUserSession获取UserInfo。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="account">账号。</param>
        /// <param name="password">密码。</param>
        /// <returns>返回结果（true：登录成功。false：登录失败。）</returns>
        public async Task<ServiceResult> SignInAsync(MAuthentication sender, string account, string password)
        {
            // The password never leaves this method as typed: SecurityHelper.Md5Hash is applied
            // first, and NormalSignUpAsync hashes the same way, so both paths send the same form
            // of the password. The user data is not in the returned result; ParseUserInfo stores
            // it on AuthenticationManager2 as a side effect.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = SIGNIN;
            transport.Path = "user/signin";
            transport.Parameters.Add("account", account);
            transport.Parameters.Add("password", SecurityHelper.Md5Hash(password));
            // As in every request method here, the token and sign parameters are added only after
            // all endpoint-specific parameters are in place.
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 登出。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> SignOutAsync(MAuthentication sender)
        {
            // Sends nothing beyond token and sign; its reply still goes through ParseUserInfo, so
            // a non-empty UserInfo document in the reply would replace the stored user.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = SIGNOUT;
            transport.Path = "user/signout";
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 账号注册。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="account">账号。</param>
        /// <param name="password">密码。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> NormalSignUpAsync(MAuthentication sender, string account, string password)
        {
            // Same shape as SignInAsync against the sign-up path, including the hashed password.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = NORMALSIGNUP;
            transport.Path = "user/normalsignup";
            transport.Parameters.Add("account", account);
            transport.Parameters.Add("password", SecurityHelper.Md5Hash(password));
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 手机注册。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="phone">手机号。</param>
        /// <param name="code">验证码。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> PhoneSignUpAsync(MAuthentication sender, string phone, string code)
        {
            // Phone sign-up sends the number under "phonenumber", the same key GetCodeAsync uses,
            // together with the verification code.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = PHONESIGNUP;
            transport.Path = "user/phonesignup";
            transport.Parameters.Add("phonenumber", phone);
            transport.Parameters.Add("code", code);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 获取用户配置信息。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> GetUserProfileAsync(MAuthentication sender)
        {
            // Fetches the profile from "user/current" with no parameters of its own; the parsed
            // UserInfo replaces the stored one.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = USERPROFILE;
            transport.Path = "user/current";
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Deserializes the reply as UserInfo and, when that succeeds, stores it and only then
        /// calls DetectType. The returned ServiceResult is always a new one whose fields this
        /// method never sets, whether or not anything was parsed. A non-string or empty target
        /// leaves the stored user untouched, and malformed XML makes XmlSerializer.Deserialize
        /// throw, which nothing here catches.
        /// </summary>
        private ServiceResult ParseUserInfo(MTransport transport, object target)
        {
            var result = new ServiceResult();
            if (target is string xml)
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    var xmlSerializer = new XmlSerializer(typeof(UserInfo));
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                    {
                        if (xmlSerializer.Deserialize(stream) is UserInfo userInfo)
                        {
                            // This is a static assignment, so every reader of
                            // AuthenticationManager2.UserInfo sees the latest user from any of the
                            // five account commands.
                            AuthenticationManager2.UserInfo = userInfo;
                            AuthenticationManager2.DetectType();
                        }
                    }
                }
            }
            return result;
        }
        #endregion 登录

        #region 注册流程

        /// <summary>
        /// 获取是否允许注册。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> AllowRegisterAsync(MAuthentication sender)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = ALLOWREGISTER;
            transport.Path = "user/allowRegister";
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Result is compared after ToLower, so "Success" or "SUCCESS" becomes MErrorCode.Success
        /// while any other text, such as "fail", becomes OtherProblem; ErrMsg is copied either way.
        /// An empty or non-string target returns the untouched new result.
        /// </summary>
        private ServiceResult ParseResult(MTransport transport, object target)
        {
            var result = new ServiceResult();
            if (target is string xml)
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    var xmlSerializer = new XmlSerializer(typeof(SimpleResult));
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                    {
                        if (xmlSerializer.Deserialize(stream) is SimpleResult simpleResult)
                        {
                            result.ErrorCode = simpleResult.Result.ToLower() == "success" ? (int)MErrorCode.Success : (int)MErrorCode.OtherProblem;
                            result.ErrorMessage = simpleResult.ErrMsg;
                        }
                    }
                }
            }
            return result;
        }

        #endregion 注册流程

        #region 获取验证码

        /// <summary>
        /// 获取验证码。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="phone">手机号。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> GetCodeAsync(MAuthentication sender, string phone)
        {
            // The number goes under "phonenumber" here, while the bind-phone code request uses
            // "tel"; each key has to match its own path, so they are not interchangeable.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = GETCODE;
            transport.Path = "user/getcode";
            transport.Parameters.Add("phonenumber", phone);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Unlike ParseResult, success here is the text "true" in any case: "True" gives Success
        /// and "false" gives OtherProblem. No error message is copied, so a failed result carries
        /// only the code.
        /// </summary>
        private ServiceResult ParseGetCode(MTransport transport, object target)
        {
            var result = new ServiceResult();
            if (target is string xml)
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    var xmlSerializer = new XmlSerializer(typeof(CodeResult));
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                    {
                        if (xmlSerializer.Deserialize(stream) is CodeResult operationResult)
                        {
                            result.ErrorCode = operationResult.Result.ToLower() == "true" ? (int)MErrorCode.Success : (int)MErrorCode.OtherProblem;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 绑定手机 - 获取验证码。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="phone">手机号。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> GetCodeInBindPhoneAsync(MAuthentication sender, string phone)
        {
            // Sends the number as "tel" with a fixed "flag" of "1"; the reply is read by
            // ParseFormattedResult, not by ParseGetCode.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = GETCODEINBINDPHONE;
            transport.Path = "user/sendIdentiCode/bind";
            transport.Parameters.Add("tel", phone);
            transport.Parameters.Add("flag", "1");
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 绑定邮箱 - 获取验证码。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="email">邮箱帐号。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> GetCodeInBindEmailAsync(MAuthentication sender, string email)
        {
            // Email counterpart of GetCodeInBindPhoneAsync with the same fixed flag and the same
            // reply parser.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = GETCODEINBINDEMAIL;
            transport.Path = "user/sendIdentiEmail/bindEmailSave";
            transport.Parameters.Add("email", email);
            transport.Parameters.Add("flag", "1");
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        #endregion 获取验证码

        #region 绑定并免登

        /// <summary>
        /// 绑定手机并免登。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="phone">手机号。</param>
        /// <param name="code">验证码。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> BindPhoneAndSignInAsync(MAuthentication sender, string phone, string code)
        {
            // Sends the number and code; ParseFormattedResult only sets error code and message, so
            // this call does not update AuthenticationManager2.UserInfo.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = BINDPHONEANDSIGNIN;
            transport.Path = "user/bindTelSDK";
            transport.Parameters.Add("phonenumber", phone);
            transport.Parameters.Add("code", code);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// 绑定邮箱并免登。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="email">邮箱地址。</param>
        /// <param name="code">验证码。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> BindEmailAndSignInAsync(MAuthentication sender, string email, string code)
        {
            // Email counterpart of BindPhoneAndSignInAsync; it also leaves the stored UserInfo
            // unchanged.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = BINDEMAILANDSIGNIN;
            transport.Path = "user/bindEmailSaveSDK";
            transport.Parameters.Add("email", email);
            transport.Parameters.Add("code", code);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// When Result is "success" in any case, ErrorCode becomes MErrorCode.Success and ErrCode
        /// is not read; otherwise ErrCode is parsed as an integer, so "1003" yields ErrorCode 1003.
        /// On that path ErrCode must be plain integer text, because int.Parse throws on anything
        /// else, including null. ErrMsg is copied in both cases.
        /// </summary>
        private ServiceResult ParseFormattedResult(MTransport transport, object target)
        {
            var result = new ServiceResult();
            if (target is string xml)
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    var xmlSerializer = new XmlSerializer(typeof(FormattedResult));
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                    {
                        if (xmlSerializer.Deserialize(stream) is FormattedResult formattedResult)
                        {
                            result.ErrorCode = formattedResult.Result.ToLower() == "success" ? (int)MErrorCode.Success : int.Parse(formattedResult.ErrCode);
                            result.ErrorMessage = formattedResult.ErrMsg;
                        }
                    }
                }
            }
            return result;
        }

        #endregion 绑定并免登

        #region 获得账号及查询绑定

        /// <summary>
        /// 获取新账号模式。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> GetNewAccountAsync(MAuthentication sender)
        {
            // Sends only token and sign; the account comes back through ParseNewAccount.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = NEWACCOUNT;
            transport.Path = "user/getNewAccount";
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Returns the deserialized NewAccountInfo in Tag without inspecting it. ErrorCode is never
        /// set, so an empty or non-string reply shows only as Tag not being assigned.
        /// </summary>
        private ServiceResult ParseNewAccount(MTransport transport, object target)
        {
            var result = new ServiceResult();
            if (target is string xml)
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    var xmlSerializer = new XmlSerializer(typeof(NewAccountInfo));
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                    {
                        if (xmlSerializer.Deserialize(stream) is NewAccountInfo userAccount)
                        {
                            result.Tag = userAccount;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 查询绑定信息。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="account">账号。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> QueryBindingAsync(MAuthentication sender, string account)
        {
            // Queries "user/userinfo" for the given account; its reply is parsed into
            // UserBindingInfo, not UserInfo, so the stored user is not touched.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = QUERYBINDING;
            transport.Path = "user/userinfo";
            transport.Parameters.Add("account", account);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Same pattern as ParseNewAccount: the UserBindingInfo goes into Tag, and ErrorCode is
        /// never set.
        /// </summary>
        private ServiceResult ParseQueryBinding(MTransport transport, object target)
        {
            var result = new ServiceResult();
            if (target is string xml)
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    var xmlSerializer = new XmlSerializer(typeof(UserBindingInfo));
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                    {
                        if (xmlSerializer.Deserialize(stream) is UserBindingInfo queryBinding)
                        {
                            result.Tag = queryBinding;
                        }
                    }
                }
            }
            return result;
        }

        #endregion 获得账号及查询绑定

        #region 评价

        /// <summary>
        /// 提交评价。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="appKey">游戏key。</param>
        /// <param name="userId">用户ID。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> RatingReviewAsync(MAuthentication sender, string appKey, string userId)
        {
            // The user id is sent under "customerkey" and the app key under "appkey";
            // IsRatingReviewAsync uses the same two keys.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = RATINGREVIEW;
            transport.Path = "user/ratingReview";
            transport.Parameters.Add("appkey", appKey);
            transport.Parameters.Add("customerkey", userId);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Reads the reply as plain text, not XML: exact, case-sensitive "success" keeps the new
        /// default result, and any other non-empty text replaces it with
        /// ErrorHandler.MakeErrorResult(TargetNotFound). An empty or non-string reply also keeps
        /// the default result, the same outcome as "success".
        /// </summary>
        private ServiceResult ParseRating(MTransport transport, object target)
        {
            var result = new ServiceResult();
            if (target is string message && !string.IsNullOrEmpty(message))
            {
                if (message != "success")
                {
                    result = ErrorHandler.MakeErrorResult((int)MErrorCode.TargetNotFound);
                }
            }
            return result;
        }

        /// <summary>
        /// 评价显示。
        /// </summary>
        /// <param name="sender">发送者。</param>
        /// <param name="appKey">游戏key。</param>
        /// <param name="userId">用户ID。</param>
        /// <returns>返回结果</returns>
        public async Task<ServiceResult> IsRatingReviewAsync(MAuthentication sender, string appKey, string userId)
        {
            // Same parameters as RatingReviewAsync on a different path; the reply is expected as
            // integer text.
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = ISRATINGREVIEW;
            transport.Path = "user/isRatingReview";
            transport.Parameters.Add("appkey", appKey);
            transport.Parameters.Add("customerkey", userId);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Tag always ends up holding an int: "1" gives 1 and "-2" gives -2, while empty text, a
        /// non-string target or text such as "yes" gives 0. A genuine 0 therefore looks the same as
        /// a failed parse, and ErrorCode is never set.
        /// </summary>
        private ServiceResult ParseIsRating(MTransport transport, object target)
        {
            var result = new ServiceResult();
            // The && chain stops at the first false test, so int.TryParse only runs on a non-empty
            // string.
            if (target is string message && !string.IsNullOrEmpty(message) && int.TryParse(message, out int code))
            {
                result.Tag = code;
            }
            else
            {
                result.Tag = 0;
            }
            return result;
        }

        #endregion 评价
    }
}
