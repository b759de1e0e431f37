/*
 * Creates and returns one DataCache client, configured from the appSettings hostName, cachePort
 * and cacheName. The first GetCache call builds a factory that points at a single server endpoint,
 * enables a local cache with default properties and turns client logging off. Later calls return
 * the stored client.
 */
using System;
using System.Collections.Generic;
using Microsoft.ApplicationServer.Caching;
using System.Configuration;

namespace Dornetix.Framework.Website.CacheHelper
{
    public class AppFabricUtil
    {
        private static DataCacheFactory _factory = null;
        private static DataCache _cache = null;
        private static string hostName = ConfigurationManager.AppSettings["hostName"];
        /// <summary>
        /// Convert.ToInt32 turns a missing setting into 0 and throws FormatException on non-numeric
        /// text.
        /// </summary>
        private static int cachePort = Convert.ToInt32(ConfigurationManager.AppSettings["cachePort"]);
        private static string cacheName = ConfigurationManager.AppSettings["cacheName"];

        public static DataCache GetCache()
        {
            // Once a client exists, it is returned without reading the configuration again.
            if (_cache != null) return _cache;

            List<DataCacheServerEndpoint> lstDataCacheServerEndpoint = new List<DataCacheServerEndpoint>(1);
            lstDataCacheServerEndpoint.Add(new DataCacheServerEndpoint(hostName, cachePort));

            DataCacheFactoryConfiguration dataCacheFactoryConfiguration = new DataCacheFactoryConfiguration();
            dataCacheFactoryConfiguration.Servers = lstDataCacheServerEndpoint;
            dataCacheFactoryConfiguration.LocalCacheProperties = new DataCacheLocalCacheProperties();
            // Turns off AppFabric client tracing before the factory is built.
            DataCacheClientLogManager.ChangeLogLevel(System.Diagnostics.TraceLevel.Off);
            _factory = new DataCacheFactory(dataCacheFactoryConfiguration);
            _cache = _factory.GetCache(cacheName);

            return _cache;
        }

    }
}
