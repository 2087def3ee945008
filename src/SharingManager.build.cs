/*
 * Declares the sharing entry point and its static interface, which only SharingManager may
 * implement. The interface has two asynchronous operations, and each reports an
 * AsyncProcessResult.
 */
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor
{
    public sealed partial class SharingManager : SeldaLor.ISharingManagerClass
    {
        public static IAsyncOperation<global::SeldaLor.Services.Core.Common.ServiceResult> OpenSharingChannelAsync(global::SeldaLor.Models.SharingCommand sharingCommand) => SharingManager2.OpenSharingChannelAsync(sharingCommand);
        public static IAsyncOperation<global::SeldaLor.Services.Core.Common.ServiceResult> UploadImageAsync(global::Windows.Storage.Streams.IRandomAccessStreamWithContentType stream) => SharingManager2.UploadImageAsync(stream);
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(SharingManager))]
    [Guid("8B89373A-7FED-5BA3-764F-15CF82DAC0D7")]
    interface ISharingManagerStatic
    {
        global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ServiceResult> OpenSharingChannelAsync(global::SeldaLor.Models.SharingCommand sharingCommand);
        /// <summary>
        /// The stream type carries a content type alongside the data, not only the raw bytes.
        /// </summary>
        global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ServiceResult> UploadImageAsync(global::Windows.Storage.Streams.IRandomAccessStreamWithContentType stream);
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(SharingManager))]
    [global::System.Runtime.InteropServices.Guid("0D83A859-9B63-4A36-A0E1-9AE12C6C1A43")]
    interface ISharingManagerClass
    {
    }
}
