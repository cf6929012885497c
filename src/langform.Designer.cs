using System.Windows.Forms;

namespace WindowsFormsApp1
{
    partial class langform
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
            this.dg = new System.Windows.Forms.DataGridView();
            this.filterlabel = new System.Windows.Forms.Label();
            this.filtercol = new System.Windows.Forms.ComboBox();
            this.filterop = new System.Windows.Forms.ComboBox();
            this.filtervalue = new System.Windows.Forms.TextBox();
            this.filterbutton = new System.Windows.Forms.Button();
            this.savebutton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dg)).BeginInit();
            this.SuspendLayout();
            // 
            // one row per language: name, flag, 填充, 清空 (index 1..4, as language.qy)
            // 
            for (int i = 1; i < 5; i++)
            {
                int y = 10 + (i - 1) * 28;
                this.langlabel[i] = new System.Windows.Forms.Label { Location = new System.Drawing.Point(10, y + 4), Size = new System.Drawing.Size(50, 20), Text = "语言" + i + ":" };
                this.langname[i] = new System.Windows.Forms.TextBox { Location = new System.Drawing.Point(60, y), Size = new System.Drawing.Size(120, 21), Name = "langname" + i };
                this.langqy[i] = new System.Windows.Forms.CheckBox { Location = new System.Drawing.Point(190, y), Size = new System.Drawing.Size(60, 23), Text = "启用", Name = "langqy" + i };
                this.fillbutton[i] = new System.Windows.Forms.Button { Location = new System.Drawing.Point(255, y - 1), Size = new System.Drawing.Size(60, 23), Text = "填充", Tag = i };
                this.fillbutton[i].Click += new System.EventHandler(this.fillbutton_Click);
                this.clearbutton[i] = new System.Windows.Forms.Button { Location = new System.Drawing.Point(320, y - 1), Size = new System.Drawing.Size(60, 23), Text = "清空", Tag = i };
                this.clearbutton[i].Click += new System.EventHandler(this.clearbutton_Click);
                this.Controls.AddRange(new Control[] { this.langlabel[i], this.langname[i], this.langqy[i], this.fillbutton[i], this.clearbutton[i] });
            }
            // 
            // filterlabel
            // 
            this.filterlabel.Location = new System.Drawing.Point(420, 14);
            this.filterlabel.Size = new System.Drawing.Size(40, 20);
            this.filterlabel.Text = "筛选:";
            // 
            // filtercol
            // 
            this.filtercol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // the text columns only: LIKE on the uint id column throws
            this.filtercol.Items.AddRange(new object[] { "type", "slang", "lang1", "lang2", "lang3", "lang4" });
            this.filtercol.Location = new System.Drawing.Point(460, 10);
            this.filtercol.Name = "filtercol";
            this.filtercol.Size = new System.Drawing.Size(80, 21);
            this.filtercol.SelectedIndex = 1;
            // 
            // filterop
            // 
            this.filterop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.filterop.Items.AddRange(new object[] { "EQUALS", "CONTAINS", "STARTSWITH", "ENDSWITH", "IN" });
            this.filterop.Location = new System.Drawing.Point(545, 10);
            this.filterop.Name = "filterop";
            this.filterop.Size = new System.Drawing.Size(100, 21);
            this.filterop.SelectedIndex = 1;
            // 
            // filtervalue
            // 
            this.filtervalue.Location = new System.Drawing.Point(650, 10);
            this.filtervalue.Name = "filtervalue";
            this.filtervalue.Size = new System.Drawing.Size(150, 21);
            // 
            // filterbutton
            // 
            this.filterbutton.Location = new System.Drawing.Point(805, 9);
            this.filterbutton.Size = new System.Drawing.Size(75, 23);
            this.filterbutton.Text = "筛选";
            this.filterbutton.Click += new System.EventHandler(this.filterbutton_Click);
            // 
            // savebutton
            // 
            this.savebutton.Location = new System.Drawing.Point(805, 93);
            this.savebutton.Size = new System.Drawing.Size(75, 23);
            this.savebutton.Text = "保存";
            this.savebutton.Click += new System.EventHandler(this.savebutton_Click);
            // 
            // dg: unbound, filled from the rows of language.table; only lang1..lang4 are edited
            // 
            this.dg.AllowUserToAddRows = false;
            this.dg.AllowUserToDeleteRows = false;
            this.dg.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dg.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            foreach (string c in new[] { "id", "type", "slang", "lang1", "lang2", "lang3", "lang4" })
            {
                this.dg.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = c, HeaderText = c, ReadOnly = !c.StartsWith("lang"), Width = c == "id" ? 90 : c == "type" ? 70 : 130 });
            }
            this.dg.Location = new System.Drawing.Point(10, 125);
            this.dg.Name = "dg";
            this.dg.RowHeadersWidth = 30;
            this.dg.RowTemplate.Height = 23;
            this.dg.Size = new System.Drawing.Size(870, 465);
            this.dg.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dg_CellEndEdit);
            // 
            // langform
            // 
            this.ClientSize = new System.Drawing.Size(890, 600);
            this.Controls.AddRange(new Control[] { this.filterlabel, this.filtercol, this.filterop, this.filtervalue, this.filterbutton, this.savebutton, this.dg });
            this.Name = "langform";
            this.Text = "多语言";
            this.Load += new System.EventHandler(this.langform_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label[] langlabel = new Label[5];
        internal TextBox[] langname = new TextBox[5];
        internal CheckBox[] langqy = new CheckBox[5];
        internal Button[] fillbutton = new Button[5];
        internal Button[] clearbutton = new Button[5];
        internal DataGridView dg;
        private Label filterlabel;
        internal ComboBox filtercol, filterop;
        internal TextBox filtervalue;
        private Button filterbutton, savebutton;
    }
}
