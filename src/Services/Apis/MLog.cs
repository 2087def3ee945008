/*
 * Sends a usage event to LogService, passing this instance together with the app key, event name
 * and remark. The constructor sets Host to a different host from the other Apis wrappers.
 */
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;
using System;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Windows.System.Profile;
using Windows.Storage;

namespace SeldaLor.Services.Apis
{
    internal class MLog : AsyncObject
    {
        public MLog()
        {
            Host = "www.gameportal.example";
        }
        public async Task<ServiceResult> TrackEventAsync(string appKey, string eventName, string remark)
        {
            LogService inst = MServiceManager.GetService<LogService>();

            return await inst.TrackEventAsync(this, appKey, eventName, remark).ConfigureAwait(false);
        }
    }
}
