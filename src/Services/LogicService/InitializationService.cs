/*
 * Builds and sends four platform requests (app registration, marketing and push data, channel id
 * and UI language) and turns their replies into results or shared state. Each public method
 * creates a normal transport, tags it with a command constant, fills its parameters and signs it.
 * The constructor binds each constant to a parser, which MService.ProcessResult finds by that tag.
 * ParseInitialize reads the XML registration reply into AppManager, AuthenticationManager2 and
 * PaymentManager2. ParseResult reads the shared XML result form, and ParseInitLan reads a JSON
 * reply.
 */
using System.Xml.Serialization;

namespace SeldaLor.Services.LogicService
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using global::Windows.ApplicationModel;
    using SeldaLor.Models;
    using SeldaLor.Services.Apis;
    using SeldaLor.Services.Core;
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.Transport;
    using SeldaLor.Utilities;
    using System.Runtime.Serialization.Json;
    using AppInfo = SeldaLor.Models.AppInfo;

    internal class InitializationService : MService
    {
        private const string INIT = "INIT";
        private const string INITMARKET = "INITMARKET";
        private const string INITCID = "INITCID";
        private const string INITLAN = "INITLAN";

        /// <summary>
        /// Binds each command tag to its parser in MService's static table. INITMARKET and INITCID
        /// share ParseResult, so both replies are read as FormattedResult.
        /// </summary>
        public InitializationService()
        {
            RegisterCommand(INIT, ParseInitialize);
            RegisterCommand(INITMARKET, ParseResult);
            RegisterCommand(INITCID, ParseResult);
            RegisterCommand(INITLAN, ParseInitLan);
        }

        /// <summary>
        /// Registration request: sends the app key with device, screen, app and user details, then
        /// returns whatever result the transport produces. Unlike the other requests here, it adds
        /// no token. TryAddTokenParameter later reads the token id from the AppInfo that
        /// ParseInitialize stores.
        /// </summary>
        public async Task<ServiceResult> InitializeAsync(MInitialization sender, string appKey)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = INIT;
            transport.Path = "init";
            transport.Parameters.Add("key", appKey);
            // This is awaited before the view width, height and scale factor are read below, so
            // those values are taken after screen info has been initialised.
            await DeviceInfo.InitialScreenInfo();
            // Invariant culture keeps the decimal separator a dot whatever the device locale. For
            // a fractional value such as 1.5 this sends "1.5", not "1,5".
            transport.Parameters.Add("viewwidth", DeviceInfo.Info.ViewWidth.ToString(CultureInfo.InvariantCulture));
            transport.Parameters.Add("viewheight", DeviceInfo.Info.ViewHeight.ToString(CultureInfo.InvariantCulture));
            transport.Parameters.Add("scalefactor", DeviceInfo.Info.ScaleFactor.ToString(CultureInfo.InvariantCulture));
            transport.Parameters.Add("deviceid", DeviceInfo.Info.DeviceId);
            transport.Parameters.Add("sdkversion", DeviceInfo.Info.SdkVersion);
            transport.Parameters.Add("osname", DeviceInfo.Info.OsName);
            transport.Parameters.Add("osversion", DeviceInfo.Info.OsVersion);
            transport.Parameters.Add("appversion", DeviceInfo.Info.AppVersion);
            transport.Parameters.Add("appurl", DeviceInfo.Info.AppUrl);
            transport.Parameters.Add("appplatformversion", DeviceInfo.Info.AppPlatformVersion);
            transport.Parameters.Add("devicename", DeviceInfo.Info.DeviceName);
            transport.Parameters.Add("devicefirmwareversion", DeviceInfo.Info.DeviceFirmwareVersion);
            transport.Parameters.Add("devicehardwareversion", DeviceInfo.Info.DeviceHardwareVersion);
            transport.Parameters.Add("devicemanufacturer", DeviceInfo.Info.DeviceManufacturer);
            transport.Parameters.Add("appuid", Package.Current.Id.FamilyName);
            transport.Parameters.Add("tickcount", DeviceInfo.Info.TickCount.ToString());
            // devicetag and devicesign are always sent, with empty values.
            transport.Parameters.Add("devicetag", string.Empty);
            transport.Parameters.Add("devicesign", string.Empty);
            // bool.ToString() yields "True" or "False", with a capital first letter.
            transport.Parameters.Add("isdebug", DeviceInfo.Info.IsDebug.ToString());
            transport.Parameters.Add("region", DeviceInfo.Info.Region);
            transport.Parameters.Add("language", DeviceInfo.Info.UiLanguage);
            transport.Parameters.Add("userid", AuthenticationManager2.CacheUserData.User);
            transport.Parameters.Add("sdkflag", DeviceInfo.Info.Sdkflag);
            // In every request builder in this class, the sign is added after all other
            // parameters.
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }
        /// <summary>
        /// Deserialises the XML reply as AppInfo and publishes it to the shared managers. The
        /// returned ServiceResult is always a fresh one, and empty or non-string input changes no
        /// state. XmlSerializer errors propagate to MService.ProcessResult, which turns them into a
        /// ParseJsonError result.
        /// </summary>
        private ServiceResult ParseInitialize(MTransport transport, object target)
        {
            var result = new ServiceResult();
            string content = target as string;
            if (!String.IsNullOrEmpty(content))
            {
                var serializer = new XmlSerializer(typeof(AppInfo));
                using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
                {
                    if (serializer.Deserialize(stream) is AppInfo appInfo)
                    {
                        AppManager.AppInfo = appInfo;
                        // This is copied even when appInfo.UserInfo is null, replacing any earlier
                        // value.
                        AuthenticationManager2.UserInfo = appInfo.UserInfo;
                        if (appInfo.Assets != null)
                        {
                            // A missing Assets element leaves the previous asset list in place and
                            // fires no event.
                            PaymentManager2.AssetsList = appInfo.Assets.ToList();
                            PaymentManager2.FireAssetsChangedEvent(1);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Marketing request: sends advertising, package and store identifiers plus the device's
        /// push URI. The token is added only when TryAddTokenParameter finds setup completed and a
        /// token present.
        /// </summary>
        public async Task<ServiceResult> InitializeMarketAsync(MInitialization sender, string appKey)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = INITMARKET;
            transport.Path = "initmarketing";
            transport.Parameters.Add("appkey", appKey);
            transport.Parameters.Add("deviceid", DeviceInfo.Info.DeviceId);
            transport.Parameters.Add("advertisingid", DeviceInfo.Info.AdvertisingId);
            transport.Parameters.Add("sdkflag", DeviceInfo.Info.Sdkflag);
            transport.Parameters.Add("packagename", DeviceInfo.Info.PackageName);
            transport.Parameters.Add("ashwid", DeviceInfo.Info.Ashwid);
            transport.Parameters.Add("msappid", DeviceInfo.Info.AppId);
            transport.Parameters.Add("packageversion", DeviceInfo.Info.Packageversion);
            // The push URI is awaited before the token and sign are added, so the sign still comes
            // last.
            string pushUri = await PushNotificationHelper.GetPushUriAsync();
            transport.Parameters.Add("pushuri", pushUri);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Sends the channel id passed in. The reply goes through ParseResult, as the marketing
        /// reply does.
        /// </summary>
        public async Task<ServiceResult> InitializeCidAsync(MInitialization sender, string cid)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = INITCID;
            transport.Path = "initcid";
            transport.Parameters.Add("cid", cid);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Reads the shared XML result form. Empty input returns a fresh result with nothing set.
        /// </summary>
        private ServiceResult ParseResult(MTransport transport, object target)
        {
            var result = new ServiceResult();
            var content = target as string;
            if (!string.IsNullOrEmpty(content))
            {
                var serializer = new XmlSerializer(typeof(FormattedResult));
                using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
                {
                    if (serializer.Deserialize(stream) is FormattedResult formattedResult)
                    {
                        // A Result of "success" in any letter case gives ErrorCode 0; otherwise
                        // ErrCode is parsed. For example, Result "fail" with ErrCode "1002" gives
                        // 1002. A non-numeric ErrCode makes int.Parse throw, which ProcessResult
                        // turns into a ParseJsonError result.
                        result.ErrorCode = formattedResult.Result.ToLower() == "success" ? 0 : int.Parse(formattedResult.ErrCode);
                        result.ErrorMessage = formattedResult.ErrMsg;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sends the current UI language. The reply is JSON, unlike the XML replies of the other
        /// requests here.
        /// </summary>
        public async Task<ServiceResult> InitLanguage(MInitialization sender)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = INITLAN;
            transport.Path = "initlanguage_1_1";
            transport.Parameters.Add("language", DeviceInfo.Info.UiLanguage);
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        /// <summary>
        /// Reads the JSON reply as InitLanguageInfo and returns Data in Tag only when Code is "0".
        /// For any other code, the result comes back with no Tag and no error set here.
        /// </summary>
        private ServiceResult ParseInitLan(MTransport transport, object target)
        {
            var result = new ServiceResult();
            var content = target as string;
            if (!string.IsNullOrEmpty(content))
            {
                var serializer = new DataContractJsonSerializer(typeof(InitLanguageInfo));
                using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
                {              
                    if (serializer.ReadObject(stream) is InitLanguageInfo languageInfo)
                    {
                        if (languageInfo.Code == "0")
                            result.Tag = languageInfo.Data;
                    }
                }
            }
            return result;
        }

    }
}
