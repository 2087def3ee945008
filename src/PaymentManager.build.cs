/*
 * Declares the payment entry point and its static Windows Runtime interface, which only
 * PaymentManager may implement. Callers can read or replace the list of asset records. They
 * subscribe to asset changes through an add and remove pair that passes a registration token. They
 * start a payment with OpenPayChannelAsync and get an AsyncProcessResult back asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor
{
    public sealed partial class PaymentManager : SeldaLor.IPaymentManagerClass
    {
        public static event EventHandler<AssetsChangedEventArgs> AssetsChanged { add => PaymentManager2.AssetsChanged += value; remove => PaymentManager2.AssetsChanged -= value; }
        public static IList<global::SeldaLor.Models.AssetsInfo> AssetsList { get => PaymentManager2.AssetsList; set => PaymentManager2.AssetsList = value; }
        [global::Windows.Foundation.Metadata.Overload("OpenPayChannelAsync1")]
        public static IAsyncOperation<global::SeldaLor.Services.Core.Common.ServiceResult> OpenPayChannelAsync(global::SeldaLor.Models.PayCommand payCommand) => PaymentManager2.OpenPayChannelAsync(payCommand);
        [global::Windows.Foundation.Metadata.Overload("OpenPayChannelAsync2")]
        [global::System.ObsoleteAttribute("This method is obsolete, please replace it with OpenPayChannelAsync(PayCommand)")]
        public static IAsyncOperation<global::SeldaLor.Services.Core.Common.ServiceResult> OpenPayChannelAsync(string goodsKey, string comment, string callbackId, bool isMsOnly) => PaymentManager2.OpenPayChannelAsync(goodsKey, comment, callbackId, isMsOnly);
    }

    [Windows.Foundation.Metadata.Version(16777216)]
    [Windows.Foundation.Metadata.ExclusiveTo(typeof(PaymentManager))]
    [Guid("E27A3124-5055-53C6-5AB8-48CBBA44C93B")]
    interface IPaymentManagerStatic
    {
        /// <summary>
        /// Returns the token that remove_AssetsChanged needs to detach this same handler, so keep
        /// it for unsubscribing.
        /// </summary>
        global::WinRT.EventRegistrationToken add_AssetsChanged(global::System.EventHandler<global::SeldaLor.AssetsChangedEventArgs> value);
        void remove_AssetsChanged(global::WinRT.EventRegistrationToken value);
        /// <summary>
        /// Declares both a getter and a setter, so the whole list can be swapped, not only its
        /// items edited.
        /// </summary>
        global::System.Collections.Generic.IList<global::SeldaLor.Models.AssetsInfo> AssetsList
        {
            get;
            set;
        }
        /// <summary>
        /// Overload gives each OpenPayChannelAsync variant a distinct metadata name, here
        /// OpenPayChannelAsync1.
        /// </summary>
        [global::Windows.Foundation.Metadata.Overload("OpenPayChannelAsync1")]
        global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ServiceResult> OpenPayChannelAsync(global::SeldaLor.Models.PayCommand payCommand);
        /// <summary>
        /// Older form taking a goods key, a comment, a callback id and a flag. It is marked
        /// obsolete for .NET and deprecated in Windows Runtime metadata in favour of the PayCommand
        /// overload.
        /// </summary>
        [global::Windows.Foundation.Metadata.Overload("OpenPayChannelAsync2")]
        [global::System.ObsoleteAttribute("This method is obsolete, please replace it with OpenPayChannelAsync(PayCommand)")]
        [global::Windows.Foundation.Metadata.Deprecated("This method is obsolete, please replace it with OpenPayChannelAsync(PayCommand)", global::Windows.Foundation.Metadata.DeprecationType.Deprecate, 0x1000000)]
        global::Windows.Foundation.IAsyncOperation<global::SeldaLor.Services.Core.Common.ServiceResult> OpenPayChannelAsync(string goodsKey, string comment, string callbackId, bool isMsOnly);
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(PaymentManager))]
    [global::System.Runtime.InteropServices.Guid("B5E71D7E-5D17-4B49-B2AC-DC2D195505CF")]
    interface IPaymentManagerClass
    {
    }
}
