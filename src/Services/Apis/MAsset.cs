/*
 * Gives callers one object for store and item operations. Each method looks up the shared
 * PaymentService through MServiceManager, passes this instance first along with its own arguments,
 * and returns the service's ServiceResult as it is. Nothing is cached here, so every call makes a
 * fresh service lookup.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SeldaLor.Services;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;

namespace SeldaLor.Services.Apis
{
    internal sealed class MAsset : AsyncObject
    {
        public MAsset()
            : base()
        {
            // This runs after the base constructor, so it replaces any Host value the base may
            // have set.
            Host = "api.gameplatform.example";
        }

        /// <summary>
        /// 获取商品付款渠道
        /// </summary>
        /// <param name="goodsKey"></param>
        /// <returns></returns>
        public async Task<ServiceResult> GetPayChannelAsync(string goodsKey)
        {
            // ConfigureAwait(false) lets the rest of the method run off the caller's context, such
            // as the UI thread. This avoids a deadlock if a caller blocks on the task.
            return await MServiceManager.GetService<PaymentService>().GetPayChannelAsync(this, goodsKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 更新商品列表和道具数量
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResult> UpdateAssetsAsync()
        {
            // Takes no arguments, so the service works only from this instance.
            return await MServiceManager.GetService<PaymentService>().UpdateAssetsAsync(this).ConfigureAwait(false);
        }

        /// <summary>
        /// 道具消费
        /// </summary>
        /// <param name="assetId"></param>
        /// <returns></returns>
        public async Task<ServiceResult> UseAssetAsync(string assetId)
        {
            return await MServiceManager.GetService<PaymentService>().UseAssetAsync(this, assetId).ConfigureAwait(false);
        }

        /// <summary>
        /// Microsoft Store支付流程-微软Store下单
        /// </summary>
        /// <param name="goodsKey"></param>
        /// <param name="comment"></param>
        /// <param name="callbackId"></param>
        /// <returns></returns>
        public async Task<ServiceResult> ApplyMsPayAsync(string goodsKey, string comment, string callbackId)
        {
            // All three strings go to the service unchanged; nothing here checks for null or empty
            // values.
            return await MServiceManager.GetService<PaymentService>().ApplyMsPayAsync(this, goodsKey, comment, callbackId).ConfigureAwait(false);
        }

        /// <summary>
        /// Microsoft Store支付流程-服务端发货
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task<ServiceResult> FulfillMsPayAsync(Models.MsPayInfo info)
        {
            return await MServiceManager.GetService<PaymentService>().FulfillMsPayAsync(this, info).ConfigureAwait(false);
        }

        /// <summary>
        /// 取消Microsoft Store订单
        /// </summary>
        /// <param name="info"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public async Task<ServiceResult> CancelMsPayAsync(Models.MsPayInfo info, string status)
        {
            // The MsPayInfo and status are forwarded as they are, just like the fulfil call above.
            return await MServiceManager.GetService<PaymentService>().CancelMsPayAsync(this, info, status).ConfigureAwait(false);
        }
    }
}
