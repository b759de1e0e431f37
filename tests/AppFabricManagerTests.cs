using System;
using System.Collections.Generic;
using System.Linq;
using Dornetix.Framework.Website.CacheHelper;
using Xunit;

namespace Dornetix.Framework.Website.Tests
{
    public class AppFabricManagerTests
    {
        /// <summary>
        /// Counts factory calls; xUnit creates a new instance for each test, so it starts at 0
        /// every time.
        /// </summary>
        private int loads;

        private List<CacheItem<string>> Products(string region)
        {
            loads++;
            return new List<CacheItem<string>>
            {
                new CacheItem<string>("p3", region, "tea", new List<string> { "drink", "hot" }),
                new CacheItem<string>("p1", region, "juice", new List<string> { "drink" }),
                new CacheItem<string>("p2", region, "bread", null)
            };
        }

        /// <summary>
        /// The factory throws, so any read that misses fails instead of loading. The result is
        /// sorted because the cache's order is not fixed.
        /// </summary>
        private static List<string> Read(string region, IEnumerable<string> tags = null)
        {
            List<string> values = AppFabricManager.GetObjList<string>(region, () => { throw new InvalidOperationException("loaded"); }, tags);
            values.Sort();
            return values;
        }

        [Fact]
        public void GetObjListLoadsOnAMissThenReadsTheCacheByRegionAndTags()
        {
            // A miss returns the factory's list in its own order; the second call reads the cache,
            // which is why only it is sorted and loads stays 1.
            Assert.Equal(new[] { "tea", "juice", "bread" }, AppFabricManager.GetObjList("products", () => Products("products")));
            Assert.Equal(new[] { "bread", "juice", "tea" }, AppFabricManager.GetObjList("products", () => Products("products")).OrderBy(v => v));
            Assert.Equal(1, loads);

            Assert.Equal(new[] { "juice", "tea" }, Read("products", new[] { "drink" }));
            // All the given tags must match: juice has only "drink", so only tea is returned.
            Assert.Equal(new[] { "tea" }, Read("products", new[] { "hot", "drink" }));
        }

        [Fact]
        public void SetObjStoresItemsWithAndWithoutTagsAndReplacesByKey()
        {
            AppFabricManager.SetObj(Products("shelf"));
            // Same key p1 replaces juice with milk tagged "hot", so a "drink" lookup now finds
            // only tea.
            AppFabricManager.SetSingleObj(new CacheItem<string>("p1", "shelf", "milk", new List<string> { "hot" }));

            Assert.Equal(new[] { "bread", "milk", "tea" }, Read("shelf"));
            Assert.Equal(new[] { "milk", "tea" }, Read("shelf", new[] { "hot" }));
            Assert.Equal(new[] { "tea" }, Read("shelf", new[] { "drink" }));
        }

        [Fact]
        public void ClearRemovesFromTheDefaultOrNamedRegionAndClearAllEmptiesARegion()
        {
            AppFabricManager.SetObj(Products(""));
            AppFabricManager.SetObj(Products("basket"));

            // With no region given, the item is removed from the default region "".
            AppFabricManager.Clear("p1");
            AppFabricManager.Clear("p2", "basket");
            Assert.Equal(new[] { "bread", "tea" }, Read(""));
            Assert.Equal(new[] { "juice", "tea" }, Read("basket"));

            AppFabricManager.ClearAll("basket");
            // The emptied region misses, so the factory runs again and its order comes back.
            Assert.Equal(new[] { "tea", "juice", "bread" }, AppFabricManager.GetObjList("basket", () => Products("basket")));
        }
    }
}
