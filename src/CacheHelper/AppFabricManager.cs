/*
 * Reads and writes typed objects in an AppFabric cache through one shared DataCache client, which
 * AppFabricUtil supplies when this class is first used. GetObjList returns every object in a
 * region, or only those carrying all the given tags. When that lookup finds nothing, it calls the
 * supplied loader, writes each returned CacheItem back through SetObj and SetSingleObj, and
 * returns their data. Clear and ClearAll remove a single key or empty a whole region, and Log
 * writes a timestamped line to a writer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ApplicationServer.Caching;

namespace Dornetix.Framework.Website.CacheHelper
{
    public class AppFabricManager
    {
        /// <summary>
        /// Every method here uses this client, which is created once, when the class is first used.
        /// </summary>
        private static DataCache m_cache = AppFabricUtil.GetCache();

        /// <summary>
        /// A null tags argument reads the whole region. Otherwise an object must carry every listed
        /// tag. The loader runs only when the lookup returns zero objects, so a region that is
        /// partly filled is returned as it is.
        /// </summary>
        public static List<T> GetObjList<T>(String regionName, Func<List<CacheItem<T>>> sourceGetter, IEnumerable<string> tags = null)
        {

            List<T> retLst = new List<T>();
            List<DataCacheTag> lstTag = new List<DataCacheTag>();
            IEnumerable<KeyValuePair<string, object>> returnObjs = null;
            if (tags == null)
            {
                returnObjs = m_cache.GetObjectsInRegion(regionName);
            }
            else
            {
                foreach (var s in tags)
                {
                    lstTag.Add(new DataCacheTag(s));
                }
                returnObjs = m_cache.GetObjectsByAllTags(lstTag, regionName);
            }
            // Example: with tags {"a","b"} and cached objects tagged only "a", the lookup yields
            // zero objects, so the data is loaded from the source and cached again.
            if (returnObjs.Count() > 0)
            {
                foreach (var d in returnObjs)
                {
                    // The cast throws InvalidCastException if the region holds objects of another
                    // type.
                    retLst.Add((T)d.Value);
                }
                return retLst;
            }
            else
            {
                // Each loaded item is stored under its own key, region and tags, which can differ
                // from the regionName passed in here.
                List<CacheItem<T>> retObj = sourceGetter();
                SetObj<T>(retObj);
                foreach (var c in retObj)
                {
                    retLst.Add(c.TData);
                }
                return retLst;
            }
        }

        public static void SetSingleObj<T>(CacheItem<T> cacheItem)
        {
            // The tagged Put is used only for a non-empty tag list. CacheItem leaves tags null
            // when it gets no tags.
            if (cacheItem.tags != null && cacheItem.tags.Count > 0)
            {
                m_cache.Put(cacheItem.key, cacheItem.TData, cacheItem.tags, cacheItem.regionName);
            }
            else
            {
                m_cache.Put(cacheItem.key, cacheItem.TData, cacheItem.regionName);
            }
        }


        public static void SetObj<T>(List<CacheItem<T>> listCacheItem)
        {
            if (listCacheItem.Count > 0)
            {
                foreach (var ci in listCacheItem)
                {
                    SetSingleObj<T>(ci);
                }
            }
        }

        /// <summary>
        /// An empty regionName removes the key without naming a region, so a key stored in a named
        /// region needs that region passed here.
        /// </summary>
        public static void Clear(string key, string regionName = "")
        {
            if (regionName == "")
            {
                m_cache.Remove(key);
            }
            else
            {
                m_cache.Remove(key, regionName);
            }
        }

        public static void ClearAll(string regionName)
        {
            m_cache.ClearRegion(regionName);
        }

        /// <summary>
        /// Writes the local time, a colon and the message, then an extra line break, and flushes so
        /// the text reaches the writer's target at once.
        /// </summary>
        public static void Log(string logMessage, System.IO.TextWriter w)
        {
            w.WriteLine(System.DateTime.Now.ToString() + ":" + logMessage);
            w.Write("\r\n");
            w.Flush();
        }

    }
}
