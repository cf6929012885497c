/*
 * Handles .mvd clips. A clip has a 16-byte header whose first two bytes hold the frame count, then
 * a table of 4-byte little-endian frame end offsets from byte 16, then the JPEG frames back to
 * back. Loadmvdfile reads a clip into d and ix, and GetJpgImg decodes one frame into img. cutvideo
 * crops every frame to the box x1,y1 to x2,y2 and rebuilds a clip of the same layout in data.
 * loadmjpegdir builds a clip from numbered JPEG files instead, and savefile writes data up to
 * addr.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;

namespace WindowsFormsApp1
{
    public class mjpegclass     //mjpeg 视频文件处理
    {
        public uint[] idx;	//存放各视频帧索引位置
        public byte[] d;	//存放载入的原视频文件	文件格式为：2字节页个数后跟 帧指针为每帧位置
        public UInt32[] ix;	//指针位置
        public int x1;
        public int y1;
        public int x2;
        public int y2;
        public string fdir = "";//视频截取帧目录
        public string fname = "";
        public ushort count = 0;	//总页面数
        public int maxpic = 3000;
        public byte[] data = new byte[0x400000];   //图片数据空间 4M
        public uint addr = 0;   //图片数据偏移
        public string errmsg = "";
        public System.Drawing.Image img = null;	//用于存放图像数据的区
        public mjpegclass()
        {
        }

        public void wb16(uint addr, ushort v)     //写入2字节数据
        {
            data[addr] = (byte)(v & 0xff);
            data[addr + 1] = (byte)(v >> 8);
        }
        public void wb32(uint addr, uint v)       //写入4字节数据
        {
            data[addr] = (byte)(v & 0xff);
            data[addr + 1] = (byte)(v >> 8 & 0xff);
            data[addr + 2] = (byte)(v >> 16 & 0xff);
            data[addr + 3] = (byte)(v >> 24 & 0xff);
        }
        /// <summary>
        /// Returns true on failure, with errmsg set, and false on success; the other bool methods
        /// use the same convention.
        /// </summary>
        public bool Loadmvdfile(string filename)//载入mvd原视频文件
        {
            string path = System.IO.Path.Combine(@"..", "work", "pic", filename);
            if (!File.Exists(path))
            {
                errmsg = path + " 文件不存在!"; return true;
            }
            d = File.ReadAllBytes(path);
            if (d.Length < 1000) { errmsg = path + " 文件长度不够!"; return true; }
            count = BitConverter.ToUInt16(d, 0);	//读取总帧数
            ix = new UInt32[count];
            idx = new UInt32[count];
            try
            {
                // An offset table that runs past the end of d makes BitConverter throw, which is
                // reported as a format error.
                for (int i = 0; i < count; i++)
                {
                    ix[i] = BitConverter.ToUInt32(d, 16 + i * 4);       //读取各帧位置
                }
            }
            catch (Exception)
            {
                errmsg = ".mvd 格式不对"; return true;
            }
            return false;
        }
        public bool GetJpgImg(int n)      //从mvd文件中截取jpg图片
        {
            if (n >= count) { errmsg = "超出视频帧数"; return true; }
            // Frame n runs from the previous frame's end offset, or from the end of the table for
            // frame 0, up to ix[n]. With count 2 and ix = {1024, 3000}, frame 0 is bytes 24 to
            // 1023.
            uint start = (uint)(16 + count * 4);
            if (n > 0) { start = ix[n - 1]; }
            uint end = ix[n];
            uint jpgsize = end - start;
            // An end offset before the start wraps the unsigned difference to a huge value, so
            // this check rejects that case too.
            if (jpgsize > 256000) { errmsg = "mvd文件格式错误"; return true; }
            byte[] jpgbuf = new byte[jpgsize];
            for (int i = 0; i < jpgsize; i++) jpgbuf[i] = d[start + i];       //取原视频中的jpg图片
            try
            {
                // The stream stays open for the image's lifetime, as Image.FromStream needs; the
                // image it replaces is released.
                Image old = img;
                img = Image.FromStream(new MemoryStream(jpgbuf));                 //图片转位图格式类
                old?.Dispose();
            }
            catch (Exception ex)
            {
                errmsg = "发生错误: " + ex.Message; return true;
            }
            return false;
        }

        public bool cutimg(int i)
        {
            if (GetJpgImg(i)) return true;// 获取视频帧图片
            int temp;
            // The corners are swapped into order and the far edges clamped to the image, and the
            // results are written back into the fields, so later frames use the same box. The
            // rectangle spans x2 - x1 pixels, so x1 = 5, x2 = 10 gives a width of 5.
            if (x2 < x1) { temp = x1; x1 = x2; x2 = temp; }
            if (y2 < y1) { temp = y1; y1 = y2; y2 = temp; }
            if (!(x2 < img.Width)) { x2 = img.Width - 1; }      //如果截取位超出图片边，则
            if (!(y2 < img.Height)) { y2 = img.Height - 1; }    //用图片的长和宽代替
            System.Drawing.Rectangle rect = new Rectangle(x1, y1, x2 - x1, y2 - y1);
            Bitmap TmpImg = new Bitmap(img);                //图片位图读入，供data截取
            System.Drawing.Bitmap dstImage = new System.Drawing.Bitmap(rect.Width, rect.Height);
            using (Graphics g = Graphics.FromImage(dstImage))
            {
                g.DrawImage(TmpImg, new Rectangle(0, 0, dstImage.Width, dstImage.Height), rect, GraphicsUnit.Pixel);
            }
            TmpImg.Dispose();
            img.Dispose();
            img = (Image)dstImage.Clone();  //把截取的图片覆盖到原视频帧图片上
            dstImage.Dispose();
            return false;
        }

        public bool cutvideo() //整体截取视频帧
        {
            if (count <= 0) { errmsg = "未加载mvd文件"; return true; }
            // Frames are appended after the offset table, and each idx entry is that frame's end
            // offset, matching the layout GetJpgImg reads.
            addr = (uint)(16 + count * 4);
            for (int i = 0; i < count; i++)
            {
                if (cutimg(i)) return true;
                using (MemoryStream stream = new MemoryStream())
                {
                    img.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg); //将图片保存在内存流中
                    byte[] bytes = stream.ToArray();  //转成bytes数组
                    for (int j = 0; j < bytes.Count(); j++)
                    {
                        data[addr++] = bytes[j];        //写入内部存储区  图片数据
                    }
                    idx[i] = addr;
                }
            }
            // The header is written last, once all end offsets are known; bytes 2 to 15 are not
            // touched.
            wb16(0, count);
            for (ushort i = 0; i < count; i++)
            {
                wb32((uint)(16 + i * 4), idx[i]);  //写入文件指针
            }
            return false;
        }

        public void loadmjpegdir(string mjpegdir)//读取视频截取帧目录
        {
            fdir = mjpegdir;
            fname = fdir + @"\" + "Image1.jpg";
            string s;
            // Counts consecutive files Image1.jpg, Image2.jpg and so on, stopping at the first
            // gap: with Image1 to Image3 present and Image4 absent, count is 3.
            for (ushort i = 1; i < maxpic; i++)
            {
                s = fdir + @"\" + "Image" + i.ToString() + ".jpg";
                if (!File.Exists(s)) { count = (ushort)(i - 1); break; }
            }
            idx = new uint[count];
            addr = (uint)(16 + count * 4);
            int j;
            byte[] w;
            for (ushort i = 0; i < count; i++)
            {
                j = i + 1;
                s = fdir + @"\" + "Image" + j.ToString() + ".jpg";
                if (File.Exists(s))
                {
                    w = File.ReadAllBytes(s);
                    // Frame files are copied unchanged, without re-encoding.
                    for (int ij = 0; ij < w.Count(); ij++)
                    {
                        data[addr++] = w[ij];           //把视频帧图片压入dat
                    }
                    idx[i] = addr;
                }
            }
            wb16(0, count);
            for (ushort i = 0; i < count; i++)
            {
                wb32((uint)(16 + i * 4), idx[i]);
            }
        }
        public void savefile(string filename)
        {
            // Only the first addr bytes of data, the built clip, are written.
            byte[] dd = new byte[addr];
            for (int i = 0; i < addr; i++)
            {
                dd[i] = data[i];
            }
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            File.WriteAllBytes(filename, dd);
        }
    }
}
