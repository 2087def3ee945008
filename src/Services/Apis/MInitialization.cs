/*
 * Groups the app start-up requests for the app key, market, channel id and language. Each method
 * fetches InitializationService from MServiceManager, forwards this instance plus its argument,
 * and returns the ServiceResult.
 */
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;
using System;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace SeldaLor.Services.Apis
{
    internal class MInitialization : AsyncObject
    {
        public MInitialization()
        {
            Host = "api.gameportal.example";
        }

        public async Task<ServiceResult> InitializeAsync(string appKey)
        {
            InitializationService inst = MServiceManager.GetService<InitializationService>();
            return await inst.InitializeAsync(this, appKey).ConfigureAwait(false);
        }

        // Market 
        public async Task<ServiceResult> InitializeMarketAsync(string appKey)
        {
            InitializationService inst = MServiceManager.GetService<InitializationService>();
            // Takes the same appKey parameter as InitializeAsync but calls the service's separate
            // InitializeMarketAsync method.
            return await inst.InitializeMarketAsync(this, appKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 初始化Cid
        /// </summary>
        /// <param name="cid"></param>
        /// <returns></returns>
        public async Task<ServiceResult> InitializeCidAsync(string cid)
        {
            InitializationService inst = MServiceManager.GetService<InitializationService>();
            return await inst.InitializeCidAsync(this, cid).ConfigureAwait(false);
        }

        public async Task<ServiceResult> InitLanguageAsync()
        {
            InitializationService inst = MServiceManager.GetService<InitializationService>();
            // No language value is passed from here, only this instance, and the service method
            // called is InitLanguage, without the Async suffix.
            return await inst.InitLanguage(this).ConfigureAwait(false);
        }

    }
}
