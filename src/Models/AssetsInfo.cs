/*
 * Lets a store asset report itself as used by passing its Id to the payment manager's asset-use
 * call and returning that async operation.
 */
using System.Runtime.Serialization;
using Windows.Foundation;

namespace SeldaLor.Models
{
    /// <summary>
    /// Store Asset information.
    /// </summary>
    public sealed partial class AssetsInfo
    {
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Report asset used status.
        /// </summary>
        public IAsyncOperation<Services.Core.Common.ServiceResult> ReportFulfillmentAsync()
        {
            return PaymentManager2.UseAssetAsync(Id);
        }
    }
}
