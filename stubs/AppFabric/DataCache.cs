// Stand-in for the Windows Server AppFabric caching client and its cache cluster: the cluster
// is held in this process, so a cache keeps its regions, keys, values and tags in memory.
// Only the members that the library calls are here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.ApplicationServer.Caching
{
    public class DataCacheServerEndpoint
    {
        public DataCacheServerEndpoint(string hostName, int cachePort)
        {
        }
    }

    public class DataCacheLocalCacheProperties
    {
    }

    public class DataCacheFactoryConfiguration
    {
        public IEnumerable<DataCacheServerEndpoint> Servers { get; set; }
        public DataCacheLocalCacheProperties LocalCacheProperties { get; set; }
    }

    public static class DataCacheClientLogManager
    {
        /// <summary>
        /// The stand-in writes no trace log, so there is no level to change.
        /// </summary>
        public static void ChangeLogLevel(TraceLevel traceLevel)
        {
        }
    }

    public class DataCacheFactory
    {
        // The one cluster of the process: the same name gives the same cache to every factory.
        private static readonly Dictionary<string, DataCache> caches = new Dictionary<string, DataCache>();

        public DataCacheFactory(DataCacheFactoryConfiguration configuration)
        {
        }

        public DataCache GetCache(string cacheName)
        {
            lock (caches)
            {
                DataCache cache;
                if (!caches.TryGetValue(cacheName, out cache))
                {
                    cache = new DataCache();
                    caches.Add(cacheName, cache);
                }
                return cache;
            }
        }
    }

    public class DataCacheTag
    {
        private readonly string tag;

        public DataCacheTag(string tag)
        {
            this.tag = tag;
        }

        public override bool Equals(object obj)
        {
            DataCacheTag other = obj as DataCacheTag;
            return other != null && other.tag == tag;
        }

        public override int GetHashCode()
        {
            return tag.GetHashCode();
        }
    }

    public class DataCache
    {
        private class Entry
        {
            public object Value;
            public List<DataCacheTag> Tags;
        }

        // Region name to the region's entries by key; the region named "" is the default region.
        private readonly Dictionary<string, Dictionary<string, Entry>> regions = new Dictionary<string, Dictionary<string, Entry>>();

        private Dictionary<string, Entry> Region(string regionName)
        {
            Dictionary<string, Entry> region;
            if (!regions.TryGetValue(regionName, out region))
            {
                region = new Dictionary<string, Entry>();
                regions.Add(regionName, region);
            }
            return region;
        }

        public void Put(string key, object value, string region)
        {
            Put(key, value, Enumerable.Empty<DataCacheTag>(), region);
        }

        public void Put(string key, object value, IEnumerable<DataCacheTag> tags, string region)
        {
            lock (regions)
            {
                Region(region)[key] = new Entry { Value = value, Tags = tags.ToList() };
            }
        }

        public IEnumerable<KeyValuePair<string, object>> GetObjectsInRegion(string region)
        {
            return GetObjectsByAllTags(Enumerable.Empty<DataCacheTag>(), region);
        }

        public IEnumerable<KeyValuePair<string, object>> GetObjectsByAllTags(IEnumerable<DataCacheTag> tags, string region)
        {
            lock (regions)
            {
                return Region(region)
                    .Where(e => tags.All(e.Value.Tags.Contains))
                    .Select(e => new KeyValuePair<string, object>(e.Key, e.Value.Value))
                    .ToList();
            }
        }

        public bool Remove(string key)
        {
            return Remove(key, "");
        }

        public bool Remove(string key, string region)
        {
            lock (regions)
            {
                return Region(region).Remove(key);
            }
        }

        public void ClearRegion(string region)
        {
            lock (regions)
            {
                Region(region).Clear();
            }
        }
    }
}
