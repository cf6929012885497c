/*
 * Holds an LCD-sized drawing surface and, for each page, the image of each control cut from a
 * rendered frame; Pcomclass.Drawcom draws controls from these page caches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    public class screen
    {
        public int LCDW, LCDH;
        public Bitmap bp;
        public Graphics g;
        public Dictionary<string, Image> pgcom;
        public Dictionary<string, Dictionary<string, Image>> pg;

        //负责创建一个新的截屏存放
        public screen(UInt16 w, UInt16 h)
        {
            LCDW = w;
            LCDH = h;
            bp = new Bitmap(w, h);
            g = Graphics.FromImage(bp);
            pgcom = new Dictionary<string, Image>();
            pg = new Dictionary<string, Dictionary<string, Image>>();
        }
        //负责将一个图形格式粘贴到当前对象内
        public screen(Image img)
        {
            // Wraps the given image rather than copying it, so drawing through g changes that
            // image; it must be a Bitmap for the cast to succeed.
            LCDW = img.Width;
            LCDH = img.Height;
            g = Graphics.FromImage(img);
            bp = (Bitmap)img;
            pgcom = new Dictionary<string, Image>();
            pg = new Dictionary<string, Dictionary<string, Image>>();
        }
        public void re_screen(Image img)
        {
            LCDW = img.Width;
            LCDH = img.Height;
            // The old Graphics is disposed before the new image is wrapped; the old bitmap is not.
            g.Dispose();
            g = Graphics.FromImage(img);
            bp = (Bitmap)img;
        }
        public void cls()
        {
            g.FillRectangle(Brushes.Black, 0, 0, LCDW, LCDH);
        }
        public void initpageimage(string pagenn)
        {
            // Must be called for a page before addimg, which indexes pg[pagenn] directly and would
            // otherwise throw KeyNotFoundException.
            pg[pagenn] = new Dictionary<string, Image>();
        }
        public void addimg(Image img, string pagenn, string comname, JToken r)
        {
            int x1 = Convert.ToInt16(r["x1"]); int y1 = Convert.ToInt16(r["y1"]);
            int x2 = Convert.ToInt16(r["x2"]); int y2 = Convert.ToInt16(r["y2"]);
            // Empty or inverted rectangles are skipped; otherwise the region of x2-x1 by y2-y1
            // pixels is copied into a new bitmap and the temporary one is disposed.
            if (x2 <= x1 || y2 <= y1) return;
            Bitmap p1 = new Bitmap(x2 - x1, y2 - y1);
            Graphics g2 = Graphics.FromImage(p1);
            g2.DrawImage(img, 0, 0, new Rectangle(x1, y1, x2 - x1, y2 - y1), GraphicsUnit.Pixel);
            Image p2 = new Bitmap(p1);
            pg[pagenn][comname] = p2;
            g2.Dispose();
            p1.Dispose();
        }
    }
}
