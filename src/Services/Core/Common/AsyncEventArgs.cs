/*
 * Event arguments carrying the ServiceResult that OnProcessCompleted reads.
 */
namespace SeldaLor.Services.Core.Common
{
    using System;

    internal class AsyncEventArgs : EventArgs
    {
        public AsyncEventArgs(ServiceResult result)
        {
            Result = result;
        }

        public ServiceResult Result { get; set; }
    }
}
