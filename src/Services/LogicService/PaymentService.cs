/*
 * Wraps the store's payment and asset endpoints. Each public async method builds an MTransport
 * with a path or URL and its parameters, adds a token and a signature, then awaits RequestAsync.
 * The constructor registers one parser per command name, and each request sets ParseCommand to one
 * of those names so its XML response is turned into a ServiceResult by the matching parser. Two
 * parsers change the shared PaymentManager2.AssetsList: one replaces it and one removes the asset
 * just used. The Microsoft pay flow starts with ApplyMsPayAsync, whose MsPayInfo then feeds
 * FulfillMsPayAsync or CancelMsPayAsync.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;

namespace SeldaLor.Services.LogicService
{
    /// <summary>
    /// Every request method returns the awaited RequestAsync result unchanged, so whatever a parser
    /// puts in Tag or ErrorCode is what callers see.
    /// </summary>
    class PaymentService : MService
    {
        /// <summary>
        /// Command names used both as registration keys and as ParseCommand values, so a request
        /// and its parser always refer to the same constant.
        /// </summary>
        private const string PAYCHANNEL = "PAYCHANNEL";
        private const string UPDATEASSETS = "UPDATEASSETS";
        private const string USEASSET = "USEASSET";
        private const string APPLYMSPAY = "APPLYMSPAY";
        private const string FULFILLMSPAY = "FULFILMSPAY";
        private const string CANCELMSPAY = "CANCELMSPAY";

        public PaymentService() 
        {
            this.RegisterCommand(PAYCHANNEL, ParsePayChannel);
            this.RegisterCommand(UPDATEASSETS, ParseUpdateAssets);
            this.RegisterCommand(USEASSET, ParseUseAssetResult);
            this.RegisterCommand(APPLYMSPAY, ParseApplyMsPay);
            // Fulfil and cancel share ParseResult because both answer with the same
            // FormattedResult shape.
            this.RegisterCommand(FULFILLMSPAY, ParseResult);
            this.RegisterCommand(CANCELMSPAY, ParseResult);
        }
        
        public async Task<ServiceResult> GetPayChannelAsync(MAsset sender, string goodsKey)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = PAYCHANNEL;
            transport.Path = "store/getGoodsPay";

            // The region, language and flag values come from DeviceInfo, so the channels returned
            // depend on the device's current settings as well as on goodsKey.
            transport.Parameters.Add("goodskey", goodsKey);
            transport.Parameters.Add("region", DeviceInfo.Info.Region);
            transport.Parameters.Add("language", DeviceInfo.Info.UiLanguage);
            transport.Parameters.Add("flag", DeviceInfo.Info.StoreIma);

            // The token is added before the sign, presumably so a signature built over the
            // parameters can include it.
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();

            var result = await transport.RequestAsync();

            return result;
        }

        /// <summary>
        /// Null, non-string or empty content yields a ServiceResult with no Tag and nothing else
        /// set. Malformed XML makes Deserialize throw, and this method does not catch it.
        /// </summary>
        private ServiceResult ParsePayChannel(MTransport transport, object target)
        {
            var result = new ServiceResult();
            var content = target as string;
            if (!string.IsNullOrEmpty(content))
            {
                var serializer = new XmlSerializer(typeof(GoodsPayChannel));
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                {
                    // The pattern test leaves Tag null when the XML root deserializes to nothing.
                    if (serializer.Deserialize(stream) is GoodsPayChannel payChannel)
                    {
                        result.Tag = payChannel;
                    }
                }
            }
            return result;
        }

        public async Task<ServiceResult> UpdateAssetsAsync(MAsset sender)
        {
             var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = UPDATEASSETS;
            // No parameters beyond token and sign: the server returns the whole asset list for the
            // token's user.
            transport.Path = "assets";

            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();

            var result = await transport.RequestAsync();

            return result;
        }
        
        private ServiceResult ParseUpdateAssets(MTransport transport, object target)
        {
            var result = new ServiceResult();
            var content = target as string;
            if (!string.IsNullOrEmpty(content))
            {
                var serializer = new XmlSerializer(typeof(AssetsList));
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                {
                    if (serializer.Deserialize(stream) is AssetsList info)
                    {
                        // A response without an Assets element leaves the previous cached list in
                        // place instead of clearing it.
                        if (info?.Assets != null)
                        {
                            // ToList makes a fresh list, so later removals in ParseUseAssetResult
                            // edit this copy and not the deserialized array.
                            PaymentManager2.AssetsList = info.Assets.ToList();
                        }
                    }
                }
            }
            return result;
        }

        public async Task<ServiceResult> UseAssetAsync(MAsset sender, string assetId)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = USEASSET;
            transport.Path = "asset/use";

            // ParseUseAssetResult reads this "assetid" entry back from the same transport's
            // Parameters, so the key must stay identical in both places.
            transport.Parameters.Add("assetid", assetId);

            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();

            var result = await transport.RequestAsync();

            return result;
        }

        private ServiceResult ParseUseAssetResult(MTransport transport, object target)
        {
            var result = new ServiceResult();
            var content = target as string;
            if (!string.IsNullOrEmpty(content))
            {
                var serializer = new XmlSerializer(typeof(UseAssetResult));
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                {
                    if (serializer.Deserialize(stream) is UseAssetResult value)
                    {
                        // Any Result other than "true", compared after lowering, maps to error
                        // code 3; for example "True" gives 0 and "false" gives 3.
                        result.ErrorCode = value.Result.ToLower() == "true" ? 0 : 3;
                        // The cached asset is dropped whenever a UseAssetResult parses, whether
                        // Result was "true" or not.
                        if (transport.Parameters.TryGetValue("assetid", out string assetId))
                        {
                            // The null-conditional guards the case where UpdateAssetsAsync has not
                            // filled the list; an unknown id simply leaves the list untouched.
                            var asset = PaymentManager2.AssetsList?.FirstOrDefault(t => t.Id == assetId);
                            if (asset != null)
                            {
                                PaymentManager2.AssetsList.Remove(asset);
                            }
                        }
                    }
                }
            }
            return result;
        }

        public async Task<ServiceResult> ApplyMsPayAsync(MAsset sender, string goodsKey, string comment, string callbackId)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = APPLYMSPAY;

            // When AppInfo or its Payment section is missing, no Url or Path is set here at all.
            if (AppManager.AppInfo != null && AppManager.AppInfo.Payment != null)
            {
                transport.Url = AppManager.AppInfo.Payment.Url;
            }

            transport.Parameters.Add("comment", comment);
            transport.Parameters.Add("callback", callbackId);
            transport.Parameters.Add("goodskey", goodsKey);
            // Quantity, payment type and payment code are fixed, so each apply call orders exactly
            // one item through the Microsoft channel.
            transport.Parameters.Add("goodsNum", "1");
            transport.Parameters.Add("paymentType", "S");
            transport.Parameters.Add("paymentCode", "microsoft");

            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();

            var result = await transport.RequestAsync();

            return result;
        }

        private ServiceResult ParseApplyMsPay(MTransport transport, object target)
        {
            var result = new ServiceResult();
            var content = target as string;
            if (!string.IsNullOrEmpty(content))
            {
                var serializer = new XmlSerializer(typeof(MsPayInfo));
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                {
                    if (serializer.Deserialize(stream) is MsPayInfo payInfo)
                    {
                        result.Tag = payInfo;
                    }
                }
            }
            return result;
        }
    
        public async Task<ServiceResult> FulfillMsPayAsync(MAsset sender, MsPayInfo info)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = FULFILLMSPAY;
            // The callback goes to the NotifyUrl carried in the MsPayInfo returned by
            // ApplyMsPayAsync, not to a path of the normal service.
            transport.Url = info.NotifyUrl;

            transport.Parameters.Add("orderkey", info.OrderKey);
            transport.Parameters.Add("transactionid", info.TransactionId);
            // Amount is sent in invariant culture so a value like 9.99 keeps its dot on any device
            // locale.
            transport.Parameters.Add("amount", info.Amount.ToString(CultureInfo.InvariantCulture));
            transport.Parameters.Add("description", info.Desc);
            transport.Parameters.Add("currencycode", info.CurrencyCode);
            transport.Parameters.Add("status", "Succeeded");
            transport.Parameters.Add("version", "v1");
            // Only the token is added; the sign is computed by hand below instead of by
            // TryAddSignParameter.
            transport.TryAddTokenParameter();

            // The sign is the MD5 of the fields joined by bars with the hashed secret key last.
            // For amount 9.99, currency USD, transaction T1, it hashes
            // "microsoft|9.99|USD|T1|Succeeded|" followed by the MD5 of SecretKey.
            string signExp = $"microsoft|{info.Amount}|{info.CurrencyCode}|{info.TransactionId}|Succeeded|{SecurityHelper.Md5(info.SecretKey)}";
            transport.Parameters.Add("sign", SecurityHelper.Md5(signExp));

            var result = await transport.RequestAsync();

            return result;
        }
    
        public async Task<ServiceResult> CancelMsPayAsync(MAsset sender, MsPayInfo info, string status)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = CANCELMSPAY;
            transport.Url = info.NotifyUrl;

            transport.Parameters.Add("orderkey", info.OrderKey);
            transport.Parameters.Add("transactionid", info.TransactionId);
            transport.Parameters.Add("amount", info.Amount.ToString(CultureInfo.InvariantCulture));
            transport.Parameters.Add("description", info.Desc);
            transport.Parameters.Add("currencycode", info.CurrencyCode);
            // Unlike fulfil, the status is caller supplied, and the same string feeds the sign
            // below, so both must match for the server to accept it.
            transport.Parameters.Add("status", status);
            transport.Parameters.Add("version", "v1");
            transport.TryAddTokenParameter();

            // Same sign layout as FulfillMsPayAsync, with the caller's status in place of
            // "Succeeded".
            string signExp = $"microsoft|{info.Amount}|{info.CurrencyCode}|{info.TransactionId}|{status}|{SecurityHelper.Md5(info.SecretKey)}";
            transport.Parameters.Add("sign", SecurityHelper.Md5(signExp));

            var result = await transport.RequestAsync();

            return result;
        }

        private ServiceResult ParseResult(MTransport transport, object target)
        {
            var result = new ServiceResult();
            var content = target as string;
            if (!string.IsNullOrEmpty(content))
            {
                var serializer = new XmlSerializer(typeof(FormattedResult));
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                {
                    if (serializer.Deserialize(stream) is FormattedResult value)
                    {
                        // "success", compared after lowering, means 0; any other Result takes its
                        // code from ErrCode, so a response with Result "fail" and ErrCode "102"
                        // gives ErrorCode 102.
                        result.ErrorCode = value.Result.ToLower() == "success" ? 0 : int.Parse(value.ErrCode);
                        result.ErrorMessage = value.ErrMsg;
                    }
                }
            }
            return result;
        }
    }
}
