/*
 * The ad image cache: stored files come back as bitmap images.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.UI.Xaml.Media.Imaging;

namespace SeldaLor.Utilities.Cache
{
    /// <summary>
    /// Serves cached ad images as bitmaps: each stored file is opened and decoded into a new
    /// BitmapImage.
    /// </summary>
    internal sealed class ImageCache : CacheBase<BitmapImage>
    {
        public static ImageCache Instance { get; } = new ImageCache();

        private ImageCache() : base("ImageCache")
        {
        }

        protected override async Task<BitmapImage> InitializeTypeAsync(StorageFile file)
        {
            var image = new BitmapImage();
            // The read stream is disposed once SetSourceAsync has been awaited, so the file is
            // closed before the image is returned.
            using (var stream = await file.OpenReadAsync())
            {
                await image.SetSourceAsync(stream);
            }
            return image;
        }
    }
}
