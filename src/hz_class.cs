/*
 * Edits bitmap glyphs of a custom font and writes a device configuration image, with helpers for
 * HTTP downloads and DataTable filters. hz_class holds one glyph as a bit array keyed by a
 * four-hex-digit GB2312 code. hzlist_class loads all glyphs of one font from customerfont.json
 * into a preview grid, tracks the selected cell and writes edits back to that JSON. fontdotedit
 * shows a glyph enlarged and flips single dots in that glyph's byte array, which
 * hzlist_class.SaveFont can then store. inisetup must be used as openfile, then work, then close,
 * since all its writes go through one BinaryWriter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Drawing;
using System.Web;
using System.Net;
using System.Data;

namespace WindowsFormsApp1
{
    /// <summary>
    /// One glyph: hznm is four hex digits giving the two GB2312 bytes, dotm is the square size in
    /// dots, and dots holds dotm*dotm/8 bytes, dotm/8 per row, with the high bit of each byte as
    /// the leftmost dot.
    /// </summary>
    class hz_class
     {    
        public string hznm = "";
        public int dotm;
        public byte[] dots;
        public hz_class(string hznm,int dotm)
        {
            this.hznm = hznm;
            this.dotm = dotm;
        }
        /// <summary>
        /// Decodes the two code bytes as GB2312 text, in order; e.g. hznm "B0A1" gives the bytes
        /// 0xB0 then 0xA1.
        /// </summary>
        public string getGB2312hz()
        {
            byte[] b = new byte[2];
            b[0]= Convert.ToByte(hznm.Substring(0,2),16);
            b[1] = Convert.ToByte(hznm.Substring(2, 2), 16);
            string res =System.Text.Encoding.GetEncoding("GB2312").GetString(b);
            return res;
        }
        /// <summary>
        /// dots is zeroed and left blank, except for 16-dot glyphs whose first byte is 170 to 175,
        /// which are read from hzk16.mask.
        /// </summary>
        public void LoadDefaultDot()
        {
            int bb = (dotm*dotm)/8;
            dots = new byte[bb];
            
            for (int i = 0; i < bb; i++) dots[i] = 0;
            if (dotm == 16)
            {
                int c1 = Convert.ToInt16(hznm.Substring(0, 2), 16);
                int c2 = Convert.ToInt16(hznm.Substring(2, 2), 16);
                if (c1 >= 170 && c1 <= 175)
                {
                    BinaryReader bw = new BinaryReader(File.OpenRead("hzk16.mask"));
                    // The file follows the GB2312 grid of 94 codes per row, starting at byte 161,
                    // with 32 bytes per 16x16 glyph; e.g. c1 170, c2 161 seeks to (9*94+0)*32 =
                    // 27072.
                    bw.BaseStream.Seek(((c1-161)*94+(c2-161)) *32, SeekOrigin.Begin);
                    dots = bw.ReadBytes(32);
                    bw.Close();
                }
            }
        }
        /// <summary>
        /// Parses the comma-separated form GetDotString writes, filling dots from index 0 in token
        /// order; empty tokens and tokens not starting with "0x" are skipped, and bytes past the
        /// last token stay zero. E.g. "0x80,,0x01" sets dots[0] to 0x80 and dots[1] to 0x01.
        /// </summary>
        public void LoadHzDot(string s)
        {
            int bb = (dotm * dotm) / 8;
            dots = new byte[bb];
            string[] ch;
            int dp;
           
            for (int i = 0; i < bb; i++) dots[i] = 0;
            ch = s.Split(',');
            dp = 0;
            for(int i = 0; i < ch.Length; i++)
            {
                if (ch[i] != "")
                {
                    if (ch[i].Substring(0, 2) == "0x")
                    {
                        string s1 = ch[i].Substring(2);
                        dots[dp] = Convert.ToByte(s1, 16);
                        dp++;
                    }
                }
            }
        }
        /// <summary>
        /// Writes every byte as "0x" and two upper-case hex digits, comma-separated with no
        /// trailing comma, e.g. "0x00,0xFF"; this is the string stored in the JSON and read back by
        /// LoadHzDot.
        /// </summary>
        public string GetDotString()
        {
            string res = "";
            int zm = (dotm * dotm) / 8;
            for (int i = 0; i < zm; i++)
            {
                res += "0x" + dots[i].ToString("X2");
                if (i != zm - 1) res += ",";
            }
            return res;
        }
        /// <summary>
        /// Draws each set dot as a size-by-size green square at (x + column*size, y + row*size);
        /// unset dots are not painted, so the caller clears the background first.
        /// </summary>
        public void DrawHzDot(Graphics g, int x, int y, int size)
        {
            int rw = dotm / 8;
            for (int yy = 0; yy < dotm; yy++)
            {
                for (int xx = 0; xx < rw; xx++)
                {
                    byte b = dots[yy*rw+xx];
                    for (int xi = 0; xi < 8; xi++)
                    {
                        int rxx = x + (xx*8+xi) * size;
                        int ryy = y + yy  * size;
                        // Tests the leftmost remaining bit; the shift then brings the next dot
                        // into the high bit.
                        if (b >= 0x80)
                        {
                            g.FillRectangle(Brushes.Green, rxx,ryy, size, size);
                        }
                        b <<= 1;
                    }
                }
            }
        }
        /// <summary>
        /// Turns a grid cell into pixels: a 4-pixel margin, then cells of dotm*size plus a 4-pixel
        /// gap; e.g. dotm 16, size 2, cell (1,0) starts at x = 4 + 36 = 40.
        /// </summary>
        public void DrawHzDotAt(Graphics g,int sx,int sy,int size)
        {
            int x = 4 + (dotm * size + 4) * sx;
            int y = 4 + (dotm * size + 4)* sy;
            DrawHzDot(g, x, y, size);
        }
    }
    /// <summary>
    /// Preview grid for one font. phz holds up to 512 codes in display order with js in use, hzlist
    /// maps those codes to glyphs, mx and my are the selected column and row (-1 for none), and dq
    /// is the whole JSON of fonts, each an object from code to dot string.
    /// </summary>
    class hzlist_class {
        public Graphics g;
        public int grapW, grapH,dotm;
        public int ww, hh;
        public hz_class selhz;
        public Newtonsoft.Json.Linq.JObject dq = new Newtonsoft.Json.Linq.JObject();
        public string fn = "";
        public Dictionary<string, hz_class> hzlist = new Dictionary<string, hz_class>();
        public int mx = -1, my = -1, size = 2;
        public string[] phz = new string[512];
        public int js = 0;
        /// <summary>
        /// g is the surface drawn on and w, h its size in pixels; dq stays an empty object when the
        /// JSON file does not exist.
        /// </summary>
        public hzlist_class(Graphics g,int w,int h)
        {
            this.g = g;
            grapW = w;
            grapH = h;
            if (File.Exists(@"..\work\customerfont.json"))
            {
                string r = File.ReadAllText(@"..\work\customerfont.json");
                dq = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(r);
            }
        }
        /// <summary>
        /// Replaces the JSON file with all of dq, every font included.
        /// </summary>
        public void SaveFile()
        {
            File.WriteAllText(@"..\work\customerfont.json", dq.ToString());
        }
        /// <summary>
        /// ww and hh are how many columns and rows fit; e.g. width 400, dotm 16, size 2 gives
        /// (400-4)/36 = 11 columns.
        /// </summary>
        public void hzlist_init(int dotm)
        { 
            this.dotm = dotm;
            // The pitch of a cell is dotm*size plus its 4-pixel gap.
            ww = (grapW-4) / (dotm*size+4) ;
            hh = (grapH-4) / (dotm*size+4) ;
        }
        /// <summary>
        /// Rebuilds phz and hzlist from dq for font fn and clears the selection; nothing is loaded
        /// when the font is absent from DS.getds.ds["font"] or from dq. Keys are upper-cased and
        /// only four-character keys are taken.
        /// </summary>
        public void hzlist_clear( string fn)
        {
            this.fn = fn;
            js = 0;
            hzlist.Clear();
            mx = -1;
            my = -1;
            if (DS.getds.ds["font"][fn] == null)return ;
            if (dq[fn] == null) return;
            foreach (var c in dq[fn])
            {
                var c1 = (Newtonsoft.Json.Linq.JProperty)c;
                string hznm = c1.Name.ToUpper();
                if (hznm.Length == 4)
                {
                    // Read and written through the property itself: its key may be lower-case hex.
                    string s11 = (string)c1.Value;
                    // Values over five characters must start with "0x" to be loaded, or they are
                    // skipped. Shorter values, such as the empty string AppendHZ stores, get
                    // default dots, and the generated string replaces the value in dq, reaching
                    // disk only at the next SaveFile.
                    if (s11.Length > 5)
                    {
                        if (s11.Substring(0, 2) == "0x")
                        {
                            hzlist[hznm] = new hz_class(hznm, dotm);
                            hzlist[hznm].LoadHzDot(s11);
                            phz[js++] = hznm;
                        }
                    }
                    else
                    {
                        hzlist[hznm] = new hz_class(hznm, dotm);
                        hzlist[hznm].LoadDefaultDot();
                        s11 = hzlist[hznm].GetDotString();
                        c1.Value = s11;
                        phz[js++] = hznm;
                    }
                    
                }
            }
        }
        /// <summary>
        /// Maps a pixel to cell index row*ww + column and returns false, keeping the old selection,
        /// when the point is beyond the grid or past the last glyph. E.g. with dotm 16 the pitch is
        /// 36, so (80, 45) is column 2, row 1.
        /// </summary>
        public bool SelectByXY(int x,int y)
        {
            int s = dotm * 2;
            int ax = (x - 4) / (s + 4);
            int ay = (y - 4) / (s + 4);
            int ai = ay * ww + ax;
            if (ax >= ww | ay >= hh | ai >= js) return false;
            mx = ax;
            my = ay;
            selhz = hzlist[phz[ai]];
            return true;
        }
        /// <summary>
        /// Linear search of phz; a hit is split into row and column by ww, a miss clears the
        /// selection.
        /// </summary>
        public void SelectByHznm( string hznm)
        {
            for(int i = 0; i < js; i++)
            {
                if (phz[i] == hznm)
                {
                    my = i / ww;
                    mx = i % ww;
                    selhz = hzlist[hznm];
                    return ;
                }
            }
            mx = -1;
            my = -1;
            selhz = null;
        }
        /// <summary>
        /// Outlines each occupied cell, red for the selected one and black for the rest, as a
        /// square of side s+2 starting two pixels left of and above the glyph; draws nothing while
        /// no cell is selected.
        /// </summary>
        public void ReDrewBox()
        {
            if (mx == -1) return;
            int x, y;
            int s = dotm * 2;
            int ln;

            for (int yy = 0; yy < hh; yy++)
            {
                for (int xx = 0; xx < ww; xx++)
                {
                    x = 2+xx * (s + 4);
                    y = 2+ yy  * (s + 4);
                    ln = yy * ww + xx;
                    if (ln < js) {
                        if (xx == mx & yy == my) {
                            g.DrawRectangle(new Pen(Color.Red), x, y, s + 2, s + 2);
                        } else {
                            g.DrawRectangle(new Pen(Color.Black), x, y, s + 2, s + 2);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears the whole surface to black, then draws glyphs in phz order, filling a row of ww
        /// cells before moving down; the scale is fixed at 2.
        /// </summary>
        public void ReDraw()
        {
            g.FillRectangle(new SolidBrush(Color.Black), 0, 0, grapW, grapH);
            int xx = 0, yy = 0;

            for (int i = 0; i < js; i++)
            {
                hzlist[phz[i]].DrawHzDotAt(g,xx,yy,2);
                xx++;
                if (xx == ww)
                {
                    yy++;
                    xx = 0;
                }
            }
         }
        /// <summary>
        /// Does nothing unless the code is in the current font. hzlist_clear resets mx, so the
        /// following ReDrewBox draws no outline.
        /// </summary>
        public void DeleteHZ(string hznm)
        {
            if (dq[fn][hznm] != null)
            {
                var j = (Newtonsoft.Json.Linq.JObject)dq[fn];
                j.Remove(hznm);
                hzlist_clear(fn);
                ReDraw();
                ReDrewBox();
                SaveFile();
            }
        }
        /// <summary>
        /// Creates the font object when missing. A new code is stored with an empty value, which
        /// hzlist_clear turns into default dots; an existing code is only selected and redrawn.
        /// </summary>
        public void AppendHZ(string hznm)
        {
            if (dq[fn] == null) dq[fn] = new Newtonsoft.Json.Linq.JObject();
            if (dq[fn][hznm] == null)
            {
                dq[fn][hznm] = "";
                hzlist_clear(fn);
                SaveFile();
            }
            SelectByHznm(hznm);
            ReDraw();
            ReDrewBox();
        }
        /// <summary>
        /// Needs a selected glyph: stores its current dots in dq, saves the JSON and deletes
        /// ../work/font/font{fn}.bin if it exists.
        /// </summary>
        public void SaveFont()
        {
            dq[fn][selhz.hznm] = selhz.GetDotString();
            SaveFile();

            string fn1 = "../work/font/font" + fn + ".bin";
            if (File.Exists(fn1))
            {
                File.Delete(fn1);
            }
        }
    }
    /// <summary>
    /// Enlarged editor for one glyph: each dot takes a cell of size+1 pixels, grid lines start at
    /// pixel 2, and a lit dot is a yellow square of size-2 inside its cell. Edits go into the dots
    /// of the hz_class passed to SelectHZ.
    /// </summary>
    class fontdotedit
    {
        public Graphics g;
        public hz_class hz;
        public int size=12;
        public int editw = 800;
        public fontdotedit(Graphics g,int editw)
        {
            this.g = g;
            this.editw = editw;
        }
        /// <summary>
        /// Maps a mouse position to dot coordinates with the same pitch; e.g. size 12 gives pitch
        /// 13, so pixel (30, 10) is dot (2, 0).
        /// </summary>
        public void SetDotByPixel(int xx,int yy , int v)
        {
            int x = (xx - 3) / (size + 1);
            int y = (yy - 3) / (size + 1);
            setdot(x, y, v);  
        }
        public void SelectHZ(hz_class hz)
        {
            this.hz = hz;
        }
        /// <summary>
        /// Blanks the editor and drops the glyph, so SelectHZ must come before the next redraw or
        /// setdot.
        /// </summary>
        public void clear()
        {
            g.FillRectangle(new SolidBrush(Color.Black), 0, 0, editw, editw);
            hz = null;
        }
        /// <summary>
        /// Needs a glyph. Draws dotm+1 horizontal and vertical grid lines, then fills every set dot
        /// one pixel inside its cell.
        /// </summary>
        public void ReDrawHzEditDot()
        {
            g.FillRectangle(new SolidBrush(Color.Black), 0, 0, editw, editw);
            int s = size + 1;
            for (int i = 0; i <= hz.dotm; i++)
            {
                g.DrawLine(new Pen(new SolidBrush(Color.DarkGreen)), 2, 2 + i*s, 2 + hz.dotm * s, 2 + i*s);
                g.DrawLine(new Pen(new SolidBrush(Color.DarkGreen)), 2 + i*s, 2, 2 + i*s, 2 + hz.dotm *s);
            }

            int rw = hz.dotm / 8;
            for (int yy = 0; yy < hz.dotm; yy++)
            {
                for (int xx = 0; xx < rw; xx++)
                {
                    byte b = hz.dots[yy * rw + xx];
                    for (int xi = 0; xi < 8; xi++)
                    {
                        int rxx = 3 + (xx * 8 + xi) *s;
                        int ryy = 3 + yy  * s;
                        if (b >= 0x80)
                        {
                            g.FillRectangle(new SolidBrush(Color.Yellow), rxx+1, ryy+1, size-2, size-2);
                        }
                        b <<= 1;
                    }
                }
            }
        }
        /// <summary>
        /// Only the lowest bit of v counts and dots outside 0..dotm-1 are ignored. The bit is
        /// cleared first and set again only for 1, and just that cell is repainted. E.g. dotm 16, x
        /// 10, y 1: byte 1*2 + 1 = 3, mask 1&lt;&lt;(7-2) = 0x20.
        /// </summary>
        public void setdot(int x,int y,int v)
        {
            v &= 1;
            if (x < 0 | y < 0 | x >= hz.dotm | y >= hz.dotm) return;
            int indx = y * (hz.dotm/8) + x / 8;
            byte i1 = (byte)(x % 8);
            byte b = (byte)(1 << (7-i1));
            byte w = (byte)(~b);
            hz.dots[indx] = (byte)(hz.dots[indx] &  w);
            int gx = 3 + (size + 1) * x + 1;
            int gy = 3 + (size + 1) * y + 1;
            if (v == 1)
            {
                g.FillRectangle(new SolidBrush(Color.Yellow), gx, gy, size-2, size-2);
                hz.dots[indx] = (byte)(hz.dots[indx] | b);
            }
            else
            {
                g.FillRectangle(new SolidBrush(Color.Black), gx, gy, size - 2, size - 2);
            } 
        } 
   }

    /// <summary>
    /// Only wget prefixes Host; nDownload and Downloadcore take full URLs.
    /// </summary>
    public class HttpDldFile
    {
        public string Host = "http://download.example";
        /// <summary>
        /// Keeps any existing file as file_ until the outcome is known. Returns 1 on success, 2
        /// when the download failed and the previous file was put back, 0 when it failed with no
        /// previous file.
        /// </summary>
        public short nDownload(string url, string file)
        {
            short status = 0;
            string bakName = file + "_";
            if (File.Exists(file))
            {
                // Clears a leftover backup so the move does not fail on an existing target.
                File.Delete(bakName);
                File.Move(file, bakName);
            }
            // The old file has been moved aside, so Downloadcore starts a new file here rather
            // than appending.
            bool br = Downloadcore(url, file);
            if (br)
            {
                if (File.Exists(bakName))
                {
                    File.Delete(bakName);
                }
                return 1;
            }
            else
            {
                // Drops the partial download before the backup is moved back.
                if (File.Exists(file)) File.Delete(file);
                if (File.Exists(bakName))
                {
                    File.Move(bakName, file);
                    return 2;
                }
                else return 0;
            }
        }
        /// <summary>
        /// Appends to localfile when it exists, asking the server for bytes from its current length
        /// through a Range header; otherwise creates it. Copies the response in 512-byte reads and
        /// returns false on any exception, leaving written bytes in place.
        /// </summary>
        public bool Downloadcore(string url, string localfile)
        {
            bool flag = false;
            long startPosition = 0; 
            FileStream FStream; 
            if (File.Exists(localfile))
            {
                FStream = File.OpenWrite(localfile);
                startPosition = FStream.Length;
                // The stream opens at position 0, so this moves to the end and new bytes are
                // appended.
                FStream.Seek(startPosition, SeekOrigin.Current); 
            }
            else
            {
                FStream = new FileStream(localfile, FileMode.Create);
                startPosition = 0;
            }
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                if (startPosition > 0)
                {
                    request.AddRange((int)startPosition); 
                }
                Stream stream = request.GetResponse().GetResponseStream(); 
                byte[] buffer = new byte[512]; 
                int bytecount = stream.Read(buffer, 0, buffer.Length); 
                while (bytecount > 0)
                {
                    FStream.Write(buffer, 0, bytecount);
                     bytecount = stream.Read(buffer, 0, buffer.Length); 
                }
                FStream.Close();
                stream.Close();
                flag = true;       
            }
            catch (Exception )
            {
                FStream.Close();
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Returns the response body, or an empty string when DS.getds.ChkNet() is true or the
        /// request throws; tout is the timeout in milliseconds.
        /// </summary>
        public string wgetall(string url,short tout)
        {
            if (DS.getds.ChkNet()) return "";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);

            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "GET";

            httpWebRequest.Timeout = tout;
            string resp = "";
            try
            {

                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream());
                resp = streamReader.ReadToEnd();
                streamReader.Close();
                httpWebResponse.Close();
            }
            catch (Exception)
            {
            }

            return resp;
        }
        public string wget(string url)
        {
            // Host is the URL prefix and 20000 ms the timeout.
            return wgetall(Host+url, 20000);
        }
    }
    /// <summary>
    /// Writes configuration into ../out/rom.bin. Offsets given to SaveU32, SaveJsonU32 and
    /// SaveJsonStr are relative to byte 8192, while Addkey's string data and work's mode table go
    /// to absolute offsets 0x2300 and 0x22c0 in the same region. iwr holds one mode byte per key,
    /// js counts keys and sjs is the next free string offset.
    /// </summary>
    class inisetup
    {
        public BinaryWriter bw;
        public Newtonsoft.Json.Linq.JToken ini;
        public byte[] iwr = new byte[64];
        public int sjs = 0, js = 0;
        
        public inisetup()
        {
            this.ini = DS.getds.ds["ini"];
            for (int i = 0; i < 64; i++) iwr[i] = 0;
            js = 0;
            sjs = 0;
        }
        /// <summary>
        /// Opens the image without truncating it and zeroes 4096 bytes from 8192, so bytes outside
        /// that region are kept and unwritten fields read as zero; must precede every other write.
        /// </summary>
        public void openfile()
        {
            bw = new BinaryWriter(File.Open(@"..\out\rom.bin", FileMode.OpenOrCreate));
            bw.Seek(8192, SeekOrigin.Begin);
            byte[] w = new byte[4096];
            for (int i = 0; i < 4096; i++) w[i] = 0;
            bw.Write(w);
        }
        /// <summary>
        /// A missing key gives null, which Convert.ToUInt32 turns into 0.
        /// </summary>
        public void SaveJsonU32(int addr, string inikey)
        {
            bw.Seek(addr+8192, SeekOrigin.Begin);
            bw.Write(Convert.ToUInt32(ini[inikey]));
        }
        /// <summary>
        /// Writes the value's text in the system default encoding with no length or terminator; a
        /// missing key leaves the zeroed bytes.
        /// </summary>
        void SaveJsonStr(int addr, string inikey)
        {
            if (ini[inikey] == null) return;

            byte[] sw = System.Text.Encoding.Default.GetBytes(ini[inikey].ToString());
            bw.Seek(addr+8192, SeekOrigin.Begin);
            bw.Write(sw);
        }
        public void SaveU32(int addr ,UInt32 val)
        {
            bw.Seek(addr+8192, SeekOrigin.Begin);
            bw.Write(val);
        }
        /// <summary>
        /// The key's hash goes to slot js at relative offset js*4 and the value word to 256 + js*4,
        /// for at most 64 keys; later keys are dropped. A string value is stored as its offset with
        /// the top bit set; the extra 1 on sjs leaves a zero byte after it. E.g. a first string
        /// "ab" gives 0x80000000 and moves sjs to 3.
        /// </summary>
        public void Addkey(string key,string val,byte mode)
        {
            if (js >= 64) return;
            SaveU32(js * 4, DS.getds.Hash_string(key));
            SaveU32(256 + js * 4, (UInt32)(0x80000000 + sjs));
            byte[] sw = System.Text.Encoding.Default.GetBytes(val);
            bw.Seek(0x2300+sjs, SeekOrigin.Begin);
            bw.Write(sw);
            sjs += sw.Length + 1;
            iwr[js] = mode;
            js++;
        }
        public void Addkey(string key, UInt32 val, byte mode)
        {
            if (js >= 64) return;

            // Clearing the top bit keeps integer words apart from string offsets.
            val = val & 0x7FFFFFFF;
            SaveU32(js * 4, DS.getds.Hash_string(key));
            SaveU32(256 + js * 4, val);
            iwr[js] = mode;
            js++;
        }
        /// <summary>
        /// Reads one key:value per CRLF-separated line, cutting text after // unless it starts the
        /// line. A value is an integer only if it prints back unchanged, so "9600" is a number but
        /// "09600" or " 9600" stays a string; a quoted value loses its first and last characters.
        /// Keys are not trimmed, and lines without a colon after position 0 are skipped.
        /// </summary>
        public void SaveTxtKey(string text,byte mode)
        {
            string[] str=text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string key, val;
            int p;
            int v;
            for (int i = 0; i < str.Count(); i++)
            {
                p = str[i].IndexOf("//");
                if (p > 0)
                {
                    str[i] = str[i].Substring(0, p).Trim();
                }
                p = str[i].IndexOf(":");
                if (p > 0)
                {
                    key = str[i].Substring(0, p);
                    val = str[i].Substring(p+1);
                    int.TryParse(val, out v);
                    if (v.ToString() == val)
                    {
                        Addkey(key, (uint)v, mode);
                    }
                    else
                    {
                        if(val.Length > 1 && val[0] == '"')
                        {
                            val = val.Substring(1, val.Length - 2);
                        }
                        Addkey(key, val, mode);
                    }
                }
            }
        }
        /// <summary>
        /// Needs openfile first and close afterwards. Keys from savekey1 get mode 0 and those from
        /// savekey2 mode 1, their order setting their slots.
        /// </summary>
        public void work()
        {
            SaveU32(0x200, 0x1ca5b15a);
            SaveU32(0x204, Dsclass.GetTimeStampInt());
            SaveJsonU32(0x210, "com1btl");
            SaveJsonU32(0x214, "com2btl");
            SaveJsonU32(0x218, "gpio0");
            SaveJsonU32(0x21c, "gpio1");
            SaveJsonU32(0x220, "gpio2");
            SaveJsonU32(0x224, "gpio3");
            SaveJsonU32(0x228, "gpio4");
            SaveJsonU32(0x22c, "gpio5");
            SaveJsonU32(0x230, "factreg");
            uint s1;
            // Derived words add a constant to k1 or k2, or sum both, wrapping as unsigned in the
            // default unchecked context; e.g. k1 = 1 stores 0x01234568 at 0x234.
            uint s = Convert.ToUInt32(ini["k1"]);
            s1 = (s + 0x01234567);
            SaveU32(0x234, s1);
            uint s2 = Convert.ToUInt32(ini["k2"]);
            s1 = (s2 + 0x07654321);
            SaveU32(0x238, s1);
            s1 = s + s2;
            SaveU32(0x23c, s1);
            s = Convert.ToUInt32(ini["wifimode"]);
            SaveU32(0x270, s);
            SaveJsonStr(0x240, "wifissid");
            SaveJsonStr(0x250, "wifipwd");
            SaveJsonStr(0x260, "serverpwd");
            SaveTxtKey(Convert.ToString(ini["savekey1"]),0);
            SaveTxtKey(Convert.ToString(ini["savekey2"]), 1);
            // All 64 mode bytes go out, zeros included for unused slots.
            bw.Seek(0x22c0, SeekOrigin.Begin);
            bw.Write(iwr);
        }
        public void close()
        {
            bw.Close();
        }
    }

    /// <summary>
    /// Builds DataTable.Select filter strings from a column, an operation and a value, quoting the
    /// value and bracketing column names when needed.
    /// </summary>
    public static class AdvancedDataTableFilter
    {
        /// <summary>
        /// 构建筛选表达式
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="operation">操作符</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static string BuildExpression(string columnName, string operation, string value)
        {
            if (string.IsNullOrEmpty(columnName))
                throw new ArgumentException("列名不能为空");

            if (string.IsNullOrEmpty(operation))
                throw new ArgumentException("操作符不能为空");

            string escapedColumn = EscapeColumnName(columnName);

            // Operations match without regard to case; e.g. ("Unit Price", "contains", "5%") gives
            // [Unit Price] LIKE '%5[%]%'.
            switch (operation.ToUpper())
            {
                case "EQUALS":
                case "=":
                    return $"{escapedColumn} = {EscapeStringValue(value)}";

                case "CONTAINS":
                    return $"{escapedColumn} LIKE {EscapeStringValue($"%{EscapeLikeValue(value)}%")}";

                case "STARTSWITH":
                    return $"{escapedColumn} LIKE {EscapeStringValue($"{EscapeLikeValue(value)}%")}";

                case "ENDSWITH":
                    return $"{escapedColumn} LIKE {EscapeStringValue($"%{EscapeLikeValue(value)}")}";

                case "IN":
                    // Each comma-separated item is trimmed and quoted on its own, so "a, b" gives
                    // IN ('a','b').
                    string[] values = value.Split(',')
                        .Select(v => EscapeStringValue(v.Trim()))
                        .ToArray();
                    return $"{escapedColumn} IN ({string.Join(",", values)})";

                default:
                    // Any other operation, such as ">" or "<>", is inserted verbatim between
                    // column and quoted value.
                    return $"{escapedColumn} {operation} {EscapeStringValue(value)}";
            }
        }

        /// <summary>
        /// 处理字符串值
        /// </summary>
        private static string EscapeStringValue(string value)
        {
            // Null yields the bare word NULL; otherwise single quotes are doubled inside the
            // quotes, so it's becomes 'it''s'.
            if (value == null)
                return "NULL";

            return $"'{value.Replace("'", "''")}'";
        }

        /// <summary>
        /// A LIKE pattern matches the text itself: the wildcards * and % and the brackets are
        /// each put in brackets, so 5% becomes 5[%].
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            return value == null ? null : System.Text.RegularExpressions.Regex.Replace(value, @"[\[\]*%]", "[$0]");
        }

        /// <summary>
        /// 处理列名
        /// </summary>
        private static string EscapeColumnName(string columnName)
        {
            // Names holding a space or any listed punctuation are wrapped in brackets with [ and ]
            // doubled inside; other names pass unchanged.
            if (columnName.Any(c => "!@#$%^&*()+-={}[]|\\:;\"'<>?,./~`".Contains(c)) ||
                columnName.Contains(" "))
            {
                string escaped = columnName.Replace("[", "[[").Replace("]", "]]");
                return $"[{escaped}]";
            }
            return columnName;
        }

        /// <summary>
        /// 带列名处理的筛选方法
        /// </summary>
        public static DataRow[] SafeSelect(this DataTable table, string columnName, string operation, string value)
        {
            // An empty column or operation reaches the caller as the ArgumentException from
            // BuildExpression.
            string expression = BuildExpression(columnName, operation, value);
            return table.Select(expression);
        }
    }
}
