/*
 * Uploads a file stream by handing it, together with this object and the host fixed in its
 * constructor, to the UploadService obtained from the service manager.
 */
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.Web.Http;

namespace SeldaLor.Services.Apis
{
    internal class MUpload : AsyncObject
    {
		public MUpload()
		{
            Host = "api.gameplatform.example";
		}

        public async Task<ServiceResult> UploadAsync(IRandomAccessStreamWithContentType fileStream)
        {
            return await MServiceManager.GetService<UploadService>().UploadAsync(this, fileStream);
        }
    }
}
