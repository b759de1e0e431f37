/*
 * Tests CookiesManager's cart helpers across simulated requests. Each test opens a browser with no
 * cookies, writes through CookiesManager, then calls Browser.NextRequest so that the next reads
 * see the cookies the response set. Quantities are strings stored as subkeys of one cookie, and
 * the tests cover adding, setting, subtracting, removing, reading missing keys, and the domain and
 * expiry a written cookie gets.
 */
using System;
using System.Web;
using Dornetix.Framework.Website.CookiesHelper;
using Xunit;

namespace Dornetix.Framework.Website.Tests
{
    public class CookiesManagerTests
    {
        private const string Cart = "cart";

        public CookiesManagerTests()
        {
            Browser.Open();
        }

        /// <summary>
        /// Returns the cookie from this request's response before moving on, so the caller can
        /// check exactly what was sent.
        /// </summary>
        private static HttpCookie PutInCart(string key, string value)
        {
            HttpCookie cookie = CookiesManager.AddToCookies(Cart, "localhost", 7, key, value);
            Browser.NextRequest();
            return cookie;
        }

        [Fact]
        public void AddToCookiesAddsToTheQuantityInOneCookieKeptForTheGivenDomainAndDays()
        {
            // A1 is added twice, 2 and then 3, and B2 once; the last cookie carries both keys,
            // with A1 at "5".
            HttpCookie first = PutInCart("A1", "2");
            PutInCart("A1", "3");
            HttpCookie cookie = PutInCart("B2", "1");

            Assert.Equal("5", cookie["A1"]);
            Assert.Equal("1", cookie["B2"]);
            Assert.Equal(5, CookiesManager.GetQuantityFromCookies(Cart, "A1"));
            Assert.Equal(1, CookiesManager.GetQuantityFromCookies(Cart, "B2"));
            // Both the first and the last response cookie must carry the given domain and an
            // expiry set at write time, so it lies within the minute before now plus 7 days.
            foreach (HttpCookie sent in new[] { first, cookie })
            {
                Assert.Equal("localhost", sent.Domain);
                Assert.InRange(sent.Expires, DateTime.Now.AddDays(7).AddMinutes(-1), DateTime.Now.AddDays(7));
            }
        }

        [Fact]
        public void AddCookiesSetsValueDomainAndExpiryOnNewAndExistingCookies()
        {
            HttpCookie cookie = CookiesManager.AddCookies("user", "example.com", 7, "name", "amy");
            Assert.Equal("amy", cookie["name"]);
            Assert.Equal("example.com", cookie.Domain);
            Assert.InRange(cookie.Expires, DateTime.Now.AddDays(7).AddMinutes(-1), DateTime.Now.AddDays(7));
            Browser.NextRequest();

            // The existing "user" cookie keeps "name" from the earlier request. NextRequest does
            // not carry domain or expiry, so the example.org domain and 3-day expiry checked below
            // come from this call.
            cookie = CookiesManager.AddCookies("user", "example.org", 3, "lang", "fr");
            Assert.Equal("amy", cookie["name"]);
            Assert.Equal("fr", cookie["lang"]);
            Assert.Equal("example.org", cookie.Domain);
            Assert.InRange(cookie.Expires, DateTime.Now.AddDays(3).AddMinutes(-1), DateTime.Now.AddDays(3));
        }

        [Fact]
        public void ReadCookiesAndGetQuantityGiveNullAndZeroWhenCookieOrKeyIsMissing()
        {
            // With no cart cookie at all, ReadCookies gives null and the quantity is 0.
            Assert.Null(CookiesManager.ReadCookies(Cart, "A1"));
            Assert.Equal(0, CookiesManager.GetQuantityFromCookies(Cart, "A1"));
            PutInCart("A1", "4");

            Assert.Equal("4", CookiesManager.ReadCookies(Cart, "A1"));
            Assert.Equal(4, CookiesManager.GetQuantityFromCookies(Cart, "A1"));
            // The cookie exists but has no B2 key, which gives the same null and 0.
            Assert.Null(CookiesManager.ReadCookies(Cart, "B2"));
            Assert.Equal(0, CookiesManager.GetQuantityFromCookies(Cart, "B2"));
        }

        [Fact]
        public void SubtractFromCookiesLowersTheQuantityAndRemovesAtZero()
        {
            PutInCart("A1", "5");
            PutInCart("B2", "1");
            CookiesManager.SubtractFromCookies(Cart, "A1", 2);
            Browser.NextRequest();
            Assert.Equal(3, CookiesManager.GetQuantityFromCookies(Cart, "A1"));

            // The quantity was 5 and 2 was taken, leaving 3; taking 3 more reaches 0, which
            // removes the key while B2 stays.
            CookiesManager.SubtractFromCookies(Cart, "A1", 3);
            Browser.NextRequest();
            Assert.Null(CookiesManager.ReadCookies(Cart, "A1"));
            Assert.Equal(1, CookiesManager.GetQuantityFromCookies(Cart, "B2"));
        }

        [Fact]
        public void UpdataToCookiesSetsTheQuantityAndRemovesAtZero()
        {
            PutInCart("A1", "5");
            // UpdataToCookies sets the quantity outright instead of adding, so 5 becomes 2;
            // setting 0 removes the key.
            CookiesManager.UpdataToCookies(Cart, "A1", 2);
            Browser.NextRequest();
            Assert.Equal(2, CookiesManager.GetQuantityFromCookies(Cart, "A1"));

            CookiesManager.UpdataToCookies(Cart, "A1", 0);
            Browser.NextRequest();
            Assert.Null(CookiesManager.ReadCookies(Cart, "A1"));
        }

        [Fact]
        public void RemoveProductTakesOneAndClearTakesAllButKeepsTheCookie()
        {
            PutInCart("A1", "1");
            PutInCart("B2", "2");
            PutInCart("C3", "3");
            CookiesManager.RemoveProductOnCookies(Cart, "A1");
            Browser.NextRequest();
            Assert.Null(CookiesManager.ReadCookies(Cart, "A1"));
            Assert.Equal(2, CookiesManager.GetQuantityFromCookies(Cart, "B2"));

            // All keys are removed, but the cart cookie is still sent and so still reaches the
            // next request.
            CookiesManager.ClearProductOnCookies(Cart);
            Browser.NextRequest();
            Assert.NotNull(HttpContext.Current.Request.Cookies[Cart]);
            Assert.Null(CookiesManager.ReadCookies(Cart, "B2"));
            Assert.Null(CookiesManager.ReadCookies(Cart, "C3"));
        }
    }
}
