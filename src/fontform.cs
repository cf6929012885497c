using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The 字库 tab: the project's fonts (ds["font"]), 生成全部字库, and the custom glyphs of one
    /// font (customerfont.json) drawn by hzlist_class and edited dot by dot with fontdotedit.
    /// </summary>
    public partial class fontform : Form
    {
        internal hzlist_class hzl;
        internal fontdotedit de;
        private Bitmap listbmp, editbmp;
        private Graphics listg;
        private bool loading = false;
        private List<string> fontkeys = new List<string>();

        public fontform()
        {
            InitializeComponent();
            listbmp = new Bitmap(hzlistbox.Width, hzlistbox.Height);
            editbmp = new Bitmap(editbox.Width, editbox.Height);
            hzlistbox.Image = listbmp;
            editbox.Image = editbmp;
            listg = Graphics.FromImage(listbmp);
            de = new fontdotedit(Graphics.FromImage(editbmp), editbox.Width);
            LoadFonts();
        }

        /// <summary>
        /// Fills the grid and the font choice from ds["font"] and clears the glyph area.
        /// </summary>
        public void LoadFonts()
        {
            loading = true;
            fontgrid.Rows.Clear();
            fontsel.Items.Clear();
            fontkeys.Clear();
            foreach (JProperty p in ((JObject)DS.getds.ds["font"]).Properties())
            {
                JToken f = p.Value;
                fontgrid.Rows.Add(p.Name, Convert.ToString(f["name"]), Convert.ToString(f["t"]), Convert.ToString(f["dotm"]),
                    Convert.ToString(f["fname"]), Convert.ToString(f["strings"]));
                fontkeys.Add(p.Name);
                fontsel.Items.Add(p.Name + ":" + Convert.ToString(f["name"]));
            }
            loading = false;
            hzl = null;
            listg.Clear(Color.Black);
            de.clear();
            hzlistbox.Invalidate();
            editbox.Invalidate();
        }

        /// <summary>
        /// Writes an edited cell back to the font; t is a number, the others are strings.
        /// </summary>
        private void fontgrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (loading || e.RowIndex < 0) return;
            string key = fontkeys[e.RowIndex];
            string col = fontgrid.Columns[e.ColumnIndex].Name;
            DataGridViewCell cell = fontgrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            string v = Convert.ToString(cell.Value);
            JToken f = DS.getds.ds["font"][key];
            if (col == "t")
            {
                if (int.TryParse(v, out int t)) f["t"] = t;
                else
                {
                    loading = true;
                    cell.Value = Convert.ToString(f["t"]);
                    loading = false;
                    return;
                }
            }
            else f[col] = v;
            DS.getds.Saveini();
            if (col == "name") fontsel.Items[e.RowIndex] = key + ":" + v;
            // The glyphs of the chosen font are shown again at its new size.
            if (col == "dotm" && fontsel.SelectedIndex == e.RowIndex) ShowFont();
        }

        private void makeall_Click(object sender, EventArgs e)
        {
            makefont.MakeAll();
            MessageBox.Show("字库生成完成。");
        }

        private void fontsel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (fontsel.SelectedIndex >= 0) ShowFont();
        }

        /// <summary>
        /// Reads the custom glyphs of the chosen font from customerfont.json and draws them.
        /// </summary>
        private void ShowFont()
        {
            string key = fontkeys[fontsel.SelectedIndex];
            string dm = Convert.ToString(DS.getds.ds["font"][key]["dotm"]);
            int dotm = dm == "" ? 16 : Convert.ToInt32(dm);
            hzl = new hzlist_class(listg, listbmp.Width, listbmp.Height);
            hzl.hzlist_init(dotm);
            hzl.hzlist_clear(key);
            hzl.ReDraw();
            hzl.ReDrewBox();
            // Dots up to 12 pixels, smaller where the glyph would not fit the edit box.
            de.size = Math.Min(12, (editbmp.Width - 4) / dotm - 1);
            de.clear();
            hzlistbox.Invalidate();
            editbox.Invalidate();
        }

        private void ShowEdit()
        {
            de.SelectHZ(hzl.selhz);
            de.ReDrawHzEditDot();
            hzl.ReDraw();
            hzl.ReDrewBox();
            hzlistbox.Invalidate();
            editbox.Invalidate();
        }

        private void hzlistbox_MouseDown(object sender, MouseEventArgs e)
        {
            if (hzl != null && hzl.SelectByXY(e.X, e.Y)) ShowEdit();
        }

        /// <summary>
        /// The left button sets a dot, the other buttons clear it.
        /// </summary>
        private void editbox_MouseDown(object sender, MouseEventArgs e)
        {
            if (de.hz == null) return;
            de.SetDotByPixel(e.X, e.Y, e.Button == MouseButtons.Left ? 1 : 0);
            hzl.ReDraw();
            hzl.ReDrewBox();
            hzlistbox.Invalidate();
            editbox.Invalidate();
        }

        /// <summary>
        /// Adds the typed character by its GB2312 code as four hex digits ("D6D0" for 中, "0041"
        /// for A).
        /// </summary>
        private void addhz_Click(object sender, EventArgs e)
        {
            if (hzl == null || hzbox.Text == "") return;
            string c = hzbox.Text.Substring(0, 1);
            Encoding gb = Encoding.GetEncoding("GB2312");
            byte[] b = gb.GetBytes(c);
            if (gb.GetString(b) != c)
            {
                MessageBox.Show("该字符不在GB2312字符集中。");
                return;
            }
            string hznm = b.Length == 2 ? b[0].ToString("X2") + b[1].ToString("X2") : "00" + b[0].ToString("X2");
            hzl.AppendHZ(hznm);
            ShowEdit();
        }

        private void delhz_Click(object sender, EventArgs e)
        {
            if (de.hz == null) return;
            hzl.DeleteHZ(de.hz.hznm);
            de.clear();
            hzlistbox.Invalidate();
            editbox.Invalidate();
        }

        private void savehz_Click(object sender, EventArgs e)
        {
            if (de.hz == null) return;
            hzl.SaveFont();
        }
    }
}
