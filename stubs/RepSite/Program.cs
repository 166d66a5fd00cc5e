// Stand-in for the points site, which can't be had on these machines: a small HTTP server on a
// loopback URL that serves a member's points and the leader from a members CSV, read again on
// every request. It does only what ReputationLib's scrapers read.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace RepSite
{
    public static class Program
    {
        /// <summary>
        /// Arguments: the members file (default: the sample beside the program) and the URL
        /// (default http://localhost:8080/).
        /// </summary>
        public static void Main(string[] args)
        {
            string membersFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "members.csv");
            string url = args.Length > 1 ? args[1] : "http://localhost:8080/";
            using (SiteServer site = new SiteServer(membersFile, url))
            {
                site.Start();
                Console.WriteLine("Serving {0} at {1}", membersFile, url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    /// <summary>
    /// Serves GET member/{id}, a table row per category and a Total row, and GET leader, the row
    /// of the member with the highest total. Points are written with thousands separators.
    /// </summary>
    public sealed class SiteServer : IDisposable
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly string m_membersFile;

        public SiteServer(string membersFile, string url)
        {
            m_membersFile = membersFile;
            m_listener.Prefixes.Add(url);
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }
                using (HttpListenerResponse response = context.Response)
                {
                    string page = Page(context.Request.Url.AbsolutePath.Trim('/').Split('/'));
                    response.StatusCode = page == null ? 404 : 200;
                    response.ContentType = "text/html; charset=utf-8";
                    using (StreamWriter writer = new StreamWriter(response.OutputStream))
                        writer.Write(page ?? "<html><body>Not found</body></html>");
                }
            }
        }

        /// <summary>
        /// The page at the path, or null when there is none.
        /// </summary>
        string Page(string[] path)
        {
            // header: id,name,category...; then a line per member
            string[][] lines = File.ReadAllLines(m_membersFile).Where(line => line.Trim().Length > 0)
                .Select(line => line.Split(',').Select(cell => cell.Trim()).ToArray()).ToArray();
            string[][] members = lines.Skip(1).ToArray();

            string rows;
            if (path.Length == 2 && path[0] == "member")
            {
                string[] member = members.FirstOrDefault(cells => cells[0] == path[1]);
                if (member == null)
                    return null;
                rows = string.Concat(lines[0].Skip(2).Select((category, i) => Row(category, Points(int.Parse(member[i + 2])))))
                    + Row("Total", Points(Total(member)));
            }
            else if (path.Length == 1 && path[0] == "leader")
            {
                string[] leader = members.OrderByDescending(Total).First();
                rows = Row(leader[0], leader[1], Points(Total(leader)));
            }
            else
                return null;
            return "<html><body><table>\n" + rows + "</table></body></html>";
        }

        static int Total(string[] member)
        {
            return member.Skip(2).Sum(int.Parse);
        }

        static string Points(int points)
        {
            return points.ToString("#,0", CultureInfo.InvariantCulture);
        }

        static string Row(params string[] cells)
        {
            return "<tr>" + string.Concat(cells.Select(cell => "<td>" + WebUtility.HtmlEncode(cell) + "</td>")) + "</tr>\n";
        }
    }
}
