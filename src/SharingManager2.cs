/*
 * Exposes two async sharing entry points that return a ServiceResult to Windows Runtime callers.
 * Image upload runs on the thread pool and refuses to start until setup has succeeded. Opening the
 * sharing channel also needs the app config's share flag to be set. The popup is built through the
 * dispatcher and is handed the completion source, so the returned operation stays pending until a
 * result is set on that source.
 */
namespace SeldaLor
{
    using SeldaLor.Controls.Sharing;
    using SeldaLor.Models;
    using SeldaLor.Services.Apis;
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.Transport;
    using SeldaLor.Utilities;
    using System;
    using System.Threading.Tasks;
    using Windows.Foundation;
    using Windows.Storage.Streams;

    /// <summary>
    /// 共有機能のためのクラスです。
    /// </summary>
    internal sealed class SharingManager2 : ISharingManagerClass
    {
        /// <summary>
        /// Holds the most recently opened popup so that a later request can close it; it is read
        /// and written only inside the dispatcher callback.
        /// </summary>
        static SharingPopupWindow _popup;

        /// <summary>
        /// 共有機能で画像をアップロードします。
        /// </summary>
        /// <param name="stream">画像の入ったストリームです。</param>
        /// <returns>成功すると<code>Success</code>が入ります。</returns>
        public static IAsyncOperation<ServiceResult> UploadImageAsync(IRandomAccessStreamWithContentType stream)
        {
            return Task.Run(async () =>
            {
                // The check runs inside the task, so a missing setup comes back as an error result
                // rather than as an exception.
                if (!AppManager.SetupCompletedSuccessfully)
                {
                    return ErrorHandler.MakeErrorResult(ErrorCode.SetupMethodRequired);
                }

                return await new MUpload().UploadAsync(stream)
                                          .ConfigureAwait(false);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// 共有を開きます。
        /// </summary>
        /// <param name="sharingCommand">共有する内容です。</param>
        /// <returns>成功すると<code>Success</code>が入ります。</returns>
        public static IAsyncOperation<ServiceResult> OpenSharingChannelAsync(SharingCommand sharingCommand)
        {
            var tcs = new TaskCompletionSource<ServiceResult>();
            if (!AppManager.SetupCompletedSuccessfully)
            {
                tcs.SetResult(ErrorHandler.MakeErrorResult(ErrorCode.SetupMethodRequired));
                return tcs.Task.AsAsyncOperation();
            }

            // A missing AppInfo, Config or Share object counts the same as sharing being switched
            // off.
            if (AppManager.AppInfo == null || AppManager.AppInfo.Config == null || AppManager.AppInfo.Config.Share == null || !AppManager.AppInfo.Config.Share.Open)
            {
                tcs.SetResult(ErrorHandler.MakeErrorResult(ErrorCode.FunctionDisabled));
                return tcs.Task.AsAsyncOperation();
            }

            // The method returns the pending task straight after this call and does not wait for
            // the popup.
            DispatcherHelper.SafeInvoke(() =>
            {
                // An earlier popup that is still open is closed before the field is pointed at the
                // new one.
                if (_popup != null && _popup.IsOpen)
                {
                    _popup.IsOpen = false;
                }

                _popup = new SharingPopupWindow { ShareObject = sharingCommand, CompletionSource = tcs, IsOpen = true };
            });
            return tcs.Task.AsAsyncOperation();
        }
    }
}
