/*
 * Internal states of an asynchronous process, from start and processing to a success or failure
 * outcome.
 */
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Services.Core.Common
{
    internal enum AsyncProcessState
    {
        Start = 0,
        Processing = 1,
        Success = 2,
        Failed = 3,
    }
}
