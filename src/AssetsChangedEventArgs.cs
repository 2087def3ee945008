/*
 * Wraps a sequence of asset records with an integer event type, and gives its count and
 * bounds-checked access by position.
 */
namespace SeldaLor
{
    using SeldaLor.Models;
    using System.Linq;
    using System.Collections.Generic;

    public sealed partial class AssetsChangedEventArgs : IAssetsChangedEventArgsClass
    {
        public IEnumerable<AssetsInfo> Assets { get; private set; }

        public int EventType { get; private set; }

        internal AssetsChangedEventArgs(IEnumerable<AssetsInfo> assets, int eventType)
        {
            this.Assets = assets ?? throw new System.ArgumentNullException("assets");
            this.EventType = eventType;
        }

        /// <summary>
        /// 获得已经刷新或者无效刷新的数量
        /// </summary>
        public int GetAssetsCount()
        {
            return this.Assets.Count();
        }

        public AssetsInfo GetAssetElementAt(int i)
        {
            // An index outside 0 to count minus one returns null instead of throwing; with three
            // assets, index 3 gives null.
            if (i < 0 || i >= this.Assets.Count())
            {
                return null;
            }

            return this.Assets.ElementAt(i);
        }
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AssetsChangedEventArgs))]
    [global::System.Runtime.InteropServices.Guid("3BF3C6E1-D6F8-4B82-9C33-1D7FAEA16C0B")]
    interface IAssetsChangedEventArgsClass
    {
    }
}
