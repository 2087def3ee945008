/*
 * Uploads a share image as a multipart request and reads the JSON reply. UploadAsync tags the
 * transport with UPLOAD, which the constructor binds to ParseUpload in MService's shared command
 * table, so the reply is parsed there.
 */
namespace SeldaLor.Services.LogicService
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using global::Windows.Storage.Streams;
    using SeldaLor.Models;
    using SeldaLor.Services.Apis;
    using SeldaLor.Services.Core;
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.Transport;
    using System.Runtime.Serialization.Json;

    internal class UploadService : MService
    {
        private const string UPLOAD = "UPLOAD";

        public UploadService()
        {
            RegisterCommand(UPLOAD, ParseUpload);
        }

        /// <summary>
        /// The stream is sent under key "file" with the fixed name "file.png" in folder "share".
        /// The flag parameter is null when no AppInfo or token is loaded, while
        /// TryAddTokenParameter adds the token only once setup has completed.
        /// </summary>
        public async Task<ServiceResult> UploadAsync(MUpload sender, IRandomAccessStreamWithContentType fileStream)
        {
            var transport = MTransport.Create(this, MTransportType.Multipart);
            transport.Sender = sender;
            transport.ParseCommand = UPLOAD;
            transport.Path = "upload";
            transport.Parameters.Add("folder", "share");
            transport.Parameters.Add("flag", AppManager.AppInfo?.Token?.Id);
            transport.MultipartParameters.Add(new StreamParameter
            {
                FileName = "file.png",
                Key = "file",
                Value = fileStream
            });
            transport.TryAddTokenParameter();
            transport.TryAddSignParameter();
            return await transport.RequestAsync();
        }

        private ServiceResult ParseUpload(MTransport transport, object target)
        {
            var result = new ServiceResult();
            string text = target as string;
            if (!string.IsNullOrEmpty(text))
            {
                var serializer = new DataContractJsonSerializer(typeof(CommonResult));
                using MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
                if (serializer.ReadObject(stream) is CommonResult shareResult)
                {
                    // Code "0" gives ErrorCode 0 and returns Data in Tag. Any other code gives the
                    // fixed ErrorCode 16777215 with the server's Message; for example, Code "5"
                    // yields 16777215 and no Tag.
                    result.ErrorCode = ((shareResult.Code == "0") ? 0 : (int)MErrorCode.OtherProblem);
                    result.ErrorMessage = shareResult.Message;
                    if (shareResult.Code == "0")
                    {
                        result.Tag = shareResult.Data;
                    }
                }
            }

            return result;
        }
    }
}
