/*
 * The package folder layouts that InstallChecker probes for an installed app.
 */
namespace SeldaLor.Services.Apis
{
    internal static class ResourceDispatcher
    {
        internal enum AdPlatformType
        {
            Win10Local,
            Wp8Local,
            Wp8SdCard,
            Wp81Local,
            Wp81SdCard,
        }
    }
}
