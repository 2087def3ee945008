/*
 * Forwards debug event points and log uploads to DebugService. Each request passes this instance,
 * whose Host the constructor sets, and returns the service's ServiceResult unchanged.
 */
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;
using System;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace SeldaLor.Services.Apis
{
    internal sealed class MDebugLog : AsyncObject
    {
        public MDebugLog()
        {
            Host = "api.gameportal.example";
        }

        public async Task<ServiceResult> SetEventPointAsync(string eventName)
        {
            DebugService inst = MServiceManager.GetService<DebugService>();
            return await inst.SetEventPointAsync(this, eventName).ConfigureAwait(false);
        }

        public async Task<ServiceResult> UploadLogsAsync(string logs)
        {
            DebugService inst = MServiceManager.GetService<DebugService>();
            // The logs string is passed through as given; nothing here checks its size or format.
            return await inst.UploadLogsAsync(this, logs).ConfigureAwait(false);
        }
    }
}
