/*
 * Packs the pictures listed in the shared "pic" table into one 16 MB buffer, which is saved as
 * pic.bin. LoadPic runs once per key and reads that entry's settings into fields. WorkPic then
 * appends the converted data at addr and fills pidx slot js. Data starts at 0x1000 because MakeIdx
 * writes the index into the first 4 KB, so the order is LoadPic for each key, then MakeIdx, then
 * Savebin.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Drawing;

namespace WindowsFormsApp1 //产品编辑工具  makepic
{
    class makepic  //制作图片类
    {
        public const int MAXBUFSIZE = 1024 * 1024 * 16;
        public string filename;
        private int w, h;
        public ushort tc;
        public byte t;
        const string PicDir = "../work/pic/";
        const string OutDir = "../out/";
        public picidx[] pidx = new picidx[512];
        public byte[] buf = new byte[MAXBUFSIZE];
        public uint addr = 0x1000;
        /// <summary>
        /// Count of filled pidx slots, which is also the number of the next picture and of its
        /// output files.
        /// </summary>
        public ushort js = 0;
        public int isk = 0;
        public makepic()
        {
            // Bytes that are never written, such as alignment gaps, stay 0xFF in the saved file.
            for (uint i = 0; i < MAXBUFSIZE; i++) { buf[i] = 255; }
            addr = 0x1000;
            js = 0;
        }

        public void LoadPic(string key)
        {
            JObject ajson = (JObject)DS.getds.ds["pic"][key];
            if (ajson == null) return;
            filename = Convert.ToString(ajson["filename"]);
            tc = Convert.ToUInt16(ajson["tc"]);
            // t stays 0 when the key is absent or holds an empty string.
            t = 0;
            if (ajson["t"] != null)
            {
                if (Convert.ToString(ajson["t"]) != "")
                {
                    t = Convert.ToByte(ajson["t"]);
                }
            }
            isk = 0;
            if (ajson["isk"] != null)
            {
                if (Convert.ToInt16(ajson["isk"]) == 1) isk = 1;
            }
            // A picture that makes no entry keeps its slot as a blank one, so the pictures after
            // it keep their numbers, and what it wrote is dropped.
            ushort n = js; uint a = addr;
            WorkPic();
            if (js == n) { addr = a; LoadNullPic(); }
        }
        public void LoadNullPic()//建一个空图片
        {
            pidx[js].h = 0;
            pidx[js].w = 0;
            pidx[js].hash1 = 0;
            pidx[js].t = 0; pidx[js].addr = addr;
            js++;
        }
        /// <summary>
        /// Writes a 16-byte header with width and height as little-endian 16-bit values at bytes 0
        /// and 2. Every pixel follows row by row as two bytes, low byte first, packed as in WorkPic
        /// but without its 0xFFFF substitution.
        /// </summary>
        public void savedot2file(Bitmap bp, string filename)//生成2个字节一个像素的原始图片，用于jpeg视频
        {
            int ww = bp.Width; int hh = bp.Height;
            if (ww > 5000 | hh > 1500) return;
            int dotss = ww * hh * 2 + 16;
            byte[] tempbuf = new byte[dotss];
            tempbuf[0] = (byte)(ww & 255); tempbuf[1] = (byte)(ww >> 8);
            tempbuf[2] = (byte)(hh & 255); tempbuf[3] = (byte)(hh >> 8);
            int k = 16;
            for (int i = 0; i < hh; i++)
            {
                for (int j = 0; j < ww; j++)
                {
                    Color dot = bp.GetPixel(j, i);
                    byte dotr = (byte)((dot.R & 248) + (dot.G >> 5));
                    byte dotb = (byte)((dot.G << 3 & 224) + (dot.B >> 3));
                    tempbuf[k++] = dotb; tempbuf[k++] = dotr;
                }
            }
            File.WriteAllBytes(filename, tempbuf);
        }
        /// <summary>
        /// The low two bits of t choose the path: 2 copies the file bytes, 3 copies a .mvd file of
        /// the same name, and anything else converts the pixels to 16-bit colour. js advances only
        /// at the end, so a missing file, an oversized image or an exception leaves the slot for
        /// LoadPic to fill.
        /// </summary>
        public void WorkPic()//处理图片文件转换数据
        {
            string lj = System.IO.Path.Combine(PicDir, filename);
            if (String.IsNullOrEmpty(filename) || !System.IO.File.Exists(lj)) return;
            System.Drawing.Image p = null;
            Bitmap bitmap = null;
            try
            {
                p = Image.FromFile(lj);
                bitmap = new Bitmap(p);//灰度图片转成彩色图片，才能getpixel做转换。
                w = p.Width; h = p.Height;
                if (w > 5000 | h > 1500) return;

                pidx[js].h = (ushort)h; pidx[js].w = (ushort)w;
                pidx[js].hash1 = DS.getds.Hash_string(filename);
                pidx[js].t = t; pidx[js].isk = isk;
                if (isk == 1)
                {
                    // isk pictures start on a 4096-byte boundary: addr 0x1234 gives sk2 = 1, which
                    // falls short of addr, so sk2 becomes 2 and addr becomes 0x2000.
                    uint sk2 = addr / 4096;
                    if (sk2 * 4096 != addr) sk2++;
                    addr = sk2 * 4096;
                }
                pidx[js].addr = addr;
                if ((t & 3) == 2)//jpeg压缩文件格式处理
                {
                    byte[] jpgbuf = File.ReadAllBytes(lj);
                    uint jpgsize = (uint)jpgbuf.Length;
                    // For copied JPEG data, w and h hold the file size instead of the dimensions:
                    // a 70000-byte file (0x11170) stores w = 0x1170 and h = 1.
                    pidx[js].w = (ushort)(jpgsize & 0xffff);
                    pidx[js].h = (ushort)(jpgsize >> 16);
                    for (int i = 0; i < jpgbuf.Length; i++)
                    {
                        if (addr < MAXBUFSIZE) buf[addr++] = jpgbuf[i];
                    }
                    savedot2file(bitmap, OutDir + "jpg" + js.ToString() + ".bin");
                }
                else if ((t & 3) == 3)//mjpeg压缩文件
                {
                    string path = Path.GetDirectoryName(lj);
                    string sourceFileName = Path.GetFileNameWithoutExtension(lj);
                    string newFileName = Path.Combine(path, sourceFileName + ".mvd");
                    if (File.Exists(newFileName))
                    {
                        byte[] mvd = File.ReadAllBytes(newFileName);
                        for (int i = 0; i < mvd.Length; i++)
                        {
                            if (addr < MAXBUFSIZE) buf[addr++] = mvd[i];
                        }
                    }
                }
                else //原始16位彩色格式
                {
                    for (int j = 0; j < h; j++)
                    {
                        for (int i = 0; i < w; i++)
                        {
                            Color dot = bitmap.GetPixel(i, j);
                            // Packs to RGB565. For R=200, G=100, B=50 the high byte is (200&248) +
                            // (100>>5) = 203 and the low byte is (800&224) + (50>>3) = 32 + 6 =
                            // 38, giving 0xCB26.
                            byte dotr = (byte)((dot.R & 248) + (dot.G >> 5));
                            byte dotb = (byte)((dot.G << 3 & 224) + (dot.B >> 3));
                            ushort dots = (ushort)(dotr * 256 + dotb);
                            // When t is 0, pure white (0xFFFF) is stored as 0xF7DE. With bit 128
                            // of t set, pixels equal to tc become 0xFFFF and other 0xFFFF pixels
                            // become 0xF7DE unless tc is itself 0xFFFF, so in that mode 0xFFFF
                            // marks only tc-coloured pixels.
                            if (dots == 0xffff & t == 0) { dotr = 0xf7; dotb = 0xde; }
                            if ((t & 128) > 0)
                            {
                                if (tc != 0xffff & dots == 0xffff) { dotr = 0xf7; dotb = 0xde; }
                                if (dots == tc) { dotr = 0xff; dotb = 0xff; }
                            }
                            // Each pixel takes two bytes, so the check leaves room for both.
                            if (addr < MAXBUFSIZE - 1)
                            {
                                buf[addr++] = dotb; buf[addr++] = dotr;
                            }
                        }
                    }
                }
                // isk pictures are also saved alone as pic<js>.bin, holding just the bytes written
                // for this slot.
                if (isk == 1)
                {
                    string pname = Path.Combine(OutDir, "pic" + js.ToString() + ".bin");
                    using (FileStream fileStream = new FileStream(pname, FileMode.Create))
                    {
                        fileStream.Write(buf, (int)pidx[js].addr, (int)(addr - pidx[js].addr));
                    }
                }

                js++;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("图片 " + filename + " 处理失败：" + ex.Message);
            }
            finally
            {
                if (p != null) p.Dispose();
                if (bitmap != null) bitmap.Dispose();
            }
        }
        public void WriteU32(int ad, uint d)
        {
            buf[ad++] = (byte)(d & 0xff); buf[ad++] = (byte)(d >> 8 & 0xff);
            buf[ad++] = (byte)(d >> 16 & 0xff); buf[ad++] = (byte)(d >> 24);
        }
        public void WriteU16(int ad, ushort d)
        {
            buf[ad++] = (byte)(d & 0xff); buf[ad++] = (byte)(d >> 8 & 0xff);
        }
        public void MakeIdx()//图片索引
        {
            int i;
            byte zbit = buf[0x1000];
            for (i = 0; i < js; i++)
            {
                WriteU32(i * 4, pidx[i].hash1);// "pichash1"
                WriteU32(1024 + i * 4, pidx[i].hash2);//"pichash2"
                WriteU16(0x800 + i * 8, pidx[i].w);//"picwidth"
                WriteU16(0x800 + i * 8 + 2, pidx[i].h);//"picheight"
                // The 4-byte address covers offsets +5 to +8, so its top byte lands on the next
                // record's first width byte. Records are written in ascending order, so the next
                // record's width write replaces that byte. For slot 255 the spill falls on 0x1000,
                // the first data byte, which is why that byte is saved beforehand and restored
                // afterwards.
                WriteU32(0x800 + i * 8 + 5, pidx[i].addr);//其中5为偏移，采用非对齐方式
                buf[0x800 + i * 8 + 4] = pidx[i].t;
            }
            buf[0x1000] = zbit;
        }
        public void Savebin()
        {
            if (!System.IO.Directory.Exists("..\\out"))
            {
                System.IO.Directory.CreateDirectory("..\\out");
            }
            FileStream fileStream = new FileStream("../out/pic.bin", FileMode.Create);
            fileStream.Write(buf, 0, (int)addr);
            fileStream.Close();
        }
    }
}
