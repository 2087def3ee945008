/*
 * Reports an analytics event to the backend and turns the JSON reply into a success or error code.
 * TrackEventAsync fills a signed normal transport with the app key, device and session
 * identifiers, SDK version, event name, remark and the current time. ParseTrackEvent, registered
 * under the same key, reads the reply as a CommonResult.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using static SeldaLor.Utilities.DeviceInfo;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace SeldaLor.Services.LogicService
{
    class LogService : MService
    {
        const string TRACKEVENT = "trackevent";

        public LogService()
        {
            RegisterCommand(TRACKEVENT, ParseTrackEvent);
        }

        public async Task<ServiceResult> TrackEventAsync(Apis.MLog sender, string appKey, string eventName, string remark)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);

            transport.Sender = sender;
            transport.ParseCommand = TRACKEVENT;
            transport.Path = "log/sdk";
            transport.Parameters.Add("app_key", appKey);
            transport.Parameters.Add("device_id", Info.DeviceId);
            // The session id is sent as its ToString text.
            transport.Parameters.Add("session_id", TrackEventManager.SessionId.ToString());
            transport.Parameters.Add("sdk_ver", Info.SdkVersion);
            transport.Parameters.Add("event_id", eventName);
            // Event time is in whole UTC seconds since the Unix epoch, taken when the request is
            // built rather than when the server receives it.
            transport.Parameters.Add("event_time", System.DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            transport.Parameters.Add("remark", remark);

            transport.TryAddSignParameter();

            return await transport.RequestAsync();
        }

        ServiceResult ParseTrackEvent(MTransport transport, object target)
        {
            var result = new ServiceResult();

            // A null, non-string or empty reply leaves the default ServiceResult.
            if (target is string text && !string.IsNullOrEmpty(text))
            {
                var serializer = new DataContractJsonSerializer(typeof(CommonResult));
                var bytes = Encoding.UTF8.GetBytes(text);

                using (var stream = new MemoryStream(bytes))
                {
                    if (serializer.ReadObject(stream) is CommonResult trackEventResponse)
                    {
                        // Code "0" maps to ErrorCode 0. Any other code, including a missing one,
                        // maps to 16777215, and the server message is kept either way.
                        result.ErrorCode = trackEventResponse.Code == "0" ? 0 : (int)MErrorCode.OtherProblem;
                        result.ErrorMessage = trackEventResponse.Message;
                    }
                }
            }

            return result;
        }
    }
}
