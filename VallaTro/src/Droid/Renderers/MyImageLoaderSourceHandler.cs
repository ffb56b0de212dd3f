/*
 * Loads a bitmap for a URI image source and falls back to the placeholder drawable resource when
 * no bitmap results. It reads a file from isolated storage when a cached copy younger than the
 * cache time exists, and otherwise downloads the image over HTTP. LoadImageAsync hashes the URI
 * into a cache key, GetStreamAsyncUnchecked chooses between the stored file and GetStreamAsync,
 * and the stream it returns is decoded into the result. Cache freshness is judged only by the
 * stored file's last write time in the ImageLoaderCache folder.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Platform.Compatibility;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Xamarin.Android.Net;

namespace VallaTro.Droid.Renderers
{    
    public class MyImageLoaderSourceHandler : IImageSourceHandler
    {
        /// <summary>
        /// Five days: a cached file last written three days ago is reused, and one written six days
        /// ago is downloaded again.
        /// </summary>
        private TimeSpan CacheTime = new TimeSpan(5, 0, 0, 0);// default cache is 5 days
        public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            var uriSource = imagesource as UriImageSource;
            AppLog.Log.Debug($"[MyImageLoaderSourceHandler] [0] {uriSource?.Uri?.ToString()}");

            Bitmap bitmap = null;

            // Sources that are not UriImageSource, or have no Uri, skip the fetch and go straight
            // to the placeholder.
            if (uriSource?.Uri != null)
            {
                try
                {
                    var cacheKey = GetCacheKey(uriSource.Uri);
                    AppLog.Log.Debug($"MyImageLoaderSourceHandler [2] [{uriSource?.Uri}]");

                    // Any exception from key hashing, fetching or decoding is caught below and
                    // logged, which leaves bitmap null.
                    using (var imageStream = await GetStreamAsyncUnchecked(cacheKey, uriSource.Uri, CacheTime, cancelationToken).ConfigureAwait(false))
                    {
                        bitmap = await BitmapFactory.DecodeStreamAsync(imageStream).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    AppLog.Log.Warn("[MyImageLoaderSourceHandler] [7]", ex);
                }

                AppLog.Log.Debug($"MyImageLoaderSourceHandler [3] [{uriSource?.Uri}], {bitmap != null}");
            }

            if (bitmap == null)    
            {
                AppLog.Log.Debug($"MyImageLoaderSourceHandler [4] Could not retrieve image or image data was invalid: {uriSource}");
                // The placeholder lets the method return an image even when the download, cache
                // read or decode produced none.
                bitmap = await BitmapFactory.DecodeResourceAsync(context.Resources, Resource.Drawable.placeholder);
            }
            
            AppLog.Log.Debug($"MyImageLoaderSourceHandler [5] {uriSource?.Uri?.ToString()}, {bitmap != null}");
            return bitmap;
        }


        private async Task<Stream> GetStreamAsyncUnchecked(string key, Uri uri, TimeSpan cacheValidity, CancellationToken cancellationToken)
        {
            // The stored file is opened for reading with FileShare.ReadWrite, so other opens of
            // the same path for reading or writing are not blocked.
            if (GetHasLocallyCachedCopy(key, cacheValidity))
            {
                var actualPath = Path.Combine(CacheName, key);

                return MyStore.OpenFile(
                    actualPath,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.ReadWrite);
            }
            else
            {
                Stream remoteStream;
                // A null remote stream and a failed fetch both come back to the caller as null.
                try
                {
                    if ((remoteStream = await GetStreamAsync(uri, cancellationToken).ConfigureAwait(false)) == null)
                        return null;
                }
                catch (Exception ex)
                {
                    AppLog.Log.Warn($"Image Loading Error getting stream for {uri}: {ex}");
                    return null;
                }

                return remoteStream;
            }
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            HttpClient client = null;

            try
            {
                client = new HttpClient(new AndroidMessageHandler());
                response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                // A non-success status code is logged and returns null; on success the response
                // content stream is handed to the caller, whose using block disposes it.
                if (!response.IsSuccessStatusCode)
                {
                    AppLog.Log.Warn($"HTTP Request Could not retrieve {uri}, to {response.RequestMessage.RequestUri}, status code {response.StatusCode}");
                    return null;
                }

                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                AppLog.Log.Warn("GetStreamAsync Error", ex);

                // On an exception the client and response are disposed here, and the error is
                // passed to DBExceptionCheck with the Other page ID.
                client?.Dispose();
                response?.Dispose();

                Service.ExceptionCheck.DBExceptionCheck(ex, AppLog.PageID.Other);

                return null;
            }
        }

        //下面三個當照片需要下載時，用來counstom file cache用的，但會影響下載速度
        #region FileCache

        internal const string CacheName = "ImageLoaderCache";

        // This is the Xamarin Forms ApplicationContext, for use with IsolatedStorage.  Unfortunately the (owner) Android context which initiates the request(s) is not the same as this one.
        static readonly IsolatedStorageFile MyStore = IsolatedStorageFile.GetUserStoreForApplication();

        // WARNING: This is just the datetime of the file, not the time the image was loaded. WE refuse to use a header file to another file
        // just to manage the cache. We are seeking speed.
        static DateTime? GetLastWriteTimeUtc(string key)
        {
            var actualPath = Path.Combine(CacheName, key);

            if (!MyStore.FileExists(actualPath))
                return null;

            // A missing file returns null, which GetHasLocallyCachedCopy treats as having no
            // cached copy.
            return MyStore.GetLastWriteTime(actualPath).UtcDateTime;
        }

        bool GetHasLocallyCachedCopy(string key, TimeSpan cacheValidity)
        {
            var now = DateTime.UtcNow;

            var lastWrite = GetLastWriteTimeUtc(key);

            // Both times are UTC, and the copy counts as fresh only when its age is strictly less
            // than cacheValidity.
            return lastWrite != null && (now - lastWrite.Value) < cacheValidity;
        }

        static string GetCacheKey(Uri uri)
        {
            var md5 = MD5.Create();
            // The URI text is MD5-hashed and each of the 16 hash bytes is written as two lowercase
            // hex digits, so the key is a 32-character file name; for example, a byte of 10
            // becomes 0a.
            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(uri.ToString()));
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        #endregion
    }
}
