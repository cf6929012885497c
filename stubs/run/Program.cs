// run.exe: stand-in for the maker's page preview renderer, which the designer runs from its working
// directory as `run.exe " <screen> <page>"` (Dsclass.CompileRunImage, design.pgtool_image_Click).
// It draws page <page> of ../work/project.ini into ../out/scr.png and writes ../out/scr.out, which
// Dsclass.ReadValByScrout reads back. Prints one line per widget.
//
// Screen index (Dsclass.initmodel reversed):
//   0 320x240   1 400x240   2 480x320   3 854x480   4 800x480   5 480x272   6 480x480   7 160x128
// Width and height swap when the page widget's "dr" value is 1 or 3 (as Dsclass.lcddr).
//
// Drawing: the "page" widget first, filled over the whole screen; "app" is not drawn; every other
// widget, in page order, as its box (x1,y1,x2,y2 inclusive) filled, outlined and labelled with its
// name. The first picture attribute (class attr with fs 4) that names a picture id other than 0 has
// ../work/pic/<ds["pic"][id]["filename"]> drawn stretched into the box (the whole screen for the page).
// Values come from the page's attr over the class defaults in ds["app"]["comlist"] (Dsclass.GetComAttr).
//
// scr.out (256 + 64*256 bytes, little-endian): bytes 0..255 hold 64 uint32 slots, slot k = hash of the
// k-th widget key in page order (Dsclass.Hash_string: GBK bytes, h = (h<<5)^(h>>27)^byte), 0 when unused;
// from byte 256, a 256-byte record per slot: int32 x1, y1, x2, y2, rest zero. "app" and "page" get the
// whole screen.
//
// The designer starts it as "<cwd>\run.exe"; under Mono the backslash makes the application base the
// parent folder, so Newtonsoft.Json.dll is also looked up beside run.exe and in the working directory.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json.Linq;

static class Program
{
    static int Main(string[] args)
    {
        AppDomain.CurrentDomain.AssemblyResolve += (o, e) =>
        {
            string dll = new AssemblyName(e.Name).Name + ".dll";
            string here = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location.Replace('\\', '/'));
            foreach (string dir in new[] { here, Directory.GetCurrentDirectory() })
                if (File.Exists(Path.Combine(dir, dll))) return Assembly.LoadFrom(Path.Combine(dir, dll));
            return null;
        };
        return Start(args);
    }

    // Kept out of Main so that Renderer (and Newtonsoft.Json) load only after the handler is set.
    [MethodImpl(MethodImplOptions.NoInlining)]
    static int Start(string[] args) { return Renderer.Run(args); }
}

static class Renderer
{
    static readonly int[,] Sizes = { { 320, 240 }, { 400, 240 }, { 480, 320 }, { 854, 480 }, { 800, 480 }, { 480, 272 }, { 480, 480 }, { 160, 128 } };
    static JObject ds;

    public static int Run(string[] args)
    {
        try
        {
            // The designer passes one argument string; split it on blanks whatever the caller did.
            args = string.Join(" ", args).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int scr = args.Length > 0 ? int.Parse(args[0]) : 2;
            string pagenn = args.Length > 1 ? args[1] : "0";
            if (scr < 0 || scr >= Sizes.GetLength(0)) { Console.WriteLine("unknown screen index " + scr + ", using 480x320"); scr = 2; }
            ds = JObject.Parse(File.ReadAllText("../work/project.ini"));
            JObject coms = ds["app"]?["page"]?[pagenn]?["com"] as JObject;
            if (coms == null) { Console.WriteLine("page " + pagenn + " not found in ../work/project.ini"); return 0; }

            int w = Sizes[scr, 0], h = Sizes[scr, 1];
            if (coms["page"] != null)
            {
                int dr = Num(Attr(pagenn, "page")["dr"]);
                if (dr == 1 || dr == 3) { int t = w; w = h; h = t; }
            }
            Console.WriteLine("page " + pagenn + ": " + w + "x" + h);

            byte[] scrout = new byte[256 + 64 * 256];
            using (var bmp = new Bitmap(w, h))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, h < 200 ? 10 : 14, GraphicsUnit.Pixel))
            {
                g.Clear(Color.Black);
                if (coms["page"] != null)
                {
                    g.FillRectangle(new SolidBrush(Color.FromArgb(40, 56, 72)), 0, 0, w, h);
                    DrawPicture(g, pagenn, "page", new Rectangle(0, 0, w, h));
                }
                int slot = 0;
                foreach (var prop in coms.Properties())
                {
                    if (slot >= 64) { Console.WriteLine("more than 64 widgets, " + prop.Name + " skipped"); continue; }
                    string name = prop.Name;
                    int x1 = 0, y1 = 0, x2 = w - 1, y2 = h - 1;
                    if (name != "app" && name != "page")
                    {
                        JObject a = Attr(pagenn, name);
                        x1 = Num(a["x1"]); y1 = Num(a["y1"]); x2 = Num(a["x2"]); y2 = Num(a["y2"]);
                        var box = new Rectangle(x1, y1, x2 - x1 + 1, y2 - y1 + 1);
                        g.FillRectangle(Brushes.LightSteelBlue, box);
                        DrawPicture(g, pagenn, name, box);
                        g.DrawRectangle(Pens.White, x1, y1, x2 - x1, y2 - y1);
                        g.DrawString(name, font, Brushes.Black, x1 + 2, y1 + 2);
                    }
                    W32(scrout, slot * 4, Hash(name));
                    int r = 256 + slot * 256;
                    W32(scrout, r, (uint)x1); W32(scrout, r + 4, (uint)y1);
                    W32(scrout, r + 8, (uint)x2); W32(scrout, r + 12, (uint)y2);
                    Console.WriteLine(name + " (" + prop.Value["comclass"] + "): " + x1 + "," + y1 + "," + x2 + "," + y2);
                    slot++;
                }
                Directory.CreateDirectory("../out");
                bmp.Save("../out/scr.png", ImageFormat.Png);
            }
            File.WriteAllBytes("../out/scr.out", scrout);
            Console.WriteLine("done: ../out/scr.png, ../out/scr.out");
        }
        catch (Exception ex)
        {
            Console.WriteLine("run failed: " + ex.Message);
        }
        return 0;
    }

    // Widget values over class defaults, as Dsclass.GetComAttr.
    static JObject Attr(string pagenn, string comname)
    {
        var j = new JObject();
        JToken com = ds["app"]["page"][pagenn]["com"][comname];
        JToken cls = ds["app"]?["comlist"]?[Convert.ToString(com["comclass"])]?["attr"];
        if (cls == null) return j;
        foreach (var p in ((JObject)cls).Properties())
        {
            JToken own = com["attr"]?[p.Name];
            j[p.Name] = own != null ? own["val"] : p.Value["val"];
        }
        return j;
    }

    static void DrawPicture(Graphics g, string pagenn, string comname, Rectangle box)
    {
        string cls = Convert.ToString(ds["app"]["page"][pagenn]["com"][comname]["comclass"]);
        JObject clsAttr = ds["app"]?["comlist"]?[cls]?["attr"] as JObject;
        if (clsAttr == null) return;
        JObject a = Attr(pagenn, comname);
        foreach (var p in clsAttr.Properties())
        {
            if (Num(p.Value["fs"]) != 4) continue;
            int id = Num(a[p.Name]);
            if (id == 0) continue;
            string fn = Convert.ToString(ds["pic"]?[id.ToString()]?["filename"]);
            string path = "../work/pic/" + fn;
            if (fn == "" || !File.Exists(path)) { Console.WriteLine(comname + "." + p.Name + ": picture " + id + " not found"); continue; }
            using (var img = Image.FromFile(path)) g.DrawImage(img, box);
            return;
        }
    }

    static int Num(JToken t)
    {
        double d;
        if (t == null || !double.TryParse(t.ToString(), out d)) return 0;
        return (int)d;
    }

    // Same algorithm as Dsclass.Hash_string.
    static uint Hash(string s)
    {
        uint h = 0;
        foreach (byte b in Encoding.GetEncoding("GBK").GetBytes(s)) h = (h << 5) ^ (h >> 27) ^ b;
        return h;
    }

    static void W32(byte[] b, int p, uint v)
    {
        b[p] = (byte)v; b[p + 1] = (byte)(v >> 8); b[p + 2] = (byte)(v >> 16); b[p + 3] = (byte)(v >> 24);
    }
}
