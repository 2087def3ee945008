/*
 * Base of the ad caches: downloads a resource once into a per-cache folder of the app's local cache
 * folder, under a sub folder the caller names (the ad type and unit), and stores it under a file
 * name hashed from its Uri, which callers also use as a key. Each cache turns a stored file into its
 * own item type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Web.Http;

namespace SeldaLor.Utilities.Cache
{
    internal abstract class CacheBase<T>
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly string _folderName;

        protected CacheBase(string folderName)
        {
            _folderName = folderName;
        }

        /// <summary>
        /// How long a stored file counts as fresh.
        /// </summary>
        public TimeSpan CacheDuration { get; set; } = TimeSpan.FromDays(1);

        /// <summary>
        /// The stored file's name for a Uri: the hex MD5 of the Uri text, the same on every run.
        /// </summary>
        public static string GetCacheFileName(Uri uri)
        {
            return uri.ToString().Md5();
        }

        protected abstract Task<T> InitializeTypeAsync(StorageFile file);

        public async Task<T> GetFromCacheAsync(Uri uri, string cachePath)
        {
            return await InitializeTypeAsync(await GetFileAsync(uri, cachePath));
        }

        public async Task PreCacheAsync(Uri uri, string cachePath)
        {
            await GetFileAsync(uri, cachePath);
        }

        /// <summary>
        /// Picks one stored file at random; an empty folder gives a null name.
        /// </summary>
        public async Task<(string, T)> GetRandomFromCacheAsync(string cachePath)
        {
            var files = await (await GetFolderAsync(cachePath)).GetFilesAsync();
            if (files.Count == 0)
            {
                return (null, default(T));
            }
            var file = files[new Random().Next(files.Count)];
            return (file.Name, await InitializeTypeAsync(file));
        }

        /// <summary>
        /// Deletes the files older than duration and adds their names to removed.
        /// </summary>
        public async Task ClearAsync(TimeSpan duration, string cachePath, List<string> removed)
        {
            foreach (var file in await (await GetFolderAsync(cachePath)).GetFilesAsync())
            {
                if (DateTimeOffset.Now - file.DateCreated > duration)
                {
                    await file.DeleteAsync();
                    removed.Add(file.Name);
                }
            }
        }

        private async Task<StorageFile> GetFileAsync(Uri uri, string cachePath)
        {
            var folder = await GetFolderAsync(cachePath);
            var name = GetCacheFileName(uri);
            if (await folder.TryGetItemAsync(name) is StorageFile cached && DateTimeOffset.Now - cached.DateCreated <= CacheDuration)
            {
                return cached;
            }
            var buffer = await Http.GetBufferAsync(uri);
            var file = await folder.CreateFileAsync(name, CreationCollisionOption.ReplaceExisting);
            await FileIO.WriteBufferAsync(file, buffer);
            return file;
        }

        private async Task<StorageFolder> GetFolderAsync(string cachePath)
        {
            var folder = await ApplicationData.Current.LocalCacheFolder.CreateFolderAsync(_folderName, CreationCollisionOption.OpenIfExists);
            foreach (var part in cachePath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                folder = await folder.CreateFolderAsync(part, CreationCollisionOption.OpenIfExists);
            }
            return folder;
        }
    }
}
