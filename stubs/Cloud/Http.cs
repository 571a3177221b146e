// Stand-in for the cloud and robot servers (route plumbing): one way to declare a route that reads the body, checks
// the bearer token the app sends (403 when it is missing or expired, which makes the app refresh) and runs under the
// store's lock.
using System;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Obroria.Stubs.Cloud
{
    public class Req
    {
        public HttpContext Context;
        public User User;
        public JsonNode Body;
        public byte[] Raw;
        public string Route(string name) => Context.Request.RouteValues[name]?.ToString();
        public string Query(string name) => Context.Request.Query[name].ToString() is string s && s.Length > 0 ? s : null;
        public string BaseUrl => $"{Context.Request.Scheme}://{Context.Request.Host}";
    }

    public static class Http
    {
        public static void On(this WebApplication app, Store store, string verb, string path, Func<Req, IResult> handler, bool anonymous = false)
        {
            app.MapMethods(path, new[] { verb }, async (HttpContext context) =>
            {
                var raw = await Json.Raw(context.Request);
                var body = Json.Parse(raw);
                lock (store.Gate)
                {
                    var req = new Req { Context = context, Body = body, Raw = raw };
                    if (!anonymous)
                    {
                        var header = context.Request.Headers.Authorization.ToString();
                        req.User = store.UserForAccessToken(header.StartsWith("Bearer ") ? header.Substring(7) : null);
                        if (req.User == null) return Json.Error(403, "Forbidden");
                    }
                    return handler(req);
                }
            });
        }
    }
}
