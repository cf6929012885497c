using System.Windows.Forms;

namespace WindowsFormsApp1
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private ToolStripMenuItem AddMenu(ToolStripMenuItem parent, string text, System.EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            parent.DropDownItems.Add(item);
            return item;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.projectMenu = new System.Windows.Forms.ToolStripMenuItem("工程");
            this.pageMenu = new System.Windows.Forms.ToolStripMenuItem("页面");
            this.editMenu = new System.Windows.Forms.ToolStripMenuItem("编辑");
            this.alignMenu = new System.Windows.Forms.ToolStripMenuItem("对齐");
            this.compileMenu = new System.Windows.Forms.ToolStripMenuItem("编译");
            this.toolMenu = new System.Windows.Forms.ToolStripMenuItem("工具");
            this.setupMenu = new System.Windows.Forms.ToolStripMenuItem("设置");
            this.helpMenu = new System.Windows.Forms.ToolStripMenuItem("帮助");
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pagelist = new System.Windows.Forms.ListBox();
            this.comlistview = new System.Windows.Forms.ListView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.pg1 = new WindowsFormsApp1.attrpanel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabDesign = new System.Windows.Forms.TabPage();
            this.tabCode = new System.Windows.Forms.TabPage();
            this.tabComcode = new System.Windows.Forms.TabPage();
            this.tabPic = new System.Windows.Forms.TabPage();
            this.tabFont = new System.Windows.Forms.TabPage();
            this.logbox = new System.Windows.Forms.TextBox();
            this.p2 = new System.Windows.Forms.Panel();
            this.lb1 = new System.Windows.Forms.ListBox();
            this.lsm = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.p2.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.projectMenu, this.pageMenu, this.editMenu, this.compileMenu, this.toolMenu, this.setupMenu, this.helpMenu});
            this.menuStrip1.Name = "menuStrip1";
            AddMenu(this.projectMenu, "新建工程", this.newProject_Click);
            AddMenu(this.projectMenu, "打开工程", this.openProject_Click);
            AddMenu(this.projectMenu, "保存工程", this.saveProject_Click);
            AddMenu(this.projectMenu, "另存工程", this.saveProjectAs_Click);
            AddMenu(this.projectMenu, "选择硬件型号", this.model_Click);
            AddMenu(this.projectMenu, "退出", (s, e) => this.Close());
            AddMenu(this.pageMenu, "新建页面", this.newPage_Click);
            AddMenu(this.pageMenu, "删除页面", this.delPage_Click);
            AddMenu(this.pageMenu, "重置页面", this.resetPage_Click);
            this.backMenuItem = AddMenu(this.pageMenu, "返回上一页", this.backPage_Click);
            this.backMenuItem.Enabled = false;
            this.editMenu.DropDownOpening += (s, e) => this.designform.ChangeCtrlCVStatus();
            this.ctrlCMenuItem = AddMenu(this.editMenu, "复制(Ctrl+C)", this.ctrlCMenuItem_Click);
            this.ctrlVMenuItem = AddMenu(this.editMenu, "粘贴(Ctrl+V)", this.ctrlVMenuItem_Click);
            this.editMenu.DropDownItems.Add(this.alignMenu);
            AddMenu(this.alignMenu, "左对齐", (s, e) => this.Align(1, 0));
            AddMenu(this.alignMenu, "水平居中", (s, e) => this.Align(1, 1));
            AddMenu(this.alignMenu, "右对齐", (s, e) => this.Align(1, 2));
            AddMenu(this.alignMenu, "顶端对齐", (s, e) => this.Align(0, 0));
            AddMenu(this.alignMenu, "垂直居中", (s, e) => this.Align(0, 1));
            AddMenu(this.alignMenu, "底端对齐", (s, e) => this.Align(0, 2));
            AddMenu(this.editMenu, "等宽", (s, e) => this.GroupWork(() => designform.pcomg.samesize(designform.selpage, 0)));
            AddMenu(this.editMenu, "等高", (s, e) => this.GroupWork(() => designform.pcomg.samesize(designform.selpage, 1)));
            AddMenu(this.editMenu, "等宽高", (s, e) => this.GroupWork(() => designform.pcomg.samesize(designform.selpage, 2)));
            AddMenu(this.editMenu, "水平等距", (s, e) => this.GroupWork(() => designform.pcomg.Samespacing(designform.selpage, 0)));
            AddMenu(this.editMenu, "垂直等距", (s, e) => this.GroupWork(() => designform.pcomg.Samespacing(designform.selpage, 1)));
            AddMenu(this.compileMenu, "编译控件", this.compileCom_Click);
            AddMenu(this.compileMenu, "编译运行", this.compileApp_Click);
            this.mcuMenuItem = AddMenu(this.compileMenu, "只编译本型号的MCU", null);
            this.mcuMenuItem.CheckOnClick = true;
            AddMenu(this.toolMenu, "串口下载", (s, e) => new comsync().Show());
            AddMenu(this.toolMenu, "企业量产", (s, e) => new comsync(1).Show());
            AddMenu(this.toolMenu, "WIFI下载", (s, e) => new wificmd().Show());
            AddMenu(this.toolMenu, "控件管理", (s, e) => new comtool().Show());
            AddMenu(this.toolMenu, "多语言", (s, e) => new langform().Show());
            AddMenu(this.toolMenu, "导出页面", this.exportPage_Click);
            AddMenu(this.toolMenu, "导入页面", this.importPage_Click);
            AddMenu(this.toolMenu, "下载页面", this.downloadPage_Click);
            AddMenu(this.setupMenu, "代码字号", this.codeSize_Click);
            AddMenu(this.helpMenu, "语法助手", (s, e) => DS.getds.openhelp());
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.pg1);
            this.splitContainer1.Panel1.Controls.Add(this.comlistview);
            this.splitContainer1.Panel1.Controls.Add(this.pagelist);
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.logbox);
            this.splitContainer1.Size = new System.Drawing.Size(1200, 751);
            this.splitContainer1.SplitterDistance = 240;
            // 
            // pagelist
            // 
            this.pagelist.Dock = System.Windows.Forms.DockStyle.Top;
            this.pagelist.Height = 130;
            this.pagelist.Name = "pagelist";
            this.pagelist.SelectedIndexChanged += new System.EventHandler(this.pagelist_SelectedIndexChanged);
            // 
            // comlistview
            // 
            this.comlistview.Dock = System.Windows.Forms.DockStyle.Top;
            this.comlistview.Height = 170;
            this.comlistview.MultiSelect = false;
            this.comlistview.Name = "comlistview";
            this.comlistview.LargeImageList = this.imageList1;
            this.comlistview.Click += new System.EventHandler(this.comlistview_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
            // 
            // pg1
            // 
            this.pg1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pg1.Name = "pg1";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabDesign);
            this.tabControl1.Controls.Add(this.tabCode);
            this.tabControl1.Controls.Add(this.tabComcode);
            this.tabControl1.Controls.Add(this.tabPic);
            this.tabControl1.Controls.Add(this.tabFont);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabDesign.Tag = "design";
            this.tabDesign.Text = "设计";
            this.tabCode.Tag = "code";
            this.tabCode.Text = "代码";
            this.tabComcode.Tag = "comcode";
            this.tabComcode.Text = "控件代码";
            this.tabPic.Tag = "pic";
            this.tabPic.Text = "图库";
            this.tabFont.Tag = "font";
            this.tabFont.Text = "字库";
            // 
            // logbox
            // 
            this.logbox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.logbox.Height = 120;
            this.logbox.Multiline = true;
            this.logbox.Name = "logbox";
            this.logbox.ReadOnly = true;
            this.logbox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            // 
            // p2
            // 
            this.p2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.p2.Controls.Add(this.lb1);
            this.p2.Controls.Add(this.lsm);
            this.p2.Name = "p2";
            this.p2.Size = new System.Drawing.Size(300, 200);
            this.p2.Visible = false;
            this.lsm.Dock = System.Windows.Forms.DockStyle.Top;
            this.lsm.Height = 18;
            this.lsm.Name = "lsm";
            this.lb1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lb1.Name = "lb1";
            this.lb1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lb1_KeyDown);
            this.lb1.DoubleClick += new System.EventHandler(this.lb1_DoubleClick);
            this.lb1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lb1_KeyPress);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(1200, 775);
            this.Controls.Add(this.p2);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.p2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private MenuStrip menuStrip1;
        private ToolStripMenuItem projectMenu, pageMenu, editMenu, alignMenu, compileMenu, toolMenu, setupMenu, helpMenu;
        private ToolStripMenuItem backMenuItem, mcuMenuItem;
        public ToolStripMenuItem ctrlCMenuItem, ctrlVMenuItem;
        public SplitContainer splitContainer1;
        public ListBox pagelist;
        public ListView comlistview;
        private ImageList imageList1;
        public attrpanel pg1;
        public TabControl tabControl1;
        private TabPage tabDesign, tabCode, tabComcode, tabPic, tabFont;
        private TextBox logbox;
        public Panel p2;
        public ListBox lb1;
        public Label lsm;
    }
}
