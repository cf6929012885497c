// HttpServer.exe: stand-in for the maker's local file server, which the designer starts as
// `HttpServer.exe <folder>` (wificmd.button5_Click, folder ../wwwroot/) so that a panel can fetch
// /rom.bin, /firmware.bin and /about.md from it. Serves the files of <folder> (no subfolders) over
// HTTP on 127.0.0.1:80 until the process is killed. GET and HEAD; the query string is ignored for
// the lookup (/rom.bin?1 is rom.bin); 404 for a missing file; Content-Length always set; a single
// "Range: bytes=a-b" (or a-, or -n) gives 206. /about.md answers a short text when the folder has none.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Program
{
    static string root;

    static int Main(string[] args)
    {
        root = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
        var listener = new TcpListener(IPAddress.Loopback, 80);
        listener.Start();
        Console.WriteLine("serving " + root + " on http://127.0.0.1:80/");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            ThreadPool.QueueUserWorkItem(_ => Handle(client));
        }
    }

    static void Handle(TcpClient client)
    {
        try
        {
            using (client)
            using (NetworkStream ns = client.GetStream())
            {
                var reader = new StreamReader(ns, Encoding.ASCII, false, 1024, true);
                string request = reader.ReadLine();
                if (string.IsNullOrEmpty(request)) return;
                string range = null, line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    if (line.StartsWith("Range:", StringComparison.OrdinalIgnoreCase)) range = line.Substring(6).Trim();

                string[] parts = request.Split(' ');
                string method = parts[0];
                string target = parts.Length > 1 ? parts[1] : "/";
                int q = target.IndexOf('?');
                if (q >= 0) target = target.Substring(0, q);
                string name = Uri.UnescapeDataString(target).TrimStart('/');
                Console.WriteLine(request);

                byte[] body;
                string path = Path.Combine(root, name);
                if (method != "GET" && method != "HEAD") { Send(ns, "405 Method Not Allowed", "text/plain", Encoding.ASCII.GetBytes("method not allowed\n"), null, true); return; }
                if (name != "" && name.IndexOf('/') < 0 && name.IndexOf('\\') < 0 && name != ".." && File.Exists(path))
                    body = File.ReadAllBytes(path);
                else if (name == "about.md")
                    body = Encoding.UTF8.GetBytes("# Local file server\n\nServing " + root + "\n");
                else { Send(ns, "404 Not Found", "text/plain", Encoding.ASCII.GetBytes("not found\n"), null, method == "GET"); return; }

                string type = name.EndsWith(".md") || name.EndsWith(".txt") ? "text/plain; charset=utf-8"
                    : name.EndsWith(".html") ? "text/html; charset=utf-8" : "application/octet-stream";
                long from, to;
                if (range != null && ParseRange(range, body.Length, out from, out to))
                {
                    byte[] part = new byte[to - from + 1];
                    Array.Copy(body, from, part, 0, part.Length);
                    Send(ns, "206 Partial Content", type, part, "Content-Range: bytes " + from + "-" + to + "/" + body.Length, method == "GET");
                }
                else Send(ns, "200 OK", type, body, null, method == "GET");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("error: " + ex.Message);
        }
    }

    static bool ParseRange(string range, long len, out long from, out long to)
    {
        from = 0; to = len - 1;
        if (!range.StartsWith("bytes=") || range.Contains(",") || len == 0) return false;
        string[] ab = range.Substring(6).Split('-');
        if (ab.Length != 2) return false;
        long a, b;
        if (ab[0] == "") { if (!long.TryParse(ab[1], out b) || b <= 0) return false; from = Math.Max(0, len - b); return true; }
        if (!long.TryParse(ab[0], out a) || a >= len) return false;
        from = a;
        if (ab[1] != "" && long.TryParse(ab[1], out b)) to = Math.Min(b, len - 1);
        return to >= from;
    }

    static void Send(Stream s, string status, string type, byte[] body, string extra, bool withBody)
    {
        var head = new StringBuilder();
        head.Append("HTTP/1.1 " + status + "\r\n");
        head.Append("Content-Type: " + type + "\r\n");
        head.Append("Content-Length: " + body.Length + "\r\n");
        head.Append("Accept-Ranges: bytes\r\n");
        if (extra != null) head.Append(extra + "\r\n");
        head.Append("Connection: close\r\n\r\n");
        byte[] h = Encoding.ASCII.GetBytes(head.ToString());
        s.Write(h, 0, h.Length);
        if (withBody) s.Write(body, 0, body.Length);
        s.Flush();
    }
}
