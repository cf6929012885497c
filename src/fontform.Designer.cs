using System.Windows.Forms;

namespace WindowsFormsApp1
{
    partial class fontform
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

        private void InitializeComponent()
        {
            this.fontgrid = new System.Windows.Forms.DataGridView();
            this.colkey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.coldotm = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colfname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colstrings = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.makeall = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.fontsel = new System.Windows.Forms.ComboBox();
            this.hzbox = new System.Windows.Forms.TextBox();
            this.addhz = new System.Windows.Forms.Button();
            this.delhz = new System.Windows.Forms.Button();
            this.savehz = new System.Windows.Forms.Button();
            this.hzlistbox = new System.Windows.Forms.PictureBox();
            this.editbox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.fontgrid)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hzlistbox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editbox)).BeginInit();
            this.SuspendLayout();
            // 
            // fontgrid
            // 
            this.fontgrid.AllowUserToAddRows = false;
            this.fontgrid.AllowUserToDeleteRows = false;
            this.fontgrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colkey, this.colname, this.colt, this.coldotm, this.colfname, this.colstrings});
            this.fontgrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.fontgrid.Name = "fontgrid";
            this.fontgrid.RowHeadersVisible = false;
            this.fontgrid.Size = new System.Drawing.Size(940, 160);
            this.fontgrid.TabIndex = 0;
            this.fontgrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.fontgrid_CellValueChanged);
            // 
            // colkey: the column names are the keys of a font in ds["font"]
            // 
            this.colkey.HeaderText = "编号";
            this.colkey.Name = "key";
            this.colkey.ReadOnly = true;
            this.colkey.Width = 50;
            this.colname.HeaderText = "名称";
            this.colname.Name = "name";
            this.colname.Width = 120;
            this.colt.HeaderText = "类型";
            this.colt.Name = "t";
            this.colt.Width = 50;
            this.coldotm.HeaderText = "点阵";
            this.coldotm.Name = "dotm";
            this.coldotm.Width = 50;
            this.colfname.HeaderText = "字体";
            this.colfname.Name = "fname";
            this.colfname.Width = 120;
            this.colstrings.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colstrings.HeaderText = "字符";
            this.colstrings.Name = "strings";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.makeall);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.fontsel);
            this.panel1.Controls.Add(this.hzbox);
            this.panel1.Controls.Add(this.addhz);
            this.panel1.Controls.Add(this.delhz);
            this.panel1.Controls.Add(this.savehz);
            this.panel1.Controls.Add(this.hzlistbox);
            this.panel1.Controls.Add(this.editbox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.TabIndex = 1;
            // 
            // makeall
            // 
            this.makeall.Location = new System.Drawing.Point(8, 8);
            this.makeall.Name = "makeall";
            this.makeall.Size = new System.Drawing.Size(100, 24);
            this.makeall.Text = "生成全部字库";
            this.makeall.Click += new System.EventHandler(this.makeall_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(130, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "自定义字模";
            // 
            // fontsel
            // 
            this.fontsel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontsel.Location = new System.Drawing.Point(200, 9);
            this.fontsel.Name = "fontsel";
            this.fontsel.Size = new System.Drawing.Size(160, 20);
            this.fontsel.SelectedIndexChanged += new System.EventHandler(this.fontsel_SelectedIndexChanged);
            // 
            // hzbox: the character to add
            // 
            this.hzbox.Location = new System.Drawing.Point(370, 9);
            this.hzbox.MaxLength = 1;
            this.hzbox.Name = "hzbox";
            this.hzbox.Size = new System.Drawing.Size(40, 21);
            // 
            // addhz
            // 
            this.addhz.Location = new System.Drawing.Point(416, 8);
            this.addhz.Name = "addhz";
            this.addhz.Size = new System.Drawing.Size(60, 24);
            this.addhz.Text = "添加";
            this.addhz.Click += new System.EventHandler(this.addhz_Click);
            // 
            // delhz
            // 
            this.delhz.Location = new System.Drawing.Point(482, 8);
            this.delhz.Name = "delhz";
            this.delhz.Size = new System.Drawing.Size(60, 24);
            this.delhz.Text = "删除";
            this.delhz.Click += new System.EventHandler(this.delhz_Click);
            // 
            // savehz
            // 
            this.savehz.Location = new System.Drawing.Point(548, 8);
            this.savehz.Name = "savehz";
            this.savehz.Size = new System.Drawing.Size(60, 24);
            this.savehz.Text = "保存";
            this.savehz.Click += new System.EventHandler(this.savehz_Click);
            // 
            // hzlistbox: the glyph list of the chosen font
            // 
            this.hzlistbox.BackColor = System.Drawing.Color.Black;
            this.hzlistbox.Location = new System.Drawing.Point(8, 40);
            this.hzlistbox.Name = "hzlistbox";
            this.hzlistbox.Size = new System.Drawing.Size(500, 380);
            this.hzlistbox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.hzlistbox_MouseDown);
            // 
            // editbox: the dots of the selected glyph
            // 
            this.editbox.BackColor = System.Drawing.Color.Black;
            this.editbox.Location = new System.Drawing.Point(520, 40);
            this.editbox.Name = "editbox";
            this.editbox.Size = new System.Drawing.Size(380, 380);
            this.editbox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editbox_MouseDown);
            // 
            // fontform
            // 
            this.ClientSize = new System.Drawing.Size(940, 600);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.fontgrid);
            this.Name = "fontform";
            this.Text = "fontform";
            ((System.ComponentModel.ISupportInitialize)(this.fontgrid)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hzlistbox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editbox)).EndInit();
            this.ResumeLayout(false);
        }

        private DataGridView fontgrid;
        private DataGridViewTextBoxColumn colkey;
        private DataGridViewTextBoxColumn colname;
        private DataGridViewTextBoxColumn colt;
        private DataGridViewTextBoxColumn coldotm;
        private DataGridViewTextBoxColumn colfname;
        private DataGridViewTextBoxColumn colstrings;
        private Panel panel1;
        private Button makeall;
        private Label label1;
        private ComboBox fontsel;
        private TextBox hzbox;
        private Button addhz;
        private Button delhz;
        private Button savehz;
        private PictureBox hzlistbox;
        private PictureBox editbox;
    }
}
