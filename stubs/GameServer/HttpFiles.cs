// Stand-in for the game's servers: the http side (blank asset bundles, the string table, map tiles and points of interest).
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace StandInServer
{
    public static class HttpFiles
    {
        public static string Address;

        public static void Start(int port)
        {
            Address = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    try
                    {
                        Answer(context);
                    }
                    catch (Exception e)
                    {
                        Program.Print("HTTP error: " + e.Message);
                    }
                }
            });
        }

        /// <summary>
        /// A bundle's content: its name. The engine stand-in answers blank assets from any bundle.
        /// </summary>
        public static byte[] BlankBundle(string name)
        {
            return Encoding.ASCII.GetBytes(name);
        }

        private static void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body = null;
            bool unchanged = false;
            if (path == "/loca.txt")
            {
                body = GameData.Loca;
                context.Response.ContentType = "text/plain; charset=utf-8";
            }
            else if (path.StartsWith("/bundles/") && GameData.Bundles.Contains(path.Substring(9)))
            {
                body = BlankBundle(path.Substring(9));
            }
            else if (MapRequest(context.Request, out int zoom, out int x, out int y))
            {
                // Map tiles and points of interest carry an ETag of their content: 304 when the
                // client holds that content already.
                body = path == "/coala" ? Encoding.UTF8.GetBytes(WorldMap.Pois(zoom, x, y)) : WorldMap.Tile(zoom, x, y);
                string etag = "\"" + Convert.ToHexString(SHA1.HashData(body)) + "\"";
                context.Response.AddHeader("ETag", etag);
                unchanged = context.Request.Headers["If-None-Match"] == etag;
            }

            context.Response.StatusCode = body == null ? 404 : unchanged ? 304 : 200;
            if (body != null && !unchanged)
                context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
            Program.Print("HTTP " + path + " " + context.Response.StatusCode);
        }

        /// <summary>
        /// A map tile, /tiles/LAYERS/ZOOM/X/Y.mvt, or the points of interest of one,
        /// /coala?zoom=ZOOM&amp;tile_x=X&amp;tile_y=Y&amp;...
        /// </summary>
        private static bool MapRequest(HttpListenerRequest request, out int zoom, out int x, out int y)
        {
            string[] parts = request.Url.AbsolutePath.Split('/');
            if (request.Url.AbsolutePath == "/coala")
                return int.TryParse(request.QueryString["zoom"], out zoom) & int.TryParse(request.QueryString["tile_x"], out x) & int.TryParse(request.QueryString["tile_y"], out y);
            zoom = x = y = 0;
            return parts.Length == 6 && parts[1] == "tiles" && parts[5].EndsWith(".mvt") && int.TryParse(parts[3], out zoom) && int.TryParse(parts[4], out x) && int.TryParse(parts[5].Replace(".mvt", ""), out y);
        }
    }
}
