/*
 * Walks one shopper through a run of simulated requests and prints what the library returns at
 * each step. NextRequest builds each new HttpContext from the cookies the last response set, so it
 * runs between cart calls to carry each change into the next request. The cart part adds,
 * subtracts and reads quantities through CookiesManager. The product list is then read twice
 * through AppFabricManager with a loader that flags whether it ran, and a site name is read
 * through CacheManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Dornetix.Framework.Website.CacheHelper;
using Dornetix.Framework.Website.CookiesHelper;

namespace Dornetix.Framework.Website.Example
{
    /// <summary>
    /// A few requests of one shopper to a site that uses the library; the program plays the
    /// ASP.NET host and the browser.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Name of the one cookie that holds the cart, with one subkey per product key and its
        /// quantity as the value.
        /// </summary>
        private const string Cart = "cart";

        /// <summary>
        /// Starts a new request that carries the cookies the last response set.
        /// </summary>
        private static void NextRequest()
        {
            HttpRequest request = new HttpRequest("", "http://localhost/", "");
            // On the first call there is no current context, so the request starts with no
            // cookies.
            if (HttpContext.Current != null)
            {
                // Only each cookie's name and value are copied, as a browser would send them back,
                // so domain and expiry do not reach the next request.
                HttpCookieCollection set = HttpContext.Current.Response.Cookies;
                for (int i = 0; i < set.Count; i++)
                {
                    request.Cookies.Set(new HttpCookie(set[i].Name, set[i].Value));
                }
            }
            // TextWriter.Null discards any output written to the response.
            HttpContext.Current = new HttpContext(request, new HttpResponse(TextWriter.Null));
        }

        /// <summary>
        /// Both items go to the "products" region, and B2 has null instead of a tag list.
        /// </summary>
        private static List<CacheItem<string>> LoadProducts()
        {
            return new List<CacheItem<string>>
            {
                new CacheItem<string>("A1", "products", "A1 tea", new List<string> { "drink" }),
                new CacheItem<string>("B2", "products", "B2 bread", null)
            };
        }

        public static void Main()
        {
            // Tells System.Web the site's virtual path, as the host would, before any HttpRequest
            // is built.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");

            NextRequest();
            CookiesManager.AddToCookies(Cart, "localhost", 7, "A1", "2");
            Console.WriteLine("Put 2 of A1 into the cart");
            NextRequest();
            CookiesManager.AddToCookies(Cart, "localhost", 7, "B2", "1");
            Console.WriteLine("Put 1 of B2 into the cart");
            NextRequest();
            // AddToCookies adds to the quantity already stored, so A1 goes from 2 to 5 here and
            // drops to 4 after the subtraction below.
            CookiesManager.AddToCookies(Cart, "localhost", 7, "A1", "3");
            Console.WriteLine("Put 3 more of A1 into the cart");
            NextRequest();
            CookiesManager.SubtractFromCookies(Cart, "A1", 1);
            Console.WriteLine("Took 1 of A1 out of the cart");
            NextRequest();
            // With the steps above this prints A1 = 4, B2 = 1.
            Console.WriteLine("Cart: A1 = {0}, B2 = {1}", CookiesManager.GetQuantityFromCookies(Cart, "A1"), CookiesManager.GetQuantityFromCookies(Cart, "B2"));

            // The first pass finds nothing cached and runs the loader; the second is expected to
            // read the cached list and print false.
            for (int i = 0; i < 2; i++)
            {
                NextRequest();
                bool loaded = false;
                List<string> products = AppFabricManager.GetObjList("products", () =>
                {
                    loaded = true;
                    return LoadProducts();
                });
                Console.WriteLine("Products: {0} (loader ran: {1})", string.Join(", ", products), loaded);
            }
            NextRequest();
            Console.WriteLine("Site name: " + CacheManager.GetObj("siteName", () => "Example shop"));
        }
    }
}
