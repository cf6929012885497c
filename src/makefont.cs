using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Text;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Builds one dot font file, ../work/font/font&lt;key&gt;.bin, and copies it to ../out.
    /// A font holds the printable ASCII characters and the characters of its strings, each drawn
    /// with fname at dotm×dotm dots; a glyph of customerfont.json for the font replaces the drawn
    /// one (and is added when the character is not there yet).
    ///
    /// File layout, numbers little-endian:
    ///   0       u16 dotm, the dots on each side of a glyph (a multiple of 8)
    ///   2       u16 n, the number of glyphs
    ///   4       n × u16 character code, ascending: the ASCII code (0x20–0x7E) for a single-byte
    ///           character, the two GB2312 bytes, first byte high, for the others (中 is 0xD6D0)
    ///   4+2n    n glyphs of dotm*dotm/8 bytes, in the order of the codes, in the dot layout of
    ///           hz_class: dotm rows from the top, dotm/8 bytes a row, the top bit the leftmost dot
    /// </summary>
    class makefont
    {
        public string key;
        public int dotm;
        public SortedDictionary<int, byte[]> glyphs = new SortedDictionary<int, byte[]>();
        private Font font;
        private Encoding gb = Encoding.GetEncoding("GB2312");

        public makefont(string key, string fname, int dotm)
        {
            this.key = key;
            this.dotm = dotm;
            // The font is scaled so that its line height fits in dotm dots.
            font = new Font(fname, dotm, GraphicsUnit.Pixel);
            float h = font.GetHeight();
            if (h > dotm) font = new Font(fname, dotm * dotm / h, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Draws each character of s that GB2312 encodes and that is not control text.
        /// </summary>
        public void AddText(string s)
        {
            foreach (char c in s)
            {
                byte[] b = gb.GetBytes(c.ToString());
                // Characters GB2312 lacks come back as '?'.
                if (gb.GetString(b) != c.ToString()) continue;
                int code;
                if (b.Length == 1)
                {
                    if (b[0] < 0x20 || b[0] > 0x7e) continue;
                    code = b[0];
                }
                else code = b[0] * 256 + b[1];
                if (!glyphs.ContainsKey(code)) glyphs[code] = Draw(c.ToString());
            }
        }

        private byte[] Draw(string s)
        {
            byte[] dots = new byte[dotm * dotm / 8];
            using (Bitmap bmp = new Bitmap(dotm, dotm))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                g.DrawString(s, font, Brushes.White, 0, 0, StringFormat.GenericTypographic);
                for (int y = 0; y < dotm; y++)
                    for (int x = 0; x < dotm; x++)
                        if (bmp.GetPixel(x, y).R > 127) dots[y * (dotm / 8) + x / 8] |= (byte)(0x80 >> (x % 8));
            }
            return dots;
        }

        /// <summary>
        /// The font's glyphs of customerfont.json, read as the glyph editor reads them.
        /// </summary>
        public void AddCustom()
        {
            hzlist_class hl = new hzlist_class(null, 0, 0);
            hl.hzlist_init(dotm);
            hl.hzlist_clear(key);
            foreach (var h in hl.hzlist)
            {
                glyphs[Convert.ToInt32(h.Key, 16)] = h.Value.dots;
            }
        }

        public void Savebin()
        {
            Directory.CreateDirectory("../work/font");
            string fn = "../work/font/font" + key + ".bin";
            using (BinaryWriter bw = new BinaryWriter(File.Create(fn)))
            {
                bw.Write((ushort)dotm);
                bw.Write((ushort)glyphs.Count);
                foreach (int code in glyphs.Keys) bw.Write((ushort)code);
                foreach (byte[] d in glyphs.Values) bw.Write(d);
            }
            File.Copy(fn, "../out/font" + key + ".bin", true);
        }

        public static void Make(string key, string fname, int dotm, string strings)
        {
            makefont mf = new makefont(key, fname, dotm);
            for (char c = ' '; c <= '~'; c++) mf.AddText(c.ToString());
            mf.AddText(strings);
            mf.AddCustom();
            mf.Savebin();
        }

        /// <summary>
        /// font0, the ASCII base CompileAPP lists first, and every project font but TTF (t 3).
        /// </summary>
        public static void MakeAll()
        {
            Make("0", "Arial", 16, "");
            JToken jt = DS.getds.ds["font"];
            foreach (JProperty p in ((JObject)jt).Properties())
            {
                if (Convert.ToInt32(p.Value["t"]) == 3) continue;
                string dm = Convert.ToString(p.Value["dotm"]);
                Make(p.Name, Convert.ToString(p.Value["fname"]), dm == "" ? 16 : Convert.ToInt32(dm), Convert.ToString(p.Value["strings"]));
            }
        }
    }
}
