/*
 * Builds ad requests and reports ad shows and clicks, then parses the XML replies. The constructor
 * maps three command names to two parsers, and each public method tags its transport with one of
 * those names before sending it. Each request gets the same setup: a sender, a path under ad1_1,
 * its own query parameters, and then the optional token and sign parameters. Ad fetches are parsed
 * into an AdUnit. Show and click reports are parsed into an error code and message.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;

namespace SeldaLor.Services.LogicService
{

    /// <summary>
    /// 广告下载和监测
    /// </summary>
    class AdService : MService
    {

        /// <summary>
        /// These strings are only keys that link a transport's ParseCommand to a parser registered
        /// below, so the value set on a transport must match one of these keys exactly.
        /// </summary>
        private const string GETAD = "GETAD";
        private const string SHOWAD = "SHOWAD";
        private const string CLICKAD = "CLICKAD";

        public AdService()
        {
            // Show and click replies share one result format, so both keys point to ParseResult,
            // while ad fetches get their own parser.
            this.RegisterCommand(GETAD, new ParseRequestResultCommand(ParseAdUnit));
            this.RegisterCommand(SHOWAD, new ParseRequestResultCommand(ParseResult));
            this.RegisterCommand(CLICKAD, new ParseRequestResultCommand(ParseResult));
        }

        /// <summary>
        /// 获取一个广告数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="adUnitId"></param>
        /// <returns></returns>
        public async Task<ServiceResult> GetAdAsync(AdApi sender, string adUnitId, bool bIsPic)
        {
            MTransport transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = GETAD;
            transport.Path = "ad1_1/index";

            // isPic is sent as "1" or "0"; for example, bIsPic true sends isPic=1.
            transport.Parameters.Add("advertplaceKey", adUnitId);
            transport.Parameters.Add("isPic", bIsPic?"1":"0");
            // Token and sign are added only after every other parameter, so any parameter added
            // later would come after them.
            MServiceExtensions.TryAddTokenParameter(transport);
            MServiceExtensions.TryAddSignParameter(transport);

            return await transport.RequestAsync();
        }


        /// <summary>
        /// Parses the raw reply into an AdUnit and stores it in Tag. If the target is not a string,
        /// is null or is empty, or if the XML holds something other than an AdUnit, the result is
        /// returned with no Tag set, so callers must check Tag for null.
        /// </summary>
        private ServiceResult ParseAdUnit(MTransport transport, object target)
        {
            var result = new ServiceResult();
            string xml = target as string;
            if(!string.IsNullOrEmpty(xml))
            {
                var xmlser = new XmlSerializer(typeof(AdUnit));
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    if (xmlser.Deserialize(ms) is AdUnit ad)
                    {
                        result.Tag = ad;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 上报广告展示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="advertplaceKey"></param>
        /// <param name="adId"></param>
        /// <param name="adResourceId"></param>
        /// <returns></returns>
        public async Task<ServiceResult> ReportShowAdAsync(AdApi sender, string advertplaceKey, string adId, string adResourceId)
        {
            MTransport transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = SHOWAD;
            transport.Path = "ad1_1/show";
            transport.Parameters.Add("advertplacekey", advertplaceKey);
            transport.Parameters.Add("advertkey", adId);
            transport.Parameters.Add("advertresourceid", adResourceId);
            MServiceExtensions.TryAddTokenParameter(transport);
            MServiceExtensions.TryAddSignParameter(transport);

            return await transport.RequestAsync();
        }

        /// <summary>
        /// 上报广告点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="advertplaceKey"></param>
        /// <param name="adId"></param>
        /// <param name="adResourceId"></param>
        /// <returns></returns>
        public async Task<ServiceResult> ReportClickAdAsync(AdApi sender, string advertplaceKey, string adId, string pfn, string adResourceId, string exitAdUrl)
        {
            MTransport transport = MTransport.Create(this, MTransportType.Normal);
            transport.Sender = sender;
            transport.ParseCommand = CLICKAD;
            transport.Path = "ad1_1/click";
            transport.Parameters.Add("advertplacekey", advertplaceKey);
            transport.Parameters.Add("advertkey", adId);
            transport.Parameters.Add("advertresourceid", adResourceId);
            // installstatus comes from the sender's own install check for the given pfn and is
            // sent as "1" when it reports installed, otherwise "0".
            transport.Parameters.Add("installstatus", sender.DetectInstall(pfn)?"1":"0");
            transport.Parameters.Add("exitadurl", exitAdUrl);
            MServiceExtensions.TryAddTokenParameter(transport);
            MServiceExtensions.TryAddSignParameter(transport);

            return await transport.RequestAsync();
        }

        /// <summary>
        /// A non-string or empty reply gives a default ServiceResult with no error code or message
        /// set from the reply.
        /// </summary>
        private ServiceResult ParseResult(MTransport transport, object target)
        {
            var result = new ServiceResult();
            string xml = target as string;
            if (!string.IsNullOrEmpty(xml))
            {
                var xmlser = new XmlSerializer(typeof(FormattedResult));
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    if (xmlser.Deserialize(ms) is FormattedResult formattedResult)
                    {
                        // The Result check ignores case. For example, "SUCCESS" gives 0. Otherwise
                        // ErrCode must hold an integer: Result "fail" with ErrCode "101" gives
                        // 101, while a missing or non-numeric ErrCode makes int.Parse throw.
                        result.ErrorCode =  formattedResult.Result.ToLower() == "success" ? 0 : int.Parse(formattedResult.ErrCode);
                        result.ErrorMessage = formattedResult.ErrMsg;
                    }
                }
            }
            return result;
        }

    }
}
