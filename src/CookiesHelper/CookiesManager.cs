/*
 * Keeps whole-number quantities as sub-values of one named cookie, reading the request cookie and
 * sending changes back on the response. AddToCookies adds to an existing quantity and AddCookies
 * overwrites it. SubtractFromCookies lowers a quantity and UpdataToCookies sets it, and both
 * remove the key when the result is zero or less. RemoveProductOnCookies drops one key and
 * ClearProductOnCookies drops every key. ReadCookies and GetQuantityFromCookies read a value.
 * Every method needs a current HttpContext.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Dornetix.Framework.Website.CookiesHelper
{
    public class CookiesManager
    {
        /**********************
         * KEY為產品資料庫存放編號
         * Value為需存入資料值(內部並沒有做驗證，使用端必須確認 資料值)
        **********************/
        public static HttpCookie AddToCookies(string CookiesName, string DomainName, int ExpiresDate, string key, string value)
        {
            HttpCookie httpCookie;
            // With no cookie of this name in the request, a new cookie is created with the domain,
            // an expiry ExpiresDate days from now and a single sub-key.
            if (HttpContext.Current.Request.Cookies[CookiesName] == null)
            {
                httpCookie = new HttpCookie(CookiesName);
                httpCookie.Domain = DomainName;
                httpCookie.Expires = DateTime.Now.AddDays(ExpiresDate);
                httpCookie[key] = value;
                HttpContext.Current.Response.Cookies.Add(httpCookie);
                return httpCookie;
            }
            else
            {
                httpCookie = HttpContext.Current.Request.Cookies[CookiesName];
                httpCookie.Domain = DomainName;
                // Domain and expiry are set again on every call, so each addition pushes the
                // expiry forward.
                httpCookie.Expires = DateTime.Now.AddDays(ExpiresDate);
                if (httpCookie.Values[key] == null)
                {
                    httpCookie[key] = value.ToString();
                }
                else
                {
                    // An existing value is added numerically. Example: stored "3" plus value "2"
                    // gives "5". Non-numeric text in either value throws FormatException.
                    httpCookie[key] = (Convert.ToInt32(httpCookie[key]) + Convert.ToInt32(value)).ToString();
                }
                HttpContext.Current.Response.AppendCookie(httpCookie);
                return httpCookie;
            }
        }

        /**********************
        * CookiesName為主要Cookies名稱
        * DomainName為Cookies 適用功能變數
        * ExpiresDate為Cookies 時效
        * key為產品資料庫存放編號
        * Value為需存入資料值(內部並沒有做驗證，使用端必須確認 資料值)
        **********************/
        public static HttpCookie AddCookies(string CookiesName, string DomainName, int ExpiresDate, string key, string value)
        {
            HttpCookie httpCookie;
            // Unlike AddToCookies, this method overwrites an existing sub-key. Example: stored "3"
            // with value "2" gives "2".
            if (HttpContext.Current.Request.Cookies[CookiesName] == null)
            {
                httpCookie = new HttpCookie(CookiesName);
                httpCookie.Domain = DomainName;
                httpCookie.Expires = DateTime.Now.AddDays(ExpiresDate);
                httpCookie[key] = value;
                HttpContext.Current.Response.Cookies.Add(httpCookie);
                return httpCookie;
            }
            else
            {
                httpCookie = HttpContext.Current.Request.Cookies[CookiesName];
                httpCookie[key] = value.ToString();
                httpCookie.Domain = DomainName;
                httpCookie.Expires = DateTime.Now.AddDays(ExpiresDate);
                // The request cookie object, with its changes, is added to the response so the
                // browser receives the new value.
                HttpContext.Current.Response.Cookies.Add(httpCookie);
                return httpCookie;
            }
        }
        /**********************
         * CookiesName為主要Cookies名稱
         * key為產品資料庫存放編號
        **********************/
        public static object ReadCookies(string CookiesName, string key)
        {
            HttpCookie httpCookie;
            if (HttpContext.Current.Request.Cookies[CookiesName] == null)
            {

                // Returns null when the cookie or the key is missing. Otherwise it returns the
                // sub-value string as an object.
                return null;
            }
            else
            {
                httpCookie = HttpContext.Current.Request.Cookies[CookiesName];
                if (httpCookie.Values[key] == null)
                {
                    return null;
                }
                else
                {
                    return httpCookie.Values[key];
                }
            }
        }

        /**********************
        * CookiesName為主要Cookies名稱
        * key為產品資料庫存放編號
        * value為產品減少數量
        * 
        * 當預刪減數量會導致負數產品時，會改為REMOVE
       **********************/
        public static HttpCookie SubtractFromCookies(string CookiesName, string key, int value)
        {
            HttpCookie httpCookie = null;
            if (HttpContext.Current.Request.Cookies[CookiesName] != null)
            {
                httpCookie = HttpContext.Current.Request.Cookies[CookiesName];
                if (httpCookie.Values[key] != null)
                {
                    // Example: stored "5" minus 2 stores "3", while minus 5 or more reaches zero
                    // or less and removes the key through RemoveProductOnCookies.
                    if (Convert.ToInt32(httpCookie[key]) - value <= 0)
                    {
                        httpCookie = RemoveProductOnCookies(CookiesName, key);
                    }
                    else
                    {
                        httpCookie[key] = (Convert.ToInt32(httpCookie[key]) - value).ToString();
                    }
                }
                // Runs whenever the cookie exists, so a missing key still sends the cookie back
                // unchanged.
                HttpContext.Current.Response.AppendCookie(httpCookie);
            }
            return httpCookie;
        }

        /// <summary>
        /// Sets the quantity to value exactly, and a value of zero or less removes the key. A
        /// missing cookie returns null, and a missing key returns the cookie without writing
        /// anything to the response.
        /// </summary>
        public static HttpCookie UpdataToCookies(string CookiesName, string key, int value)
        {
            HttpCookie httpCookie = null;
            if (HttpContext.Current.Request.Cookies[CookiesName] != null)
            {
                httpCookie = HttpContext.Current.Request.Cookies[CookiesName];
                if (httpCookie.Values[key] != null)
                {
                    if (value <= 0)
                    {
                        httpCookie = RemoveProductOnCookies(CookiesName, key);
                    }
                    else
                    {
                        httpCookie[key] = value.ToString();
                        HttpContext.Current.Response.AppendCookie(httpCookie);
                    }
                }
            }
            return httpCookie;
        }
        


        /**********************
         * CookiesName為主要Cookies名稱
         * key為產品資料庫存放編號
        **********************/
        public static HttpCookie RemoveProductOnCookies(string CookiesName, string key)
        {
            HttpCookie httpCookie = null;
            if (HttpContext.Current.Request.Cookies[CookiesName] != null)
            {
                httpCookie = HttpContext.Current.Request.Cookies[CookiesName];
                if (httpCookie.Values[key] != null)
                {
                    // Only this sub-key is removed, and the other sub-values stay in the cookie.
                    httpCookie.Values.Remove(key);
                }
                HttpContext.Current.Response.Cookies.Add(httpCookie);
            }

            return httpCookie;
        }

        public static void ClearProductOnCookies(string CookiesName)
        {
            HttpCookie httpCookie;
            if (HttpContext.Current.Request.Cookies[CookiesName] != null)
            {
                httpCookie = HttpContext.Current.Request.Cookies[CookiesName];
                // AllKeys gives an array, so removing entries from Values inside the loop does not
                // change the array being iterated.
                string[] keys = httpCookie.Values.AllKeys;

                foreach (string key in keys)
                {
                    httpCookie.Values.Remove(key);
                }
                // The cookie itself is kept and sent back with no sub-values.
                HttpContext.Current.Response.Cookies.Add(httpCookie);
            }

        }

        public static int GetQuantityFromCookies(string CookiesName, string key)
        {
            HttpCookie httpCookie = null;
            if (HttpContext.Current.Request.Cookies[CookiesName] != null)
            {
                httpCookie = HttpContext.Current.Request.Cookies[CookiesName];
                if (httpCookie.Values[key] != null)
                {
                    // A missing cookie or key gives 0, and non-numeric text throws
                    // FormatException.
                    return Convert.ToInt32(httpCookie.Values[key]);
                }
            }
            return 0;
        }
    }
}
