/*
 * Reads the installed package's AppxManifest.xml as text, parses it with XmlDocument and collects
 * the Name attribute of each child of one fixed node into a list. EnsuareManifestSettings throws
 * when that list lacks internetClient. GetCapabilities turns any failure while reading or walking
 * the XML into an empty list, so a missing file or a different node layout makes
 * EnsuareManifestSettings throw as if the capability were absent.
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
            StorageFile sf = await Package.Current.InstalledLocation.GetFileAsync(FileName);
            string conString = await FileIO.ReadTextAsync(sf);
            XmlDocument xm = new XmlDocument();
            xm.LoadXml(conString);
            // Returns the children of the document's second top-level node; GetCapabilities then
            // picks from this list by position.
            return xm.ChildNodes[1].ChildNodes;
        }

        /// <summary>
        ///确认清单能力是否开启
        /// </summary>
        public static async void EnsuareManifestSettings()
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
                XmlNodeList xnl = await InitAppxmanifestFile();
                // Walks every child of the node at index 7; one child without a Name attribute
                // throws, and the catch below discards the names gathered so far.
                for (int i = 0; i < xnl[7].ChildNodes.Count; i++)
                {
                    caps.Add(xnl[7].ChildNodes[i].Attributes["Name"].Value);
                }
                return caps;
            }
            catch (System.Exception)
            {
                // Any error, including a node list shorter than eight entries, yields an empty
                // list rather than a partial one.
                return new List<string>();
            }
        }
    }
}
