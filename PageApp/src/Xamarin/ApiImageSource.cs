/*
 * Resolves ApiUrl to an image address through PageApp.LoadImage, then wraps it in a UriImageSource
 * whose caching follows PageApp.ImageCache.
 */
using System;
using Xamarin.Forms;

namespace PageApp.Xamarin
{
    public class ApiImageSource : ImageSource
    {
        public string ApiUrl { get; set; }

        public async System.Threading.Tasks.Task<ImageSource> GetImageSource()
        {
            var url = await PageApp.LoadImage(ApiUrl);

            // ImageCache counts days: 7 caches for a week, and zero or less turns caching off.
            return new UriImageSource()
            {
                Uri = new Uri(url),
                CachingEnabled = PageApp.ImageCache > 0,
                CacheValidity = new TimeSpan(PageApp.ImageCache, 0, 0, 0)
            };
        }
    }
}
