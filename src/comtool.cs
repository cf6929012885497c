/*
 * Lists the widgets known locally and those in the unpacked server package in one grid, and lets
 * the user download a newer package and copy its widget files into the work folder. On load the
 * form compares the server package name with the one recorded in the ini data, reads the unpacked
 * server widgets into scom, then fills the grid with ReflushData. Downloading and upgrading both
 * end by reloading from disk and refilling. isdialog decides whether rows get edit and compile
 * buttons, and whether upgrading ends by setting DialogResult or by refreshing the main form.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
 
 
namespace WindowsFormsApp1
{
    public partial class comtool : Form
    {
        /// <summary>
        /// Holds one property per widget found in the unpacked server package; Load and a finished
        /// download replace it with ReLoadSerCOMsFromDisk.
        /// </summary>
        public JObject scom = new JObject();//临时
        public bool isdialog = false;
        public comtool()
        {
            scom = new JObject();
            InitializeComponent();
        }
        /// <summary>
        /// With isdialog true, Load adds no edit or compile button columns, and button4 ends by
        /// setting DialogResult instead of refreshing the main form.
        /// </summary>
        public comtool(bool isdialog)
        {
            scom = new JObject();
            this.isdialog = isdialog;
            InitializeComponent();
        }
 
        public void ReflushData()
        {
            // Records every name already shown, so the second loop adds only server widgets that
            // have no local entry.
            JObject temp = new JObject();
 
            while (dg1.Rows.Count != 0)
            {
                dg1.Rows.RemoveAt(0);
            }
            // One array is reused for every row; each pass sets all four fields before Rows.Add,
            // so no value carries over from the previous row.
            string[] sdata = { "boxstring", "V001", "---","true"};
            foreach (JToken subitem in DS.getds.ds["app"]["comlist"])
            {
                JProperty pj = (JProperty)subitem;
                JObject temp1 = (JObject)DS.getds.ds["app"]["comlist"][pj.Name];
                sdata[0] = pj.Name;
                int autoupdate = 0;
                if (temp1["mode"] != null)
                {
                    // A missing autoupdate converts to 0, so only an explicit 1 marks a widget as
                    // remote-first.
                    if (Convert.ToInt16(temp1["mode"]["autoupdate"]) == 1) autoupdate = 1;
                }
                sdata[1] = "本地代码优先";
                if (autoupdate == 1) sdata[1] = "远端代码优先";
                sdata[2] = "---";
                if (scom[pj.Name] != null)
                {
                    // Every row that exists on the server shows the same six characters, starting
                    // at index 6 of the server package name.
                    sdata[2] = Convert.ToString(DS.getds.ser["sercom"]).Substring(6, 6);
                }
                sdata[3] = "---";
                if (File.Exists(@"..\work\com\" + pj.Name  + ".cc"))
                {
                    sdata[3] = "true";
                }
                temp[pj.Name] = 1;
                dg1.Rows.Add(sdata);
            }
            //增加服务端但本地没有的控件
 
            foreach (JToken subitem in scom.Properties())
            {
                JProperty pj = (JProperty)subitem;
                if (temp[pj.Name] != null)
                {
                    continue;
                }
                sdata[0] = pj.Name;
                sdata[1] = "远端代码优先";
                sdata[2] = Convert.ToString(DS.getds.ser["sercom"]).Substring(6, 6);
                sdata[3] = "---";
                // Server-only rows look for source in the unpacked package folder, not in the work
                // folder.
                if (File.Exists(@"..\sercom\" + pj.Name + ".cc"))
                {
                    sdata[3] = "true";
                }
                temp[pj.Name] = 1;
                dg1.Rows.Add(sdata);
            }
        }
 
 
        private void comtool_Load(object sender, EventArgs e)
        {            
            JObject item = DS.getds.ser;
            // When the server package name matches the one saved after the last download, there is
            // nothing new and the download button stays disabled.
            if (Convert.ToString(item["sercom"]) == Convert.ToString(DS.getds.ds["ini"]["sercom"]))
            {
                button3.Enabled = false;
                label3.Text = "提示：服务器端没有新的控件版本，无需升级！";
            }
            else
            {
                button3.Enabled = true;
                label3.Text = "提示：服务器端有新的控件版本:" + item["sercom"]?.ToString();
            }
 
 
            if (!isdialog)
            {
                // These columns are appended after the four designer columns, so the widget name
                // stays in cell 0.
                DataGridViewButtonColumn c1 = new DataGridViewButtonColumn();
                c1.Name = "editsource";
                c1.HeaderText = "编辑源码";
                c1.Width = 80;
                c1.DefaultCellStyle.NullValue = "编辑源码";
                dg1.Columns.Add(c1);
                c1 = new DataGridViewButtonColumn();
                c1.Name = "compilecom";
                c1.Width = 60;
                c1.HeaderText = "编译";
                c1.DefaultCellStyle.NullValue = "编译";
                dg1.Columns.Add(c1);
            }
            scom = DS.getds.ReLoadSerCOMsFromDisk();
            this.ReflushData();
        }
 
        private void dg1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on a column header comes with row -1 and names no widget.
            if (e.RowIndex < 0) return;
            // Columns are matched by name because the button columns exist only outside dialog
            // mode.
            if (dg1.Columns[e.ColumnIndex].Name == "editsource")
            {
                string name = Convert.ToString(dg1.Rows[e.RowIndex].Cells[0].Value);
                DS.getds.mainform.LoadComSource(name);
                this.Close();
            }
            else if (dg1.Columns[e.ColumnIndex].Name == "compilecom")
            {
                //隐式保存后编译
                DS.getds.comcodeform.SaveCom();
                // The editor is saved first, so the compile works from the saved source.
                string rst = DS.getds.CompileRunCmd(@"/c " + dg1.Rows[e.RowIndex].Cells[0].Value?.ToString());
                DS.getds.mainform.setlogtext(rst);
            }
        }
        //升级控件包
        private void button3_Click(object sender, EventArgs e)
        {
            // A true result from ChkNet ends the click before anything is changed.
            if (DS.getds.ChkNet()) return;
            HttpDldFile hdf = new HttpDldFile();
            string url = DS.getds.hostname;
            this.button3.Enabled = false;
            this.label3.Text = "开始下载.....";
            // DoEvents repaints the label before the blocking download starts.
            Application.DoEvents();
            string file = Convert.ToString(DS.getds.ser["sercom"]);
            string dstfilename = "sercom.zip";
            // Deleting an old zip first means the later existence check only passes for a file
            // this download wrote.
            if (File.Exists(dstfilename))
            {
                File.Delete(dstfilename);
            }
            hdf.nDownload(url + file, dstfilename);
            label3.Text = "下载完成，开始解压....";
            Application.DoEvents();
            if (File.Exists(dstfilename))
            {
                // The package folder is wiped before unzipping, so widgets dropped from the new
                // package do not linger.
                if (Directory.Exists(@"..\sercom\"))
                {
                    Directory.Delete(@"..\sercom\", true);
                }
                Directory.CreateDirectory(@"..\sercom\");
                ZipHelper.UnZip(dstfilename, @"..\sercom\");
                //更新本地版本
                DS.getds.ds["ini"]["sercom"] = file;
                DS.getds.Saveini();
 
                scom = DS.getds.ReLoadSerCOMsFromDisk();
                this.ReflushData();
            }
            this.label3.Text = "";
            this.button3.Enabled = true;
        }
 
        private void button4_Click(object sender, EventArgs e)
        {
            this.button4.Enabled = false;
            JObject cl = (JObject)DS.getds.ds["app"]["comlist"];
            foreach (JToken subitem in scom.Properties())
            {
                JProperty pj = (JProperty)subitem;
                // A server widget with no local entry counts as remote-first; one with an entry
                // needs mode.autoupdate equal to 1, so a missing mode keeps it local-first.
                int autoupdate = 1;
                if (cl[pj.Name] != null)
                {
                    if (cl[pj.Name]["mode"] == null)
                    {
                        autoupdate = 0;
                    }
                    else 
                    {
                        if (Convert.ToInt16(cl[pj.Name]["mode"]["autoupdate"]) != 1)
                        {
                            autoupdate = 0;
                        }
                    }
                }
                if (autoupdate == 1)
                {
                    string from = @"..\sercom\" + pj.Name;
                    string to = @"..\work\com\" + pj.Name;
 
                    // The .cc file gates the copy; the .png is the only file that may be absent.
                    if (File.Exists(from + ".cc"))
                    {
                        File.Copy(from + ".cc", to + ".cc", true);
                        File.Copy(from + ".bin", to + ".bin", true);
                        File.Copy(from + ".cfg", to + ".cfg", true);
                        File.Copy(from + ".ini", to + ".ini", true);
                        if (File.Exists(from + ".png"))
                        {
                            File.Copy(from + ".png", to + ".png", true);
                        }
                        // Writing the mode back marks a newly copied widget remote-first, so later
                        // upgrades keep replacing it.
                        if (cl[pj.Name] == null) cl[pj.Name] = new JObject();
                        if (cl[pj.Name]["mode"] == null) cl[pj.Name]["mode"] = new JObject();
                        cl[pj.Name]["mode"]["autoupdate"] = 1;
                    }
                }
            }
            //如果有列表文件，则拷贝列表文件
            if (File.Exists(@"..\sercom\comlist.lst"))
            {
                File.Copy(@"..\sercom\comlist.lst", @"..\work\com\comlist.lst", true);
            }
            //重新从磁盘加载，刷新数据
            DS.getds.ReLoadCOMsFromDisk();
            if (isdialog)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                DS.getds.mainform.ReflushData();
            }            
            this.button4.Enabled = true;
            MessageBox.Show("控件升级完成。");
            this.Close();
        }
    }
}
