/*
 * Reads the installed package's AppxManifest.xml as text, parses it with XmlDocument and collects
 * the Name attribute of each child of its Capabilities element into a list. EnsureManifestSettings
 * throws, to the caller that awaits it, when that list lacks internetClient. GetCapabilities turns a
 * failure while reading the file into an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using Windows.ApplicationModel;
using Windows.Storage;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// AppxManifest.xml 文件帮助器
    /// </summary>
    internal class ManifestHelper
    {
        /// <summary>
        /// 清单文件名
        /// </summary>
        private static string FileName = "AppxManifest.xml";
        /// <summary>
        /// Internet Capability Name
        /// </summary>
        private static string InternetCap = "internetClient";

        /// <summary>
        /// 加载清单文件
        /// </summary>
        /// <returns></returns>
        private static async Task<XmlNodeList> InitAppxmanifestFile()
        {
            // Reads the manifest from the package's install folder, so the check reflects what was
            // packaged with the app.
            StorageFile manifestFile = await Package.Current.InstalledLocation.GetFileAsync(FileName);
            string manifestText = await FileIO.ReadTextAsync(manifestFile);
            XmlDocument manifest = new XmlDocument();
            manifest.LoadXml(manifestText);
            // Returns the children of the Capabilities element, wherever it stands in the manifest.
            return manifest.GetElementsByTagName("Capabilities")[0].ChildNodes;
        }

        /// <summary>
        ///确认清单能力是否开启
        /// </summary>
        public static async Task EnsureManifestSettings()
        {
            List<string> caps = await GetCapabilities();
            // List.Contains compares strings exactly and case-sensitively, so only the spelling
            // internetClient passes.
            if (!caps.Contains(InternetCap)) 
                throw new System.Exception("Required capabilities are missing from manifest (Package.appxmanifest): Internet (Client)");
        }

        /// <summary>
        /// 获取全部能力
        /// </summary>
        /// <returns></returns>
        public static async Task<List<string>> GetCapabilities()
        {
            List<string> caps = new List<string>();
            try
            {
                XmlNodeList capabilityNodes = await InitAppxmanifestFile();
                // Walks every child of Capabilities; comments, whitespace and children without a
                // Name attribute are skipped.
                for (int i = 0; i < capabilityNodes.Count; i++)
                {
                    XmlAttribute name = capabilityNodes[i].Attributes?["Name"];
                    if (name != null) caps.Add(name.Value);
                }
                return caps;
            }
            catch (System.Exception)
            {
                // A manifest that can't be read yields an empty list rather than a partial one.
                return new List<string>();
            }
        }
    }
}
