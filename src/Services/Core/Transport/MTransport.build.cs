/*
 * Three transport modes for requests: normal, stream and multipart. Normal is zero and therefore
 * the default.
 */
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Services.Core.Transport
{
    enum MTransportType
    {
        Normal = 0,
        Stream = 1,
        Multipart = 2,
    }
}
