/*
 * Tests CacheManager's load-on-miss GetObj and the Log writers of both managers. The constructor
 * opens a browser with no cookies and clears the cache, so every test starts with nothing cached
 * and its loader numbering starts at "value 1".
 */
using System;
using System.IO;
using Dornetix.Framework.Website.CacheHelper;
using Xunit;

namespace Dornetix.Framework.Website.Tests
{
    public class CacheManagerTests
    {
        private int loads;

        public CacheManagerTests()
        {
            Browser.Open();
            CacheManager.ClearAll();
        }

        /// <summary>
        /// The number in the result shows how many times the loader has run.
        /// </summary>
        private string Load()
        {
            loads++;
            return "value " + loads;
        }

        [Fact]
        public void GetObjLoadsOnAMissOnlyAndAgainAfterClearOrClearAll()
        {
            Assert.Equal("value 1", CacheManager.GetObj("a", Load));
            // Still "value 1" on a new request: the entry outlives the request.
            Browser.NextRequest();
            Assert.Equal("value 1", CacheManager.GetObj("a", Load));

            CacheManager.Clear("a");
            Assert.Equal("value 2", CacheManager.GetObj("a", Load));

            CacheManager.SetObj("b", "set");
            Assert.Equal("set", CacheManager.GetObj("b", Load));
            CacheManager.ClearAll();
            Assert.Equal("value 3", CacheManager.GetObj("a", Load));
            Assert.Equal("value 4", CacheManager.GetObj("b", Load));

            // A null result is not kept as a hit, so the next call runs the loader again.
            Assert.Null(CacheManager.GetObj<string>("none", () => null));
            Assert.Equal("value 5", CacheManager.GetObj("none", Load));
        }

        [Fact]
        public void LogWritesTheMessageAsOneLineAfterTheTime()
        {
            foreach (Action<string, TextWriter> log in new Action<string, TextWriter>[] { CacheManager.Log, AppFabricManager.Log })
            {
                StringWriter writer = new StringWriter();
                log("cache cleared", writer);
                string line = writer.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0];

                Assert.EndsWith(":cache cleared", line);
                // The time itself contains colons, so the message's length is cut off the end
                // instead of splitting on a colon.
                DateTime time = DateTime.Parse(line.Substring(0, line.Length - ":cache cleared".Length));
                Assert.InRange(time, DateTime.Now.AddMinutes(-1), DateTime.Now);
            }
        }
    }
}
