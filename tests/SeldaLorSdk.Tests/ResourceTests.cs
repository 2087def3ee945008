/*
 * Checks that each Resources.resw under Strings has a non-empty value for every key the code looks
 * up. Those keys are a fixed list plus keys built from the country codes in CountryCodeConfig.cs,
 * the IdDocumentType names and the positive error codes in ErrorHandler.ErrorList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SeldaLor.Models;
using SeldaLor.Services.Core.Transport;
using Xunit;

namespace SeldaLor.Tests
{
    public class ResourceTests
    {
        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test output folder until a folder holds both Strings and
            // SeldaLorSdk.csproj; if it passes the drive root, dir becomes null and the next
            // access throws.
            while (!Directory.Exists(Path.Combine(dir.FullName, "Strings")) || !File.Exists(Path.Combine(dir.FullName, "SeldaLorSdk.csproj")))
                dir = dir.Parent;
            return dir.FullName;
        }

        private static void AssertHasKeys(IEnumerable<string> keys)
        {
            var files = Directory.GetFiles(Path.Combine(FindRoot(), "Strings"), "Resources.resw", SearchOption.AllDirectories);
            Assert.NotEmpty(files);
            foreach (var file in files)
            {
                // The cast of a missing value element gives null, so keys with a missing or empty
                // value count as absent.
                var names = XDocument.Load(file).Root.Elements("data")
                    .Where(d => !string.IsNullOrEmpty((string)d.Element("value")))
                    .Select(d => (string)d.Attribute("name")).ToHashSet();
                // Each language file is checked on its own, and comparing with an empty array
                // makes the failure list the missing keys of that file.
                Assert.Equal(Array.Empty<string>(), keys.Where(k => !names.Contains(k)));
            }
        }

        [Fact]
        public void KeysNamedByTheCodeArePresent()
        {
            AssertHasKeys(new[]
            {
                "ErrorCodePrefix", "ErrorCodeUnknown", "GetCodeButton.Content", "SkipAd",
                "TipsCancelPayment", "TipsCancelSharing", "TipsSharingSuccess", "TipsSharingFail",
                "CoverCacheUserTipsTitle", "CoverCacheUserTipsContent", "CoverCacheUserTipsConfirm", "CoverCacheUserTipsCancel",
                "RemoveHistoryUserTipsTitle", "RemoveHistoryUserTipsContent", "RemoveHistoryUserTipsConfirm", "RemoveHistoryUserTipsCancel",
            });
        }

        [Fact]
        public void KeysBuiltFromKnownSetsArePresent()
        {
            var config = File.ReadAllText(Path.Combine(FindRoot(), "src", "Utilities", "CountryCodeConfig.cs"));
            // Pulls each Code="..." entry from the source text, so {Code="US" gives the key
            // CountryCode_US.
            var countries = Regex.Matches(config, "\\{Code=\"(\\w+)\"").Select(m => "CountryCode_" + m.Groups[1].Value).ToList();
            // Without this check, a regex that matched nothing would make the key check pass with
            // no keys.
            Assert.NotEmpty(countries);
            AssertHasKeys(countries
                .Concat(Enum.GetNames(typeof(IdDocumentType)).Select(n => "CardType_" + n))
                .Concat(ErrorHandler.ErrorList.Keys.Where(c => c > 0).Select(c => "ErrorCode" + c)).ToList());
        }
    }
}
