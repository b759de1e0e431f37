/*
 * Bundles one value with the key, region and tags that AppFabricManager uses when it writes the
 * value to the AppFabric cache.
 */
using System;
using System.Collections.Generic;
using Microsoft.ApplicationServer.Caching;

namespace Dornetix.Framework.Website.CacheHelper
{
    /// <summary>
    /// T 可為Class,Any Type
    /// </summary>
    public class CacheItem<T>
    {
        public string key { get; set; }
        public string regionName { get; set; }
        /// <summary>
        /// Null when no tags were given, which makes AppFabricManager.SetSingleObj use the untagged
        /// Put.
        /// </summary>
        public List<DataCacheTag> tags { get; set; }
        public T TData { get; set; }


        /// <summary>
        /// 適用於批次放入Cache de資料
        /// </summary>
        public CacheItem(string key, string regionName, T TData, List<string> strTags)
        {
            this.key = key;
            this.regionName = regionName;
            this.TData = TData;
            // Example: strTags {"news","top"} gives two DataCacheTag objects, while a null or
            // empty list leaves tags null.
            if (strTags != null && strTags.Count > 0)
            {
                tags = new List<DataCacheTag>();
                foreach (string tag in strTags)
                {
                    tags.Add(new DataCacheTag(tag));
                }
                
            }
        }

        /// <summary>
        /// Leaves every property at its default, so the caller sets them through the setters.
        /// </summary>
        public CacheItem()
        {
        }
    }
}
