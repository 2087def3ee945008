/*
 * Delegate shape for turning a transport and a target object into a ServiceResult.
 */
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Services.Core
{
    delegate SeldaLor.Services.Core.Common.ServiceResult ParseRequestResultCommand(SeldaLor.Services.Core.Transport.MTransport transport, object target);
}
