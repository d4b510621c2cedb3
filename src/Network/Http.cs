using System;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Util;

namespace WPFLauncher.Network
{
    /// <summary>
    /// The HttpClient with its headers and cookies, posting JSON.
    /// </summary>
    public class Http : HttpClient
    {
        /// <summary>
        /// Returns the response text, or null when the request fails; the failure is logged.
        /// </summary>
        public string PostJson(string url, string json)
        {
            try
            {
                Headers[System.Net.HttpRequestHeader.ContentType] = "application/json";
                return UploadString(url, "POST", json);
            }
            catch (Exception e)
            {
                Logger.Default.Error(e, "PostJson Failed: " + url);
                return null;
            }
        }

        /// <summary>
        /// Posts on a worker thread; the callback, when there is one, gets the response there.
        /// </summary>
        public static void PostAsync(string url, string json, Action<string> callback)
        {
            Singleton<ThreadManager>.Instance.Create(() =>
            {
                string response;
                using (Http http = new Http())
                {
                    response = http.PostJson(url, json);
                }
                if (callback != null)
                {
                    callback(response);
                }
            });
        }
    }
}
