// Stand-in for the game's servers: the http side (blank asset bundles, the string table).
using System;
using System.Net;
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
            if (path == "/loca.txt")
            {
                body = GameData.Loca;
                context.Response.ContentType = "text/plain; charset=utf-8";
            }
            else if (path.StartsWith("/bundles/") && GameData.Bundles.Contains(path.Substring(9)))
            {
                body = BlankBundle(path.Substring(9));
            }
            // Map tiles and points of interest (a later issue) are answered here.

            context.Response.StatusCode = body == null ? 404 : 200;
            if (body != null)
                context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
            Program.Print("HTTP " + path + " " + context.Response.StatusCode);
        }
    }
}
