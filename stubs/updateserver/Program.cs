// Stand-in for the maker's update server, which can't be had. Written from the callers in src/:
// tool.WgetJson/WgetTxt and pageimp.DownloadJson (HttpDldFile.Host + path), comtool.button3
// (DS.hostname + ser["sercom"] via HttpDldFile.nDownload) and comsync button1/work1.
// Both host names the program uses (updates.example, download.example) are answered the same way;
// the Host header is ignored.
//
// Run (as root for port 80):  mono UpdateServer.exe [address] [port] [datafolder]
//   defaults: 127.0.0.2, 80, and the first folder at or above the exe that holds files/ser.json
//   (i.e. this project folder, so edits to files/ show at once without a rebuild).
// It uses TcpListener: Mono 6.8's HttpListener with an http://127.0.0.2:80/ prefix answers
// 400 to any other Host header, and a "*" prefix would bind every address.
//
// What it serves (everything is read from files/ on each request):
//   GET /ser.json                  files/ser.json as it is (server settings: sercom, mlist, mphd)
//   GET /shmictrl/<sercom>         the widget package zip, built from files/widgets/ when the name
//                                  equals ser.json's "sercom"; any other name is 404
//   GET /pages/<name>.po           a page file built from files/pages/<name>.json (the page
//                                  object as in project.ini) and files/pages/<name>.sc (the page
//                                  script, UTF-8; sent as base64 of its GB2312 bytes, CRLF lines)
//   GET /pririvik/api/getcode.php, /pririvik/api/factinit.php
//                                  licence service: always refuses ("ERROR: registration refused")
//   anything else                  404
// "Range: bytes=N-" (or N-M) gets 206 with the rest of the body.
//
// Widget package: files/widgets/widgets.json is an object, class name -> {"name": display name,
// "attr": [attribute, ...]}. An attribute is {"name", "type", "fs", "val", "valstr", "sm", "fsv"}:
// type 0 number, 1 text, 4 event; fs 0 plain, 4 picture id, 11 event, 12 page choice (default
// 11 for type 4, else 0); val the number default (type 0 only), valstr the text default (type 1
// and 4 only), sm a short description, fsv a "number:text;..." list. Order in the array is the
// record order. For each class the zip holds:
//   <class>.cc   files/widgets/<class>.cc (UTF-8 in the folder, GBK in the zip; required)
//   <class>.cfg  generated text: class, display name, attribute count, package version
//   <class>.bin  generated: "CBIN", byte 1, byte 0, uint16 string count, uint32 source length,
//                then each string literal of the .cc as GBK bytes plus a NUL
//   <class>.png  generated blank 32x32 icon
//   <class>.ini  attribute table, 256-byte records, one per attribute, no header:
//                0..31 name, 32 type, 33 fs, 34..35 zero, 36..39 val int32 LE, 40..103 valstr,
//                104..167 sm, 168..255 fsv (texts GBK, NUL-padded)
// plus comlist.lst, a UTF-8 JSON object class -> display name.
//
// To add a widget: add an entry to files/widgets/widgets.json and write files/widgets/<class>.cc.
// To bump the version: change "sercom" in files/ser.json (six letters + six digits + ".zip",
// e.g. "comlib100002.zip"); the program compares it with its project's stored sercom.
// To add a page: put <name>.json and <name>.sc into files/pages/ (name: letters, digits, _ and -).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UpdateServer
{
    class Reply
    {
        public int Status = 200;
        public string Type = "application/octet-stream";
        public byte[] Body = new byte[0];
        public static Reply Text(int status, string text) =>
            new Reply { Status = status, Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
    }

    static class Program
    {
        static string dataDir;
        static readonly Encoding Gbk = Encoding.GetEncoding("GBK");

        static int Main(string[] args)
        {
            string addr = args.Length > 0 ? args[0] : "127.0.0.2";
            int port = args.Length > 1 ? int.Parse(args[1]) : 80;
            dataDir = args.Length > 2 ? Path.GetFullPath(args[2]) : FindDataDir();
            if (dataDir == null || !File.Exists(Path.Combine(dataDir, "files", "ser.json")))
            {
                Console.Error.WriteLine("data folder with files/ser.json not found");
                return 1;
            }
            var listener = new TcpListener(IPAddress.Parse(addr), port);
            listener.Start();
            Console.WriteLine("update server on " + addr + ":" + port + ", data " + Path.Combine(dataDir, "files"));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static string FindDataDir()
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            for (; d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "files", "ser.json"))) return d.FullName;
            return null;
        }

        static string FilesPath(params string[] parts) =>
            Path.Combine(new[] { dataDir, "files" }.Concat(parts).ToArray());

        // One request per connection; the answer always closes it.
        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream ns = client.GetStream();
                    ns.ReadTimeout = 10000;
                    string head = ReadHead(ns);
                    if (head == null) return;
                    string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] rl = lines[0].Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (string l in lines.Skip(1))
                    {
                        int c = l.IndexOf(':');
                        if (c > 0) headers[l.Substring(0, c).Trim()] = l.Substring(c + 1).Trim();
                    }
                    Reply r;
                    string method = rl[0];
                    string target = rl.Length > 1 ? rl[1] : "/";
                    if (method != "GET" && method != "HEAD")
                        r = Reply.Text(405, "method not allowed");
                    else
                    {
                        try { r = Route(target); }
                        catch (Exception ex) { r = Reply.Text(500, "ERROR: " + ex.Message); }
                    }
                    headers.TryGetValue("Range", out string range);
                    Send(ns, r, range, method == "HEAD");
                    headers.TryGetValue("Host", out string host);
                    Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + method + " " + host + target +
                                      (range != null ? " [" + range + "]" : "") + " -> " + r.Status);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("connection error: " + ex.Message);
            }
        }

        static string ReadHead(Stream s)
        {
            var buf = new List<byte>();
            while (buf.Count < 16384)
            {
                int b = s.ReadByte();
                if (b < 0) return null;
                buf.Add((byte)b);
                int n = buf.Count;
                if (n >= 4 && buf[n - 4] == '\r' && buf[n - 3] == '\n' && buf[n - 2] == '\r' && buf[n - 1] == '\n')
                    return Encoding.ASCII.GetString(buf.ToArray(), 0, n - 4);
            }
            return null;
        }

        static void Send(Stream s, Reply r, string range, bool headOnly)
        {
            byte[] body = r.Body;
            int status = r.Status, start = 0, end = body.Length - 1;
            string extra = "";
            var m = range == null ? null : Regex.Match(range, @"^bytes=(\d+)-(\d*)$");
            if (status == 200 && m != null && m.Success)
            {
                long a = long.Parse(m.Groups[1].Value);
                long b = m.Groups[2].Value == "" ? body.Length - 1 : Math.Min(long.Parse(m.Groups[2].Value), body.Length - 1);
                if (a >= body.Length || a > b)
                {
                    status = 416;
                    extra = "Content-Range: bytes */" + body.Length + "\r\n";
                    start = 0; end = -1;
                }
                else
                {
                    status = 206;
                    start = (int)a; end = (int)b;
                    extra = "Content-Range: bytes " + start + "-" + end + "/" + body.Length + "\r\n";
                }
            }
            int len = end - start + 1;
            string reason = status == 200 ? "OK" : status == 206 ? "Partial Content" : status == 404 ? "Not Found" :
                            status == 416 ? "Range Not Satisfiable" : status == 405 ? "Method Not Allowed" : "Internal Server Error";
            string h = "HTTP/1.1 " + status + " " + reason + "\r\n" +
                       "Content-Type: " + r.Type + "\r\n" +
                       "Content-Length: " + len + "\r\n" +
                       "Accept-Ranges: bytes\r\n" + extra +
                       "Connection: close\r\n\r\n";
            byte[] hb = Encoding.ASCII.GetBytes(h);
            s.Write(hb, 0, hb.Length);
            if (!headOnly && len > 0) s.Write(body, start, len);
            s.Flush();
        }

        static Reply Route(string target)
        {
            int q = target.IndexOf('?');
            string path = Uri.UnescapeDataString(q >= 0 ? target.Substring(0, q) : target);
            if (path.StartsWith("http://")) path = new Uri(path).AbsolutePath;   // absolute-form target

            if (path == "/ser.json")
                return new Reply { Type = "application/json; charset=utf-8", Body = File.ReadAllBytes(FilesPath("ser.json")) };

            if (path.StartsWith("/shmictrl/"))
            {
                string sercom = Convert.ToString(LoadJson(FilesPath("ser.json"))["sercom"]);
                if (sercom == "" || path.Substring("/shmictrl/".Length) != sercom) return Reply.Text(404, "not found");
                return new Reply { Type = "application/zip", Body = BuildPackage(sercom) };
            }

            var pm = Regex.Match(path, @"^/pages/([A-Za-z0-9_\-]+)\.po$");
            if (pm.Success)
            {
                string name = pm.Groups[1].Value;
                if (!File.Exists(FilesPath("pages", name + ".json")) || !File.Exists(FilesPath("pages", name + ".sc")))
                    return Reply.Text(404, "not found");
                return new Reply { Type = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(BuildPage(name)) };
            }

            if (path == "/pririvik/api/getcode.php" || path == "/pririvik/api/factinit.php")
                return Reply.Text(200, "ERROR: registration refused");

            return Reply.Text(404, "not found");
        }

        static JObject LoadJson(string file) => JObject.Parse(File.ReadAllText(file, Encoding.UTF8));

        // ---- page file (.po) ----

        static string BuildPage(string name)
        {
            JObject ini = LoadJson(FilesPath("pages", name + ".json"));
            string script = File.ReadAllText(FilesPath("pages", name + ".sc"), Encoding.UTF8);
            script = script.Replace("\r\n", "\n").Replace("\n", "\r\n");
            var po = new JObject
            {
                ["ini"] = ini,
                ["pro"] = Convert.ToBase64String(Encoding.GetEncoding("GB2312").GetBytes(script)),
                ["pic"] = new JObject(),
                ["piccom"] = new JObject()
            };
            return po.ToString();
        }

        // ---- widget package (.zip) ----

        static byte[] BuildPackage(string sercom)
        {
            string wdir = FilesPath("widgets");
            JObject widgets = LoadJson(Path.Combine(wdir, "widgets.json"));
            string version = sercom.Length >= 12 ? sercom.Substring(6, 6) : sercom;
            // Entry times come from the newest source file, so the same sources give the same
            // bytes and a Range resume lines up.
            DateTime stamp = Directory.GetFiles(wdir).Select(File.GetLastWriteTime)
                .Concat(new[] { File.GetLastWriteTime(FilesPath("ser.json")) }).Max();
            var comlist = new JObject();
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (JProperty w in widgets.Properties())
                {
                    string cls = w.Name;
                    string ccFile = Path.Combine(wdir, cls + ".cc");
                    if (!File.Exists(ccFile))
                    {
                        Console.WriteLine("widget " + cls + " skipped: " + ccFile + " missing");
                        continue;
                    }
                    string display = Convert.ToString(w.Value["name"]);
                    JArray attrs = (JArray)w.Value["attr"] ?? new JArray();
                    string source = File.ReadAllText(ccFile, Encoding.UTF8).Replace("\r\n", "\n").Replace("\n", "\r\n");
                    byte[] srcBytes = Gbk.GetBytes(source);
                    Add(zip, cls + ".cc", srcBytes, stamp);
                    Add(zip, cls + ".cfg", Gbk.GetBytes("class=" + cls + "\r\nname=" + display + "\r\nattrs=" +
                                                         attrs.Count + "\r\nversion=" + version + "\r\n"), stamp);
                    Add(zip, cls + ".bin", MakeBin(source, srcBytes.Length), stamp);
                    Add(zip, cls + ".png", MakeIcon(), stamp);
                    Add(zip, cls + ".ini", MakeIni(cls, attrs), stamp);
                    comlist[cls] = display;
                }
                Add(zip, "comlist.lst", new UTF8Encoding(false).GetBytes(comlist.ToString(Formatting.None)), stamp);
            }
            return ms.ToArray();
        }

        static void Add(ZipArchive zip, string name, byte[] data, DateTime stamp)
        {
            ZipArchiveEntry e = zip.CreateEntry(name);
            e.LastWriteTime = stamp;
            using (Stream s = e.Open()) s.Write(data, 0, data.Length);
        }

        static byte[] MakeIni(string cls, JArray attrs)
        {
            var outp = new MemoryStream();
            foreach (JToken a in attrs)
            {
                string name = Convert.ToString(a["name"]);
                int type = a["type"] != null ? (int)a["type"] : 0;
                int fs = a["fs"] != null ? (int)a["fs"] : (type == 4 ? 11 : 0);
                int val = type == 0 && a["val"] != null ? (int)a["val"] : 0;
                string valstr = type == 0 ? "" : Convert.ToString(a["valstr"] ?? "");
                byte[] rec = new byte[256];
                PutText(rec, 0, 32, name, cls);
                rec[32] = (byte)type;
                rec[33] = (byte)fs;
                BitConverter.GetBytes(val).CopyTo(rec, 36);   // little-endian on x86/x64
                PutText(rec, 40, 64, valstr, cls + "." + name);
                PutText(rec, 104, 64, Convert.ToString(a["sm"] ?? ""), cls + "." + name);
                PutText(rec, 168, 88, Convert.ToString(a["fsv"] ?? ""), cls + "." + name);
                outp.Write(rec, 0, rec.Length);
            }
            return outp.ToArray();
        }

        // GBK text, NUL-padded; a text that does not fit is cut at a character boundary.
        static void PutText(byte[] rec, int off, int size, string text, string where)
        {
            byte[] b = Gbk.GetBytes(text);
            if (b.Length > size)
            {
                Console.WriteLine("text too long, cut to " + size + " bytes: " + where + " \"" + text + "\"");
                while (b.Length > size) { text = text.Substring(0, text.Length - 1); b = Gbk.GetBytes(text); }
            }
            Array.Copy(b, 0, rec, off, b.Length);
        }

        static byte[] MakeBin(string source, int sourceLength)
        {
            var strs = Regex.Matches(source, "\"((?:[^\"\\\\\\r\\n]|\\\\.)*)\"").Cast<Match>()
                            .Select(m => m.Groups[1].Value).ToList();
            var outp = new MemoryStream();
            var bw = new BinaryWriter(outp);
            bw.Write(Encoding.ASCII.GetBytes("CBIN"));
            bw.Write((byte)1);
            bw.Write((byte)0);
            bw.Write((ushort)strs.Count);
            bw.Write((uint)sourceLength);
            foreach (string s in strs)
            {
                bw.Write(Gbk.GetBytes(s));
                bw.Write((byte)0);
            }
            bw.Flush();
            return outp.ToArray();
        }

        static byte[] MakeIcon()
        {
            using (var bmp = new Bitmap(32, 32))
            using (var g = Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.White);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
