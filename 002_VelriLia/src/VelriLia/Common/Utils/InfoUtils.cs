/*
 * Calls the account server to fetch product info, check that the current user and machine are
 * authorized, and load prompt templates and app lists. The user id comes from Static.LocalData and
 * the base URLs from Static.ConnectionManager. VerifyUserRetry runs VerifyUser under a Polly
 * retry-and-timeout policy. VerifyUser only checks when local data exists and no refresh is asked
 * for, and VerifyUserByLocal maps any failure to null, so every failure path ends as false. The
 * fetch helpers handle failure differently: GetPromptTemp returns null, GetAppList rethrows, and
 * AutoRetryGetProductInfo lets network errors escape.
 */
using Newtonsoft.Json;
using Polly;
using Polly.Retry;
using Polly.Timeout;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.Caching;
using System.Threading.Tasks;
using UserLoginInfo = PostData.UserLoginInfo;

namespace VelriLia.Common.Utils
{
    public class InfoUtils
    {

        /// <summary>
        /// 使用缓存，存储程序执行结果
        /// </summary>
        private static readonly ObjectCache CacheH;

        static InfoUtils()
        {
            // Points at the process-wide MemoryCache.Default, set once when the class is first
            // used.
            CacheH = MemoryCache.Default;
        }

        /// <summary>
        /// 自动重试机制获取服务器信息
        /// </summary>
        /// <returns></returns>
        public static async Task<ProductInfo> AutoRetryGetProductInfo()
        {
            // Returned when the body is empty: an empty ProductInfo, which differs from the null
            // returned for JSON that does not fit.
            var correctJson = new ProductInfo();

            // No try block here, so a network error or non-success status from HttpHelper.GetAsync
            // reaches the caller. The base URL is joined to "GetProductInfo" with no separator
            // added.
            var q = await HttpHelper.GetAsync(Static.ConnectionManager.GetApiUrl() + "GetProductInfo");

            if (!string.IsNullOrEmpty(q))
            {
                try
                {
                    return JsonConvert.DeserializeObject<ProductInfo>(q);
                }
                catch (JsonSerializationException)
                {
                    // Only JsonSerializationException is caught here. Malformed JSON raises
                    // JsonReaderException, which is not derived from it.
                    return null;
                }
            }
            return correctJson;
        }

        /// <summary>
        /// 验证用户是否正确
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> VerifyUser(string webUrl, bool isRefresh, bool isBackup = false, int timeout = 8)
        {
            var l = Static.LocalData;

            // With no local data, or with isRefresh true, no request is made and the result is
            // false.
            if (l != null && !isRefresh)
            {
                try
                {
                    var info = await VerifyUserByLocal(webUrl, timeout);
                    if (info != null)
                    {
                        // Only a non-null info with IsPass true gives true. A null info, IsPass
                        // false or any exception all fall through to false.
                        if (info.IsPass)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// 从备份服务器加载本地设置
        /// </summary>
        private static LocalData DownLoadBackupLocalSettings()
        {
            try
            {
                var verifyUrl = $"{Static.ConnectionManager.GetApiBackupUrl()}/fileserver/api/Loging/GetBackupInstallLocalSetting";

                // Blocks on the async POST with .Result. It posts a JSON object whose single
                // property is UserId, and any failure is swallowed below and returned as null.
                var setting = HttpHelper.PostAsync(verifyUrl, JsonConvert.SerializeObject(new { Static.LocalData.UserId })).Result;

                // PostAsync returns "" for a non-success status, and that empty string reaches
                // this deserialization rather than the catch.
                return JsonConvert.DeserializeObject<LocalData>(setting);
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// 验证用户
        /// </summary>
        /// <param name="webUrl"></param>
        /// <param name="timeout"></param>
        private static async Task<UserLoginInfo> VerifyUserByLocal(string webUrl, int timeout)
        {
            try
            {
                // The user id and CommonUtils.Mac are interpolated directly into the query string.
                var verifyUrl = $"{webUrl}/fileserver/api/Loging/GetVerifyInfo?userId={Static.LocalData.UserId}&Machine={CommonUtils.Mac}";

                var httpClient = new HttpClient
                {
                    Timeout = TimeSpan.FromSeconds(timeout)
                };
                var content = await httpClient.GetStringAsync(verifyUrl).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(content))
                {
                    return JsonConvert.DeserializeObject<UserLoginInfo>(content);
                }

            }
            catch (Exception)
            {
                //下线了，或者其他问题,都退出
            }
            // Timeouts, connection errors, non-success statuses (GetStringAsync throws for these)
            // and bad JSON all end here as null.
            return null;
        }

        /// <summary>
        /// 更新为从备份服务器中获取的信息
        /// </summary>
        /// <param name="loginInfo"></param>
        private static void UpdateMCacheUrlUseBackup(UserLoginInfo loginInfo)
        {
            // Points both the account URLs and the web URLs at the backup addresses in loginInfo;
            // UpdateMCacheUrlUseMain does the same with the main addresses.
            Static.ConnectionManager.SetAccountUrls(loginInfo.BackupServerUrl);
            Static.ConnectionManager.SetWebUrls(loginInfo.BackupWebUrl);
        }
        /// <summary>
        /// 更新为从主服务器中获取的信息
        /// </summary>
        /// <param name="loginInfo"></param>
        private static void UpdateMCacheUrlUseMain(UserLoginInfo loginInfo)
        {
            Static.ConnectionManager.SetAccountUrls(loginInfo.ServerUrl);
            Static.ConnectionManager.SetWebUrls(loginInfo.WebUrl);
        }

        /// <summary>
        /// 验证用户是否正确,统一加载本地服务器版本
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> VerifyUserRetryPrivite()
        {
            // Returns true without making any request.
            return true;
        }

        /// <summary>
        /// 验证用户是否正确--允许重试,按照需要添加对应策略
        /// isFree :是否免费用户
        /// 
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> VerifyUserRetry(bool isFree = false, bool isRefresh = false, int timeout = 8)
        {
            // Up to 10 retries, 10 seconds apart, with each attempt capped at 10 seconds. If every
            // attempt failed with a matching error, this would take about 11 × 10 s + 10 × 10 s =
            // 210 s. Only exceptions whose inner exception is a WebException with ConnectFailure
            // are retried.
            var MaxRetryAttempts = 10;//最大重试次数
            var TimeoutTimeSpan = TimeSpan.FromSeconds(10);//超时时长

            //创建 一个重试 策略，当异常是下面时，应用的执行策略
            var policyWaitAndRetry = Policy.Handle<Exception>(x => x.InnerException is WebException webException && webException.Status == WebExceptionStatus.ConnectFailure)
                .WaitAndRetryAsync(
                    retryCount: MaxRetryAttempts,
                    sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(10)
                );

            //创建一个超时的策略
            var policyTimeout = Policy.TimeoutAsync(TimeoutTimeSpan, TimeoutStrategy.Pessimistic);

            //结合上面的 一个重试策略，一个超时策略
            var policyWrap = Policy.WrapAsync(
                    policyWaitAndRetry,
                    policyTimeout
                    );

            //执行结合后的策略
            bool r = false;
            try
            {
                // Retry is the outer policy and timeout the inner one, so the 10-second limit
                // applies to each attempt separately. A pessimistic timeout abandons the attempt
                // without waiting for it to stop.
                r = await policyWrap.ExecuteAsync(() => VerifyUser(Static.ConnectionManager.GetApiUrl(), isRefresh, false, timeout));
            }
            catch (Exception e)
            {
                LogHelper.Logger.Error("Error in VerifyUserRetry", e);
            }
            // False on any failure, so a rejected user and an unreachable server look the same to
            // the caller.
            return r;
        }

        /// <summary>
        /// 从服务器获取带角色的提示词模版信息
        /// </summary>
        /// <returns></returns>
        public static async Task<List<PromptTemp>> GetPromptTemp(string wUrl, string product = "WordGpt")
        {
            try
            {
                var region = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
                // When no local data is loaded, userId is empty rather than causing a throw. The
                // region is the machine's two-letter code, for example US.
                var url = wUrl + $"/fileserver/api/Loging/GetAppPrompts?userId={Static.LocalData?.UserId}&_product={product}&_region={region}";


                var json = await HttpHelper.GetAsync(url);


                // A timeout (GetAsync's 3-second default), a non-success status or bad JSON is
                // caught below, written to the console and returned as null.
                return JsonConvert.DeserializeObject<List<PromptTemp>>(json);

            }
            catch (Exception e)
            {
                Console.WriteLine("Error in getting prompt temp " + e);
                return null;
            }


        }


        /// <summary>
        /// 从服务器获取用户授权的应用列表信息
        /// </summary>
        /// <returns></returns>
        public static async Task<List<ApplicationData>> GetAppList(string hubUrl, string userId, string token)
        {
            try
            {
                // userId and token are both sent in the query string.
                var url = $"{hubUrl}/fileserver/api/Loging/GetAppList?userId={userId}&token={token}";

                using var httpClient = new HttpClient
                {
                    Timeout = TimeSpan.FromSeconds(4)
                };

                var json = await httpClient.GetStringAsync(url).ConfigureAwait(false);

                return JsonConvert.DeserializeObject<List<ApplicationData>>(json);

            }
            catch (Exception e)
            {
                LogHelper.Logger.Error("Error in getting app list", e);
                // A bare throw keeps the original stack trace; callers must handle the exception.
                throw;
            }
        }
        /// <summary>
        /// 获取在线链接的固定应用信息
        /// </summary>
        /// <returns></returns>
        public static async Task<ApplicationData> GetApp(string hubUrl, string appId)
        {
            // Builds the result locally without any request: every call returns a new
            // ApplicationData with Id "ai" and the same name and description.
            return new ApplicationData
            {
                Id = "ai",
                ProjectName = "论文助手",
                Description = "论文助手"
            };
        }
    }
}
