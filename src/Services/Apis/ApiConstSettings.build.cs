/*
 * Host names for the service API and the log service, given without a scheme or path.
 */
namespace SeldaLor.Services.Apis
{
    static class ApiConstSettings
    {
        public const string MgHost = "api.sdkplatform.example";
        public const string MgLogHost = "www.sdkplatform.example";
    }
}
