/*
 * WebClient that sends form-encoded UTF-8 requests with user-id and user-token headers and shares
 * one cookie container across every instance. GetWebRequest attaches that static container to each
 * HTTP request, so cookies set by any response are sent by every client. GetCookie reads them back
 * by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace WPFLauncher.Network
{
    public class HttpClient : System.Net.WebClient
    {
        public static String userID = "";
        public static String userToken = "";
        protected static CookieContainer m_container = new CookieContainer();

        protected static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public HttpClient(bool enableSSL = true)
        {
            this.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            this.Encoding = Encoding.UTF8;
            // The headers copy the static values at construction, so later changes to userID or
            // userToken reach only clients created afterwards.
            this.Headers["user-id"] = userID;
            this.Headers["user-token"] = userToken;

            if (enableSSL)
            {
                // Sets the process-wide callback, which affects every request in the process, not
                // just this client.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
            }
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest result = base.GetWebRequest(address);
            if (result is HttpWebRequest)
            {
                (result as HttpWebRequest).CookieContainer = m_container;
            }
            return result;
        }

        /// <summary>
        /// Returns the first cookie with the given name from any domain or path, or null if there
        /// is none.
        /// </summary>
        public static Cookie GetCookie(string name)
        {
            Cookie cookie = null;
            List<Cookie> lstCookies = GetAllCookies();
            foreach (Cookie c in lstCookies)
            {
                if (c.Name == name)
                {
                    cookie = c;
                    break;
                }
            }
            return cookie;
        }

        private static List<Cookie> GetAllCookies()
        {
            List<Cookie> lstCookies = new List<Cookie>();
            // CookieContainer offers no public way to list every cookie, so its private domain
            // table is read by reflection. This depends on the framework's internal field names
            // m_domainTable and m_list.
            Hashtable table = (Hashtable)m_container.GetType().InvokeMember("m_domainTable", BindingFlags.NonPublic |
                BindingFlags.GetField | BindingFlags.Instance, null, m_container, new object[] { });
            foreach (object pathList in table.Values)
            {
                SortedList lstCookieCol = (SortedList)pathList.GetType().InvokeMember("m_list", BindingFlags.NonPublic |
                    BindingFlags.GetField | BindingFlags.Instance, null, pathList, new object[] { });
                foreach (CookieCollection colCookies in lstCookieCol.Values)
                    foreach (Cookie c in colCookies)
                        lstCookies.Add(c);
            }

            return lstCookies;
        }
    }
}
