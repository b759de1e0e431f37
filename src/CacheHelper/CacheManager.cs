/*
 * Caches values in the in-process ASP.NET cache reached through HttpContext.Current, so every call
 * needs a current HTTP request. GetObj returns the cached value for a key, or calls the loader and
 * stores the result through SetObj. SetObj treats a null value as a request to remove the key.
 * Clear and ClearAll remove one entry or every entry, and Log writes a timestamped line.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Dornetix.Framework.Website.CacheHelper {
    /// <summary>
    /// 簡易快取工具
    /// </summary>
    public class CacheManager {
        /// <summary>
        /// Loads from sourceGetter only when the key is absent and stores the result; a null result
        /// leaves the key absent, so every later call loads again.
        /// </summary>
        public static TData GetObj<TData>(String key, Func<TData> sourceGetter) {
            object lockObj = new object();
            // The stored object is cast at the return below, which throws if the key holds a
            // different type.
            object cached = HttpContext.Current.Cache[key];
            if (cached == null) {
                lock (lockObj) {
                    TData returnData = sourceGetter();
                    // Storing through SetObj means a null from the loader removes the key rather
                    // than storing a null.
                    SetObj<TData>(key, returnData);
                    return returnData;
                }
            } else {
                return (TData)cached;
            }
        }

        public static void SetObj<TData>(String key, TData data) {
            // A null value removes any existing entry instead of being stored.
            if (data == null) {
                HttpContext.Current.Cache.Remove(key);
            } else {
                // The indexer sets the entry with no expiration or dependency and overwrites any
                // value already under the key.
                HttpContext.Current.Cache[key] = data;
            }
        }

        public static void Clear(String key) {
            if (HttpContext.Current.Cache[key] != null) {
                HttpContext.Current.Cache.Remove(key);
            }
        }

        public static void ClearAll() {
            // Walks every entry in the application cache and removes each one by its key text.
            System.Collections.IDictionaryEnumerator CacheEnumerator = HttpContext.Current.Cache.GetEnumerator();
            while (CacheEnumerator.MoveNext()) {
                HttpContext.Current.Cache.Remove(CacheEnumerator.Key.ToString());
            }
        }

        /// <summary>
        /// Same format as AppFabricManager.Log: time, colon, message, an extra line break, then a
        /// flush.
        /// </summary>
        public static void Log(String logMessage, System.IO.TextWriter w) {
            w.WriteLine(System.DateTime.Now.ToString() + ":" + logMessage);
            w.Write("\r\n");
            w.Flush();
        }             
    }
}
