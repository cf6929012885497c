/*
 * Hosts the designer's main window and routes menu commands to the shared DS.getds data and the
 * embedded design, code, widget code, picture and font forms. The constructor takes the lock,
 * reads the server settings, loads or creates the project, then docks each child form in its tab
 * and shows the first page. Page switches go through PageSelect, which saves the open script when
 * the project is marked edited, so the edited flag decides whether a switch writes the script
 * back. Commands that change the page data end with Setedit(true) and ReflushData, which rebuilds
 * the page list and redraws the design view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The main window: page list, widget toolbox and property panel on the left, the design, code,
    /// widget code, picture and font tabs on the right, the log below them.
    /// </summary>
    public partial class Form1 : Form
    {
        public design designform;
        public code codeform;
        public comcode comcodeform;
        public pic picform;
        public fontform fontform;
        /// <summary>
        /// Page history behind the back menu item; it is replaced with a fresh one whenever a
        /// project is created or opened, or a page is deleted.
        /// </summary>
        public pageids pageids = new pageids(32);
        /// <summary>
        /// True while there are unsaved changes; shown as " *" in the title, and it makes
        /// PageSelect and closing save the open script.
        /// </summary>
        private bool edited = false;
        /// <summary>
        /// Set when another instance holds the lock file; the constructor stops early, Load closes
        /// the form, and FormClosing then skips saving and releasing the lock.
        /// </summary>
        private bool locked = false;
        /// <summary>
        /// Raised while ReflushData rebuilds the page list so the list's SelectedIndexChanged does
        /// not trigger a PageSelect.
        /// </summary>
        private bool reflushing = false;
        /// <summary>
        /// Page keys in the same order as pagelist items, so a list index maps back to the key in
        /// ds["app"]["page"].
        /// </summary>
        private List<string> pagekeys = new List<string>();

        public Form1()
        {
            InitializeComponent();
            DS.getds.mainform = this;
            // When the lock is taken the constructor returns before any child form exists, so
            // nothing after this point may be relied on in that case.
            if (DS.getds.openlockfile())
            {
                MessageBox.Show("程序已经在运行，不能同时运行两个。");
                locked = true;
                return;
            }
            // The server settings; without them the program works offline.
            DS.getds.online = 1;
            DS.getds.ser = tool.WgetJson("/ser.json");
            if (DS.getds.ser == null) DS.getds.online = 0;
            // The design and code forms get this window as fatherForm and exist before
            // LoadProject; picture and font forms are made after it.
            designform = new design { fatherForm = this };
            codeform = new code { fatherForm = this };
            comcodeform = new comcode();
            LoadProject();
            picform = new pic();
            fontform = new fontform();
            Host(designform, tabDesign);
            Host(codeform, tabCode);
            Host(comcodeform, tabComcode);
            Host(picform, tabPic);
            Host(fontform, tabFont);
            DS.getds.comcodeform = comcodeform;
            DS.getds.qs.cedit = codeform.cedit;
            // Runs only after every form is hosted and the code editor is registered with qs,
            // because PageSelect drives both design and code forms.
            PageSelect(FirstPage());
        }

        private void Host(Form f, TabPage tab)
        {
            // A form must stop being top-level before it can be added to a tab as an ordinary
            // child control.
            f.TopLevel = false;
            f.FormBorderStyle = FormBorderStyle.None;
            f.AutoSize = false;
            f.Dock = DockStyle.Fill;
            tab.Controls.Add(f);
            f.Show();
        }

        /// <summary>
        /// Loads ../work/project.ini, or makes a new project with its start page when there is none.
        /// </summary>
        private void LoadProject()
        {
            // When Loadini returns true the data is rebuilt by Initds, RepairJson and DSinit in
            // that order; widgets and the model are loaded either way.
            if (DS.getds.Loadini())
            {
                DS.getds.Initds();
                DS.getds.RepairJson();
                DS.getds.DSinit();
            }
            DS.getds.ReLoadCOMsFromDisk();
            DS.getds.initmodel(Convert.ToString(DS.getds.ds["ini"]["model"]));
        }

        private string FirstPage()
        {
            // The first property of the page object is the start page; with no pages at all, "0"
            // is returned.
            JProperty first = ((JObject)DS.getds.ds["app"]["page"]).Properties().FirstOrDefault();
            return first == null ? "0" : first.Name;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            if (locked) Close();
            // Clears the edited flag and sets the title once the project is loaded.
            Setedit(false);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (locked) return;
            if (edited)
            {
                DialogResult r = MessageBox.Show("工程已修改，是否保存？", "退出", MessageBoxButtons.YesNoCancel);
                // Cancel keeps the window open; No closes without saving the script but still
                // saves the ini and releases the lock.
                if (r == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (r == DialogResult.Yes) codeform.p.SavePro();
            }
            DS.getds.Saveini();
            DS.getds.closelockfile();
        }

        public string logtext
        {
            get { return logbox.Text; }
        }

        public void setlogtext(string text)
        {
            logbox.Text = text;
            // Moving the caret to the end and scrolling keeps the latest log line visible.
            logbox.SelectionStart = logbox.Text.Length;
            logbox.ScrollToCaret();
        }

        public void Setedit(bool b)
        {
            edited = b;
            string prj = Convert.ToString(DS.getds.prjinfo["prjpath"]);
            // For example path "a.zip" with b true gives the base title followed by " - a.zip *";
            // an empty path drops the dash part.
            Text = "串口屏设计器" + (prj != "" ? " - " + prj : "") + (b ? " *" : "");
        }

        /// <summary>
        /// Refills the page list from ds["app"]["page"] and redraws the design view.
        /// </summary>
        public void ReflushData()
        {
            reflushing = true;
            pagelist.Items.Clear();
            pagekeys.Clear();
            foreach (JProperty p in ((JObject)DS.getds.ds["app"]["page"]).Properties())
            {
                pagekeys.Add(p.Name);
                pagelist.Items.Add(p.Name + ":" + Convert.ToString(p.Value["name"]));
            }
            // IndexOf gives -1 when the selected page is not in the list, which leaves nothing
            // selected.
            pagelist.SelectedIndex = pagekeys.IndexOf(designform.selpage);
            reflushing = false;
            // Called after the flag is cleared so redrawing runs normally.
            designreflushdata();
        }

        public void designreflushdata()
        {
            // Nothing is drawn when no page is selected or the selected page was removed from the
            // data.
            if (designform.selpage == null || DS.getds.ds["app"]["page"][designform.selpage] == null) return;
            designform.RedrawPic();
            // With no widget selected, the property panel shows the page's own properties.
            pg1.LoadCom(designform.selpage, designform.selcomname == "" ? "page" : designform.selcomname);
            designform.ChangeCtrlCVStatus();
        }

        private void pagelist_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (reflushing || pagelist.SelectedIndex < 0) return;
            PageSelect(pagekeys[pagelist.SelectedIndex]);
        }

        /// <summary>
        /// Shows page nn in design and code, saving the open script first when it was edited.
        /// </summary>
        public void PageSelect(string nn)
        {
            // The open script is saved before the code form switches, otherwise its edits would be
            // lost on the switch.
            if (edited && codeform.p != null) codeform.p.SavePro();
            designform.PageListSelect(nn);
            codeform.selectpage(nn);
            pageids.setpage(nn);
            // The back item is enabled only when the history holds an earlier page.
            backMenuItem.Enabled = pageids.chkback();
        }

        public void Clickcodeevent(string pagenn, string comname, string eventname)
        {
            tabControl1.SelectedTab = tabCode;
            codeform.Clickcodeevent(pagenn, comname, eventname);
        }

        public bool getmenuchked(int n)
        {
            // The argument is ignored; the result is always the state of the MCU menu item.
            return mcuMenuItem.Checked;
        }

        public int gettabtop()
        {
            // Converts the selected tab's top-left corner from screen to this form's client
            // coordinates and returns its Y.
            return PointToClient(tabControl1.SelectedTab.PointToScreen(Point.Empty)).Y;
        }

        public void pg1vis(bool v)
        {
            pg1.Visible = v;
        }

        /// <summary>
        /// Fills the toolbox with the widget classes of the comlist, appbase and page aside.
        /// </summary>
        public void Loadicons()
        {
            comlistview.Items.Clear();
            // Images and items are cleared together so each item's image index, taken as Count-1
            // when added, matches its icon.
            imageList1.Images.Clear();
            foreach (JProperty p in ((JObject)DS.getds.ds["app"]["comlist"]).Properties())
            {
                if (p.Name == "appbase" || p.Name == "page") continue;
                string png = "../work/com/" + p.Name + ".png";
                // A blank 32x32 bitmap is used when the widget has no png.
                Bitmap icon = new Bitmap(32, 32);
                if (File.Exists(png))
                {
                    // The using block releases the file once the scaled copy is made.
                    using (Image img = Image.FromFile(png)) icon = new Bitmap(img, 32, 32);
                }
                imageList1.Images.Add(icon);
                // The display text comes from comicon when it has an entry; the Tag always keeps
                // the comlist key used for ComListSelect.
                string name = DS.getds.comicon[p.Name] != null ? Convert.ToString(DS.getds.comicon[p.Name]) : p.Name;
                comlistview.Items.Add(new ListViewItem(name, imageList1.Images.Count - 1) { Tag = p.Name });
            }
        }

        private void comlistview_Click(object sender, EventArgs e)
        {
            if (comlistview.SelectedItems.Count == 0) return;
            designform.ComListSelect(Convert.ToString(comlistview.SelectedItems[0].Tag));
            // After the design form handles the chosen widget, the code form reloads its widget
            // list, and the change is marked and the ini saved.
            codeform.p.RebuileLoadCom();
            Setedit(true);
            DS.getds.Saveini();
        }

        public void LoadComSource(string name)
        {
            comcodeform.LoadCom(name);
            tabControl1.SelectedTab = tabComcode;
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Copy and paste items are re-enabled or disabled to match the newly shown tab.
            designform.ChangeCtrlCVStatus();
        }

        // ---- completion list ----

        private void lb1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) CompleteWord();
            if (e.KeyCode == Keys.Back) DS.getds.qs.work_backspace();
            if (e.KeyCode == Keys.Escape) DS.getds.qs.closeQS();
        }

        /// <summary>The list has the focus while the word is typed on: the characters go to the script.</summary>
        private void lb1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters, including Enter, Backspace and Escape, are left to the KeyDown
            // handler.
            if (e.KeyChar < ' ') return;
            // Marked handled so the list box does not use the character for its own item search.
            e.Handled = true;
            codeform.cedit.ActiveTextAreaControl.TextArea.InsertChar(e.KeyChar);
        }

        private void lb1_DoubleClick(object sender, EventArgs e)
        {
            CompleteWord();
        }

        /// <summary>
        /// Puts the chosen name in place of the typed word: a function name ("name:text") for the
        /// whole word, a property ("name (text)") for the part after "widget.".
        /// </summary>
        public void CompleteWord()
        {
            qsearch qs = DS.getds.qs;
            if (lb1.SelectedItem == null) return;
            string item = lb1.SelectedItem.ToString();
            // The list's title label decides which format the items have and which start offset
            // the replacement uses.
            if (lsm.Text == "控件属性")
                qs.OffsetReplace(qs.ocs, item.Substring(0, item.IndexOf(" (")));
            else
                qs.OffsetReplace(qs.editkey, item.Substring(0, item.IndexOf(':')));
            // "sin:text" becomes "sin", replacing from qs.editkey; the list is closed in both
            // cases.
            qs.closeQS();
        }

        // ---- 工程 ----

        private void newProject_Click(object sender, EventArgs e)
        {
            NewProject();
        }

        public void NewProject()
        {
            // The old page scripts are removed before the data is re-initialised, so none carries
            // over into the new project.
            foreach (string f in Directory.GetFiles("../work/app1/", "page*.sc")) File.Delete(f);
            DS.getds.Initds();
            DS.getds.RepairJson();
            DS.getds.DSinit();
            DS.getds.ReLoadCOMsFromDisk();
            DS.getds.initmodel(Convert.ToString(DS.getds.ds["ini"]["model"]));
            // An empty zip file name means the new project is not yet tied to any archive.
            DS.getds.setzipfile("");
            DS.getds.Saveini();
            DS.getds.ispicadded = 1;
            designform.Clear();
            // The code form is emptied before the start page is selected so no old script is shown
            // or saved.
            codeform.clearnr();
            fontform.LoadFonts();
            pageids = new pageids(32);
            PageSelect(FirstPage());
        }

        private void openProject_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog d = new OpenFileDialog { Filter = "工程文件|*.zip" })
            {
                if (d.ShowDialog() == DialogResult.OK) OpenProject(d.FileName);
            }
        }

        public void OpenProject(string file)
        {
            // The scripts of the project being replaced go, as in NewProject, and so do its unsaved
            // edits: PageSelect would otherwise save the open script over the archive's.
            foreach (string f in Directory.GetFiles("../work/app1/", "page*.sc")) File.Delete(f);
            // The archive is unpacked over ../work/, and LoadProject then reads the ini it
            // contained.
            ZipHelper.UnZip(file, "../work/");
            LoadProject();
            DS.getds.setzipfile(file);
            DS.getds.ispicadded = 1;
            designform.Clear();
            fontform.LoadFonts();
            Setedit(false);
            // History is reset so the back item cannot lead to a page of the previous project.
            pageids = new pageids(32);
            PageSelect(FirstPage());
        }

        private void saveProject_Click(object sender, EventArgs e)
        {
            // The script is saved first, then the ini, and only then is the edited flag cleared.
            codeform.p.SavePro();
            DS.getds.Saveini();
            Setedit(false);
        }

        private void saveProjectAs_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog d = new SaveFileDialog { Filter = "工程文件|*.zip" })
            {
                if (d.ShowDialog() == DialogResult.OK) SaveProjectAs(d.FileName);
            }
        }

        public void SaveProjectAs(string file)
        {
            // The script and ini are written to disk before zipping so the archive holds the
            // current state.
            codeform.p.SavePro();
            DS.getds.Saveini();
            ZipHelper.Zip("../work/", file);
            DS.getds.setzipfile(file);
            Setedit(false);
        }

        private void model_Click(object sender, EventArgs e)
        {
            // Without server settings or their mlist there is no model list to choose from, so
            // nothing happens offline.
            if (DS.getds.ser == null || DS.getds.ser["mlist"] == null) return;
            string[] models = ((JObject)DS.getds.ser["mlist"]).Properties().Select(p => p.Name).ToArray();
            string m = Ask("选择硬件型号", Convert.ToString(DS.getds.ds["ini"]["model"]), models);
            // Null means the dialog was cancelled; a typed name not in the list is passed on
            // unchanged.
            if (m != null) SetModel(m);
        }

        public void SetModel(string model)
        {
            DS.getds.initmodel(model);
            // phd follows the model; RepairJson sets famode and the ROM start from it.
            DS.getds.RepairJson();
            DS.getds.rebuildX2Y2();
            DS.getds.Saveini();
            // Reselecting the same page redraws it for the new model.
            designform.PageListSelect(designform.selpage);
            picform.vvideo();
            Setedit(true);
        }

        // ---- 页面 ----

        private void newPage_Click(object sender, EventArgs e)
        {
            DS.getds.CreatePage();
            DS.getds.Saveini();
            ReflushData();
        }

        private void delPage_Click(object sender, EventArgs e)
        {
            // Only an explicit Yes deletes the page.
            if (MessageBox.Show("确认删除页面 " + designform.selpage + "？", "删除页面", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            DS.getds.DelPage(designform.selpage);
            string nn = DS.getds.GetLastPage();
            // When GetLastPage returns "255", page "0" is shown instead.
            if (nn == "255") nn = "0";
            // The deleted page's script is not saved back, and the history no longer leads to it.
            Setedit(false);
            pageids = new pageids(32);
            PageSelect(nn);
        }

        private void resetPage_Click(object sender, EventArgs e)
        {
            DS.getds.ReinitPage(designform.selpage);
            DS.getds.Saveini();
            designform.Clear();
        }

        private void backPage_Click(object sender, EventArgs e)
        {
            string nn = pageids.getback();
            // An empty result means there is no earlier page, and the current page stays.
            if (nn != "") PageSelect(nn);
        }

        // ---- 编辑 ----

        private void ctrlCMenuItem_Click(object sender, EventArgs e)
        {
            // A synthetic Ctrl+C keystroke is sent so the menu and the keyboard share the design
            // form's one copy path.
            designform.design_KeyDown(designform, new KeyEventArgs(Keys.Control | Keys.C));
        }

        private void ctrlVMenuItem_Click(object sender, EventArgs e)
        {
            designform.design_KeyDown(designform, new KeyEventArgs(Keys.Control | Keys.V));
        }

        public void Align(int hv, int ali)
        {
            // hv 1 with ali 0, 1 or 2 gives left, centre or right; hv 0 gives top, middle or
            // bottom, matching the menu items.
            GroupWork(() => designform.pcomg.alignment(designform.selpage, hv, ali));
        }

        private void GroupWork(Action work)
        {
            // The group operation changes the data first; marking and refreshing afterwards makes
            // the design view show the result.
            work();
            Setedit(true);
            ReflushData();
        }

        // ---- 编译 ----

        private void compileCom_Click(object sender, EventArgs e)
        {
            DS.getds.CompileAllCom(this);
        }

        private void compileApp_Click(object sender, EventArgs e)
        {
            // The hardware ini is written with the MCU menu state, and the script saved, before
            // compiling so the build sees both.
            DS.getds.SaveHardwareini(getmenuchked(0));
            codeform.p.SavePro();
            DS.getds.CompileAPP(this);
        }

        // ---- 工具 ----

        private void exportPage_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog d = new SaveFileDialog { Filter = "页面文件|*.po" })
            {
                if (d.ShowDialog() == DialogResult.OK) ExportPage(d.FileName);
            }
        }

        public void ExportPage(string file)
        {
            // Saving first puts the current script of the page into the exported file.
            codeform.p.SavePro();
            pageimp pi = new pageimp();
            pi.exportpage(designform.selpage);
            pi.savejson(file);
        }

        private void importPage_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog d = new OpenFileDialog { Filter = "页面文件|*.po" })
            {
                if (d.ShowDialog() != DialogResult.OK) return;
                pageimp pi = new pageimp();
                pi.LoadJson(d.FileName);
                ImportPage(pi);
            }
        }

        private void downloadPage_Click(object sender, EventArgs e)
        {
            string path = Ask("下载页面", "/pages/", null);
            // Stops when the dialog is cancelled or when ChkNet returns true.
            if (path == null || DS.getds.ChkNet()) return;
            pageimp pi = new pageimp();
            pi.DownloadJson(path);
            // An empty reply (a wrong path) leaves no page: chkcom then says the page file is missing.
            if (pi.p == null) pi = new pageimp();
            ImportPage(pi);
        }

        /// <summary>
        /// Adds the page of a .po as a new page, with its pictures, when all its widgets are known.
        /// </summary>
        internal void ImportPage(pageimp pi)
        {
            // A non-empty message from chkcom stops the import before anything is written.
            string err = pi.chkcom();
            if (err != "")
            {
                MessageBox.Show(err);
                return;
            }
            // Pictures are saved before the page is added, then ispicadded is set and the ini
            // saved.
            pi.savepic();
            pi.inppage("");
            DS.getds.ispicadded = 1;
            DS.getds.Saveini();
            // The code form reloads widgets and the page list is rebuilt so the new page appears.
            codeform.p.RebuileLoadCom();
            ReflushData();
        }

        // ---- 设置 ----

        private void codeSize_Click(object sender, EventArgs e)
        {
            string s = Ask("代码字号", codeform.cedit.Font.Size.ToString(), new[] { "9", "10", "12", "14", "16", "20" });
            // Only a value that parses as a number is applied; "12" becomes 12 for both editors.
            if (s != null && float.TryParse(s, out float size)) SetCodeSize(size);
        }

        public void SetCodeSize(float size)
        {
            // A new Font is built from the current name with the new size, for both the script and
            // widget code editors.
            codeform.cedit.Font = new Font(codeform.cedit.Font.Name, size);
            comcodeform.cedit.Font = new Font(comcodeform.cedit.Font.Name, size);
            DS.getds.SaveFont(size, size);
            DS.getds.Saveini();
        }

        /// <summary>
        /// A small dialog asking for one value, typed or chosen from the list; null when cancelled.
        /// </summary>
        private string Ask(string title, string value, string[] choices)
        {
            using (Form f = new Form { Text = title, Width = 320, Height = 120, StartPosition = FormStartPosition.CenterParent })
            {
                // The combo box stays editable, so a value can be typed as well as picked from the
                // choices.
                ComboBox box = new ComboBox { Left = 10, Top = 10, Width = 200, Text = value };
                if (choices != null) box.Items.AddRange(choices);
                Button ok = new Button { Left = 220, Top = 9, Text = "确定", DialogResult = DialogResult.OK };
                f.Controls.Add(box);
                f.Controls.Add(ok);
                // Enter confirms through the OK button; closing the window any other way returns
                // null.
                f.AcceptButton = ok;
                return f.ShowDialog(this) == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
