/*
 * Wraps a sequence of asset records with an integer event type, and gives its count and
 * bounds-checked access by position.
 */
namespace SeldaLor
{
    using SeldaLor.Models;
    using System.Linq;
    using System.Collections.Generic;

    internal sealed partial class AssetsChangedEventArgs2 : IAssetsChangedEventArgsClass
    {
        internal AssetsChangedEventArgs2(IEnumerable<AssetsInfo2> assets, int eventType)
        {
            this.Assets = assets ?? throw new System.ArgumentNullException("assets");
            this.EventType = eventType;
        }

        public int GetAssetsCount()
        {
            return this.Assets.Count();
        }

        public AssetsInfo2 GetAssetElementAt(int i)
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
}
