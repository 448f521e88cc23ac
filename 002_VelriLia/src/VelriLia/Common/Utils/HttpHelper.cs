/*
 * Wraps HttpClient for one-shot requests. Each call builds and disposes its own client with a
 * timeout in seconds, and logs any exception through LogHelper.Logger before rethrowing it.
 * GetAsync and the two download methods turn a non-success status into an exception through
 * EnsureSuccessStatusCode. The two POST methods return an empty string instead, so their callers
 * must check for "" as well as catch. The download methods write the response body to a local
 * path, replacing any file already there, and return that path.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace VelriLia.Common.Utils
{
    public class HttpHelper
    {
        /// <summary>
        ///  异步get 请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static async Task<string> GetAsync(string url, int time = 3)
        {
            // A timeout surfaces from HttpClient as a TaskCanceledException, which is logged and
            // rethrown like any other failure.
            try
            {
                using (var client = new HttpClient())
                {
                    // time is in whole seconds. With the default of 3, a request that has not
                    // finished within 3 seconds is cancelled.
                    client.Timeout = TimeSpan.FromSeconds(time);
                    var response = await client.GetAsync(url);
                    // Throws HttpRequestException for any non-2xx status, so only bodies from
                    // successful responses are returned.
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                LogHelper.Logger.Error("Error in GetAsync", e);
                throw e;
            }
        }

        /// <summary>
        /// post请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData"></param>
        /// <param name="sec"></param>
        /// <returns></returns>
        public static async Task<string> PostAsync(string url, string postData, int sec = 3)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(sec);

                    // StringContent sends postData as UTF-8 text, and the next line replaces its
                    // content type with application/json. postData must therefore already be
                    // serialized JSON.
                    HttpContent content = new StringContent(postData);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                    // ConfigureAwait(false) lets the rest of the method resume without the
                    // caller's synchronization context. DownLoadBackupLocalSettings blocks on this
                    // call with .Result.
                    var response = await client.PostAsync(url, content).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        // A non-success status does not throw here; the empty string is the only
                        // signal the caller gets.
                        return "";
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Logger.Error("Error in PostAsync", e);
                throw e;
            }
        }
        
        /// <summary>
        /// post图片数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static async Task<string> PostAsyncImage(string url, string postData)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // Fixed 4-second timeout; unlike PostAsync, this method has no parameter to
                    // change it.
                    client.Timeout = TimeSpan.FromSeconds(4);

                    // The payload is a string labelled image/png, so the caller must already have
                    // carried any image data into postData as text.
                    HttpContent content = new StringContent(postData);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/png");

                    var response = await client.PostAsync(url, content);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Logger.Error("Error in ConvertPdf2WordAsync", e);
                throw e;
            }
        }

        /// <summary>
        /// 下载转换后的word文档
        /// </summary>
        /// <param name="cUrl"></param>
        /// <param name="fileName"></param>
        public static async Task<string> ConvertPdf2WordAsync(string cUrl, string fileName)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // GetAsync buffers the whole body before it returns, so these 5 seconds must
                    // cover the entire download, not just the response headers.
                    client.Timeout = TimeSpan.FromSeconds(5);

                    // new Uri throws UriFormatException for a malformed or relative cUrl, and that
                    // exception ends in the catch block like a network error.
                    var response = await client.GetAsync(new Uri(cUrl));
                    response.EnsureSuccessStatusCode();

                    using (var fileStream = await response.Content.ReadAsStreamAsync())
                    {
                        // Any file already at fileName is deleted before writing. A failure after
                        // this point leaves no file, or a partial one, rather than the old one.
                        if (System.IO.File.Exists(fileName))
                        {
                            System.IO.File.Delete(fileName);
                        }
                        using (System.IO.FileStream outputFileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
                        {
                            // Synchronous copy of the already-buffered body into the new file.
                            fileStream.CopyTo(outputFileStream);
                        }
                    }
                }
                // Returns the same path it was given, so the result only confirms that the
                // download finished.
                return fileName;
            }
            catch (Exception e)
            {
                LogHelper.Logger.Error("Error in ConvertPdf2WordAsync", e);
                throw e;
            }
        }

        /// <summary>
        /// 下载转换后的ofd文档
        /// </summary>
        /// <param name="cUrl"></param>
        /// <param name="fileName"></param>
        public static async Task<string> ConvertDoc2OfdAsync(string cUrl, string fileName)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Same steps as ConvertPdf2WordAsync: a 5-second timeout, a status check,
                    // replacing the file at fileName, then returning that path.
                    client.Timeout = TimeSpan.FromSeconds(5);

                    var response = await client.GetAsync(new Uri(cUrl));
                    response.EnsureSuccessStatusCode();

                    using (var fileStream = await response.Content.ReadAsStreamAsync())
                    {
                        if (System.IO.File.Exists(fileName))
                        {
                            System.IO.File.Delete(fileName);
                        }
                        using (System.IO.FileStream outputFileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
                        {
                            fileStream.CopyTo(outputFileStream);
                        }
                    }
                }
                return fileName;
            }
            catch (Exception e)
            {
                LogHelper.Logger.Error("Error in ConvertDoc2OfdAsync", e);
                throw e;
            }
        }
    }
}
