using System.Windows.Forms;

namespace WindowsFormsApp1
{
    partial class attrpanel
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

        private void InitializeComponent()
        {
            this.namebox = new System.Windows.Forms.TextBox();
            this.grid = new System.Windows.Forms.DataGridView();
            this.colname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colval = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colsm = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // namebox
            // 
            this.namebox.Dock = System.Windows.Forms.DockStyle.Top;
            this.namebox.Name = "namebox";
            this.namebox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.namebox_KeyDown);
            this.namebox.Leave += new System.EventHandler(this.namebox_Leave);
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.RowHeadersVisible = false;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colname, this.colval, this.colsm });
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grid_CellBeginEdit);
            this.grid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.grid_EditingControlShowing);
            this.grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellContentClick);
            this.grid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grid_DataError);
            // 
            // colname
            // 
            this.colname.HeaderText = "属性";
            this.colname.ReadOnly = true;
            this.colname.Width = 60;
            // 
            // colval
            // 
            this.colval.HeaderText = "值";
            this.colval.Width = 90;
            // 
            // colsm
            // 
            this.colsm.HeaderText = "说明";
            this.colsm.ReadOnly = true;
            this.colsm.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            // 
            // attrpanel
            // 
            this.Controls.Add(this.grid);
            this.Controls.Add(this.namebox);
            this.Name = "attrpanel";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public TextBox namebox;
        public DataGridView grid;
        private DataGridViewTextBoxColumn colname, colval, colsm;
    }
}
