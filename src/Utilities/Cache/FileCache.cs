/*
 * The ad media file cache (videos): stored files come back as they are.
 */
using System.Threading.Tasks;
using Windows.Storage;

namespace SeldaLor.Utilities.Cache
{
    internal sealed class FileCache : CacheBase<StorageFile>
    {
        public static FileCache Instance { get; } = new FileCache();

        private FileCache() : base("FileCache")
        {
        }

        protected override Task<StorageFile> InitializeTypeAsync(StorageFile file)
        {
            return Task.FromResult(file);
        }
    }
}
