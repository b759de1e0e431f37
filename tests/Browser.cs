using System;
using System.IO;
using System.Web;
using Xunit;

// The ASP.NET cache, the AppFabric stand-in and the current request are shared by the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dornetix.Framework.Website.Tests
{
    /// <summary>
    /// Plays the ASP.NET host and the browser: each request is a new HttpContext whose request
    /// carries the cookies that the last response set.
    /// </summary>
    internal static class Browser
    {
        /// <summary>
        /// What the host tells System.Web: the site's virtual path, and its folder, whose
        /// Web.config holds the site's appSettings.
        /// </summary>
        static Browser()
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        }

        /// <summary>
        /// Starts the first request of a browser that holds no cookies.
        /// </summary>
        public static void Open()
        {
            HttpContext.Current = null;
            NextRequest();
        }

        public static void NextRequest()
        {
            HttpRequest request = new HttpRequest("", "http://localhost/", "");
            if (HttpContext.Current != null)
            {
                HttpCookieCollection set = HttpContext.Current.Response.Cookies;
                for (int i = 0; i < set.Count; i++)
                {
                    request.Cookies.Set(new HttpCookie(set[i].Name, set[i].Value));
                }
            }
            HttpContext.Current = new HttpContext(request, new HttpResponse(TextWriter.Null));
        }
    }
}
