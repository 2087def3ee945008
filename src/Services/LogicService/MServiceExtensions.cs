/*
 * Adds the token and sign parameters used by the request builders. TryAddTokenParameter adds
 * nothing and returns false until setup has completed and a token id exists. TryAddSignParameter
 * always appends a sign that the transport computes from AppManager.AppKey, and returns true.
 */
namespace SeldaLor.Services.LogicService
{
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.Transport;
    using SeldaLor.Utilities;

    internal static class MServiceExtensions
    {
        public static bool TryAddTokenParameter(this MTransport transport)
        {
            if (!AppManager.SetupCompletedSuccessfully)
            {
                return false;
            }

            // Append token if exist
            if (string.IsNullOrEmpty(AppManager.AppInfo.Token.Id))
            {
                return false;
            }

            transport.Parameters.Add("token", AppManager.AppInfo.Token.Id);
            return true;
        }

        public static bool TryAddSignParameter(this MTransport transport)
        {
            transport.Parameters.Add("sign", transport.Sign(AppManager.AppKey));
            return true;
        }
    }
}
