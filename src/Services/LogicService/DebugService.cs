/*
 * Sends two kinds of debug traffic to the backend with transport logging turned off: a named event
 * marker and a block of error log text. Each public method fills a normal transport with a path, a
 * parse key registered in the constructor and a token built from device and app identifiers, then
 * awaits the request. Both registered parsers return a fresh ServiceResult whatever the response
 * contains, so callers get back only what the transport itself reports.
 */
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using static SeldaLor.Utilities.DeviceInfo;
using System;
using System.Threading.Tasks;

namespace SeldaLor.Services.LogicService
{
    class DebugService : global::SeldaLor.Services.Core.MService
    {
        const string EVENTPOINT = "EVENTPOINT";

        const string UPLOADLOGS = "UPLOADLOGS";

        public DebugService()
        {
            RegisterCommand(EVENTPOINT, ParseSetEventPoint);

            RegisterCommand(UPLOADLOGS, ParseUploadLogs);
        }

        public async Task<ServiceResult> SetEventPointAsync(global::SeldaLor.Services.Apis.MDebugLog sender, string eventName)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);

            // The marker token joins device id, app key and test version with fixed labels. For
            // example, "d1", "k1" and "2" give "d1_Appkey:k1_Testversion=2".
            var token = $"{Info.DeviceId}_Appkey:{AppManager.AppKey}_Testversion={DebugManager.TestVersion}";

            transport.EnableLog = false;
            transport.Sender = sender;
            transport.ParseCommand = EVENTPOINT;
            transport.Path = "error/log";
            transport.Parameters.Add("token", token);
            // The event name travels as the flag parameter; no sign or token parameter is added to
            // this request.
            transport.Parameters.Add("flag", eventName);

            return await transport.RequestAsync();
        }

        ServiceResult ParseSetEventPoint(MTransport transport, object target)
        {
            var result = new ServiceResult();

            if (target is string text && !string.IsNullOrEmpty(text))
            {

            }

            return result;
        }

        public async Task<ServiceResult> UploadLogsAsync(global::SeldaLor.Services.Apis.MDebugLog sender, string logs)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);

            // The query token joins the token id and device id with no separator, so "t9" and "d1"
            // give "t9d1". The content token further down carries the token id alone.
            var token = $"{AppManager.AppInfo.Token.Id}{Info.DeviceId}";

            transport.EnableLog = false;
            transport.Method = "Post";
            transport.Sender = sender;
            transport.ParseCommand = UPLOADLOGS;
            transport.Path = "error/debug";
            transport.Parameters.Add("token", token);
            transport.Parameters.Add("appkey", AppManager.AppKey);
            // The log text and its labels go in ContentParameters, separate from the query
            // Parameters set above, and the app key is sent in both.
            transport.ContentParameters.Add("token", AppManager.AppInfo.Token.Id);
            transport.ContentParameters.Add("appkey", AppManager.AppKey);
            transport.ContentParameters.Add("type", "error");
            transport.ContentParameters.Add("debugType", "debug");
            transport.ContentParameters.Add("error", logs);

            return await transport.RequestAsync();
        }

        ServiceResult ParseUploadLogs(MTransport transport, object target)
        {
            var result = new ServiceResult();

            if (target is string text && !string.IsNullOrEmpty(text))
            {

            }

            return result;
        }
    }
}
