/*
 * Keeps per-user values in browser cookies named by the given session id, working through the
 * current HttpContext, which must exist. CreateSession sets the cookie to expire one day ahead in
 * server local time. ReadSession returns the request cookie's value, or null when it is absent.
 * Abandon replaces the cookie with one that has already expired so the browser drops it.
 */
using System;
using System.Web;

namespace BoldReports.Web.ReportDesigner.Internal.Util
{
    internal static class SessionUtil
    {
        #region Internal methods...

        public static void CreateSession(string sessionId, string value)
        {
            HttpCookie cookie = new HttpCookie(sessionId, value);
            cookie.Expires = DateTime.Now.AddDays(1);
            HttpContext.Current.Response.SetCookie(cookie);
        }

        public static void Abandon(string sessionId)
        {
            try
            {
                HttpCookie cookie = new HttpCookie(sessionId);
                cookie.Expires = DateTime.Now.AddDays(-1);
                HttpContext.Current.Response.SetCookie(cookie);
                // The no-cache headers and the no-store setting keep the response that carries the
                // expired cookie from being cached.
                HttpContext.Current.Response.AddHeader("Cache-Control", "no-cache");
                HttpContext.Current.Response.Expires = 0;
                HttpContext.Current.Response.Cache.SetNoStore();
                HttpContext.Current.Response.AddHeader("Pragma", "no-cache");
#pragma warning disable
                HttpContext.Current.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
#pragma warning restore
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static string ReadSession(string sessionId)
        {
            return HttpContext.Current.Request.Cookies[sessionId] != null ? HttpContext.Current.Request.Cookies[sessionId].Value : null;
        }
        #endregion
    }
}
