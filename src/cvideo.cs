using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    // The video cut window, opened by the picture library's 视频裁剪: shows the frames of an .mvd
    // video, lets the user drag the crop rectangle, and on 剪辑 crops every frame to it and writes
    // the .mvd back.
    public partial class cvideo : Form
    {
        private const string PicDir = "../work/pic/";
        private string picid;
        private string filename;
        private string mvdfile;
        private pic owner;
        private mjpegclass mj = new mjpegclass();
        // True while the left button is held down on the frame.
        private bool drag = false;

        /// <summary>
        /// picid is the key of the video in ds["pic"], filename its first-frame .jpg and mvdfile its
        /// .mvd, both in ../work/pic; owner is refreshed after a cut.
        /// </summary>
        public cvideo(string picid, string filename, string mvdfile, pic owner)
        {
            InitializeComponent();
            this.picid = picid;
            this.filename = filename;
            this.mvdfile = mvdfile;
            this.owner = owner;
            if (mj.Loadmvdfile(mvdfile))
            {
                MessageBox.Show(mj.errmsg);
                return;
            }
            trackBar1.Maximum = mj.count - 1;
            showframe(0);
            if (mj.img == null)
                return;
            // The crop rectangle starts as the whole frame. mjpegclass.cutimg clamps x2 and y2
            // to the last column and row, so the drag is held to the same range.
            mj.x1 = 0;
            mj.y1 = 0;
            mj.x2 = mj.img.Width - 1;
            mj.y2 = mj.img.Height - 1;
            showinfo();
        }

        // Shows frame n.
        private void showframe(int n)
        {
            if (mj.GetJpgImg(n))
            {
                MessageBox.Show(mj.errmsg);
                return;
            }
            // A copy: Mono's PictureBox leaves a decoded JPEG image undrawn, but draws a Bitmap.
            pictureBox1.Image = new Bitmap(mj.img);
            showinfo();
        }

        // Shows the frame number and the crop rectangle.
        private void showinfo()
        {
            label1.Text = string.Format("第 {0}/{1} 帧   剪辑区域 ({2},{3})-({4},{5})   大小 {6}x{7}",
                trackBar1.Value + 1, mj.count, mj.x1, mj.y1, mj.x2, mj.y2,
                Math.Abs(mj.x2 - mj.x1), Math.Abs(mj.y2 - mj.y1));
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            showframe(trackBar1.Value);
        }

        // Mouse positions are frame pixels, since the frame is shown at its own size.
        private int limit(int v, int max)
        {
            return Math.Max(0, Math.Min(v, max - 1));
        }

        // Starts dragging the crop rectangle.
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || mj.img == null)
                return;
            drag = true;
            mj.x1 = mj.x2 = limit(e.X, mj.img.Width);
            mj.y1 = mj.y2 = limit(e.Y, mj.img.Height);
            pictureBox1.Invalidate();
            showinfo();
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (!drag)
                return;
            mj.x2 = limit(e.X, mj.img.Width);
            mj.y2 = limit(e.Y, mj.img.Height);
            pictureBox1.Invalidate();
            showinfo();
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (!drag)
                return;
            pictureBox1_MouseMove(sender, e);
            drag = false;
        }

        // Draws the crop rectangle over the frame.
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            if (mj.img == null)
                return;
            Rectangle r = Rectangle.FromLTRB(Math.Min(mj.x1, mj.x2), Math.Min(mj.y1, mj.y2),
                Math.Max(mj.x1, mj.x2), Math.Max(mj.y1, mj.y2));
            using (Pen pen = new Pen(Color.Red) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                e.Graphics.DrawRectangle(pen, r);
            }
        }

        // 剪辑: crops every frame, writes the .mvd back and the first cut frame over the picture.
        private void skinButton1_Click(object sender, EventArgs e)
        {
            // An empty rectangle would make a frame of no pixels.
            if (mj.x1 == mj.x2 || mj.y1 == mj.y2)
            {
                MessageBox.Show("请先用鼠标在画面上拖出剪辑区域。");
                return;
            }
            if (mj.cutvideo())
            {
                MessageBox.Show(mj.errmsg);
                return;
            }
            mj.savefile(PicDir + mvdfile);
            // The first frame cut again, as cutvideo put it first in the video.
            if (mj.cutimg(0))
            {
                MessageBox.Show(mj.errmsg);
                return;
            }
            JObject pdir = (JObject)DS.getds.ds["pic"][picid];
            pdir["w"] = mj.img.Width;
            pdir["h"] = mj.img.Height;
            mj.img.Save(PicDir + filename, ImageFormat.Jpeg);
            owner.runworkok();
            Close();
        }

        // 关闭
        private void skinButton2_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
