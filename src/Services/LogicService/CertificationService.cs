/*
 * Wraps three backend calls for real-name verification: reading the player's verification status,
 * submitting an ID document with a real name, and fetching the server time. Each public method
 * builds a normal transport, sets a path and a parse key registered in the constructor, adds the
 * sign parameter (plus the token for the two certification calls) and awaits the request. The
 * status and submit calls share one parser that reads an XML CertificationResult into a
 * ServiceResult. The time call uses a JSON parser that copies the server's data into Tag.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace SeldaLor.Services.LogicService
{
    class CertificationService : global::SeldaLor.Services.Core.MService
    {
        const string CERTSTAT = "CERTSTAT";
        const string CERT = "CERT";
        const string SYSTIME = "SYSTIME";

        public CertificationService()
        {
            // Status and submission responses both go to ParseCertification, so both are read as
            // the same XML CertificationResult shape.
            RegisterCommand(CERTSTAT, ParseCertification);

            RegisterCommand(CERT, ParseCertification);

            RegisterCommand(SYSTIME, ParseCertificationTime);
        }

        public async Task<ServiceResult> GetCertificationStatusAsync(global::SeldaLor.Services.Apis.MCertification sender)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);

            transport.Sender = sender;
            // The parse key is the same constant registered in the constructor, which ties this
            // request's response to ParseCertification.
            transport.ParseCommand = CERTSTAT;
            transport.Path = "user/certificationstatus";

            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();

            return await transport.RequestAsync();
        }

        public async Task<ServiceResult> CertificateAsync(global::SeldaLor.Services.Apis.MCertification sender, IdDocumentType cardType, string cardId, string realName)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);

            transport.Sender = sender;
            transport.ParseCommand = CERT;
            transport.Path = "user/certification";
            // The enum is sent as its numeric value, so a card type whose value is 1 goes out as
            // "1".
            transport.Parameters.Add("card_type2", ((int)cardType).ToString());
            transport.Parameters.Add("card_id", cardId);
            transport.Parameters.Add("real_name", realName);

            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();

            return await transport.RequestAsync();
        }

        ServiceResult ParseCertification(MTransport transport, object target)
        {
            var result = new ServiceResult();

            // A null, non-string or empty response skips parsing and returns a default
            // ServiceResult.
            if (target is string text && !string.IsNullOrEmpty(text))
            {
                var serializer = new XmlSerializer(typeof(CertificationResult));
                var bytes = Encoding.UTF8.GetBytes(text);

                using (var stream = new MemoryStream(bytes))
                {
                    if (serializer.Deserialize(stream) is CertificationResult userCertification)
                    {
                        // Case is ignored, so "True" gives ErrorCode 0, and any other text, such
                        // as "false", gives 991.
                        result.ErrorCode = userCertification.Result.ToLower() == "true" ? 0 : 991;
                        result.ErrorMessage = userCertification.ErrMsg;
                        // An empty or null Age gives Tag 0. Otherwise the text must parse as an
                        // integer: "18" gives 18, and non-numeric text makes int.Parse throw.
                        result.Tag = string.IsNullOrEmpty(userCertification.Age) ? 0 : int.Parse(userCertification.Age);
                    }
                }
            }

            return result;
        }

        public async Task<ServiceResult> GetSystemTimeAsync(global::SeldaLor.Services.Apis.MCertification sender)
        {
            var transport = MTransport.Create(this, MTransportType.Normal);

            transport.Sender = sender;
            transport.ParseCommand = SYSTIME;
            transport.Path = "user/certificationtime";

            // Unlike the two certification calls, this adds only the sign parameter and no token.
            transport.TryAddSignParameter();

            return await transport.RequestAsync();
        }

        ServiceResult ParseCertificationTime(MTransport transport, object target)
        {
            var result = new ServiceResult();

            if (target is string text && !string.IsNullOrEmpty(text))
            {
                // DateTime members of SystemTimeInfo are read in this fixed pattern with invariant
                // culture, so the device's regional settings don't change how they parse.
                var dateTimeFormat = new DateTimeFormat("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                var serializer = new DataContractJsonSerializer(typeof(SystemTimeInfo), new DataContractJsonSerializerSettings
                {
                    DateTimeFormat = dateTimeFormat
                });
                var bytes = Encoding.UTF8.GetBytes(text);

                using (var stream = new MemoryStream(bytes))
                {
                    if (serializer.ReadObject(stream) is SystemTimeInfo systemTime)
                    {
                        // Only a code of "0" copies Data into Tag. Any other code leaves Tag at
                        // its default and sets neither ErrorCode nor ErrorMessage.
                        if (systemTime.Code == "0")
                        {
                            result.Tag = systemTime.Data;
                        }
                    }
                }
            }

            return result;
        }
    }
}
