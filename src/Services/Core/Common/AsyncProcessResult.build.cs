/*
 * Declares AsyncProcessResult, whose body is ServiceResult, the result type that the payment and
 * sharing asynchronous operations return. It also declares a static interface, usable only by
 * that type, which exposes a read-only SuccessResult.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Services.Core.Common
{
    public sealed partial class AsyncProcessResult : SeldaLor.Services.Core.Common.IAsyncProcessResultClass
    {
    }

    [Windows.Foundation.Metadata.Version(16777216)]
    [Windows.Foundation.Metadata.ExclusiveTo(typeof(AsyncProcessResult))]
    [Guid("D6CC8B4A-DBEF-5F72-4CF5-698E36613A0F")]
    interface IAsyncProcessResultStatic
    {
        /// <summary>
        /// Only a getter is declared, so Windows Runtime callers can read this result but cannot
        /// assign it.
        /// </summary>
        global::SeldaLor.Services.Core.Common.AsyncProcessResult SuccessResult
        {
            get;
        }
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AsyncProcessResult))]
    [global::System.Runtime.InteropServices.Guid("F16736A6-F25C-4936-BA24-F61BF247A382")]
    interface IAsyncProcessResultClass
    {
    }
}
