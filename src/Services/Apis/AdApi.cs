/*
 * Ad operations and installed-app checks. AdApi forwards fetch, view-report and click-report calls
 * to the AdService from MServiceManager, passing itself along, and checks a pfn by looking for its
 * folder beside the app's own package folder. InstallChecker instead tries fixed folder templates
 * for several platform layouts, stopping at the first that exists. Both count an existing but
 * unreadable folder as installed.
 */
namespace SeldaLor.Services.Apis
{
    using System.Threading.Tasks;
    using Core.Common;
    using global::SeldaLor.Services.LogicService;
    using global::SeldaLor.Services;
    using System.IO;
    using Windows.Storage;

    internal class AdApi : AsyncObject
    {

        public AdApi()
            : base()
        {
            Host = "api.gameplatform.example";
        }

        /// <summary>
        /// 异步获取广告
        /// </summary>
        public async Task<ServiceResult> GetAdAsync(string adUnitId, bool bIsPic)
        {
            return await MServiceManager.GetService<AdService>().GetAdAsync(this, adUnitId, bIsPic);
        }

        /// <summary>
        /// 广告显示上报
        /// </summary>
        public async Task<ServiceResult> ReportShowAdAsync(string advertplaceKey, string adId, string adResourceId)
        {
            return await MServiceManager.GetService<AdService>().ReportShowAdAsync(this, advertplaceKey, adId, adResourceId);
        }

        public async Task<ServiceResult> ReportClickAdAsync(string advertplaceKey, string adId, string pfn, string adResourceId, string exitAdUrl)
        {
            return await MServiceManager.GetService<AdService>().ReportClickAdAsync(this, advertplaceKey, adId, pfn, adResourceId, exitAdUrl);
        }

        /// <summary>
        /// 检测是否安装，根据pfn判断对应的包目录是否存在
        /// </summary>
        internal bool DetectInstall(string pfn)
        {
            try {
                // An empty or null pfn counts as not installed without touching the file system.
                if (string.IsNullOrEmpty(pfn))
                    return false;

                string localFolderPath = ApplicationData.Current.LocalFolder.Path;
                // Strips two trailing path segments: for a LocalFolder path
                // ...\Packages\Self\LocalState, strAppPfile is ...\Packages\Self and strPkgFile is
                // ...\Packages\ with its trailing backslash, ready for pfn to be appended.
                string strAppPfile = localFolderPath.Substring(0, localFolderPath.LastIndexOf("\\", System.StringComparison.OrdinalIgnoreCase));
                string strPkgFile = strAppPfile.Substring(0, strAppPfile.LastIndexOf("\\", System.StringComparison.OrdinalIgnoreCase) + 1);
                // Called only for its exception: it throws when the folder is missing, and its
                // returned list is ignored.
                System.IO.Directory.GetDirectories(strPkgFile + pfn);
                return true;
            }
            catch (System.UnauthorizedAccessException) {
                // Access denied means the folder exists, so the app is treated as installed.
                return true;
            }
            catch {
                // Any other failure, such as a missing folder or a path too short to strip two
                // segments, means not installed.
                return false;
            }
        }
    }

    internal class InstallChecker {
        /// <summary>
        /// Each template has a {0} slot that DetectCore fills with the pfn, or with its braced
        /// upper-case GUID form.
        /// </summary>
        const string Wp8Local = @"C:\Data\Users\DefApps\AppData\{0}\Local";

        const string Wp8SdCard = @"D:\WPSystem\AppData\{0}\local";

        const string Wp81Local = @"C:\Data\Users\DefApps\APPDATA\Local\Packages\{0}\LocalState";

        const string Wp81SdCard = @"D:\WPSystem\AppData\Local\Packages\{0}\LocalState";

        public InstallChecker(string id, string pfn)
            : base() {
            this.Id = id;
            this.Pfn = pfn;
        }
        public string Id { get; }

        public string Pfn { get; }

        public bool Check() {
            var adPlats = new int[5];
            var tmpPfn = Pfn;
            // A pfn that parses as a GUID is tried against the Wp8 layouts before the Wp81 ones,
            // and any other pfn gets the Wp81 layouts first; Win10Local comes first in both cases.
            if (!System.Guid.TryParse(Pfn, out System.Guid guidPfn))
            {
                adPlats[0] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Win10Local;
                adPlats[1] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp81Local;
                adPlats[2] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp81SdCard;
                adPlats[3] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp8Local;
                adPlats[4] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp8SdCard;
            }else
            {
                // For example 12345678-aaaa-bbbb-cccc-1234567890ab becomes
                // {12345678-AAAA-BBBB-CCCC-1234567890AB}, the form put into the templates.
                tmpPfn = guidPfn.ToString("B").ToUpper();
                adPlats[0] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Win10Local;
                adPlats[1] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp8Local;
                adPlats[2] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp8SdCard;
                adPlats[3] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp81Local;
                adPlats[4] = (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp81SdCard;
            }
            bool ret = false;
            // Every slot holds one of the five switch cases; ret is overwritten by each probe and
            // the loop ends at the first true, so Check is true if any layout matched.
            foreach (var adPlat in adPlats)
            {
                switch (adPlat)
                {
                    case (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp8Local:
                        {
                            ret = DetectCore(Wp8Local, tmpPfn);
                        }
                        break;
                    case (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp8SdCard:
                        {
                            //sd卡
                            ret = DetectCore(Wp8SdCard, tmpPfn);
                        }
                        break;
                    case (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp81Local:
                        {
                            ret = DetectCore(Wp81Local, tmpPfn);
                        }
                        break;

                    case (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Wp81SdCard:
                        {
                            ret = DetectCore(Wp81SdCard, tmpPfn);
                        }
                        break;
                    case (int)global::SeldaLor.Services.Apis.ResourceDispatcher.AdPlatformType.Win10Local:
                        {
                            ret = DetectCore(SeldaLor.Utilities.DeviceInfo.Info.Win10Local, tmpPfn);
                        }
                        break;

                }

                if (ret)
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Fills the template's {0} with the value passed as url and lists subfolders only to see
        /// whether the folder opens: success or access denied gives true, any other exception
        /// false.
        /// </summary>
        static bool DetectCore(string path, string url) {
            try {
                string actualPath = string.Format(path, url);
                System.IO.Directory.GetDirectories(actualPath);

                return true;
            }
            catch (System.UnauthorizedAccessException) {
                return true;
            }
            catch (System.Exception) {
                return false;
            }
        }
    }

}
