using System.Windows.Forms;

namespace WindowsFormsApp1
{
    partial class help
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
            this.keys = new System.Windows.Forms.ListBox();
            this.entry = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // keys
            // 
            this.keys.Dock = System.Windows.Forms.DockStyle.Fill;
            this.keys.Name = "keys";
            this.keys.SelectedIndexChanged += new System.EventHandler(this.keys_SelectedIndexChanged);
            // 
            // entry
            // 
            this.entry.Dock = System.Windows.Forms.DockStyle.Top;
            this.entry.Height = 160;
            this.entry.Multiline = true;
            this.entry.Name = "entry";
            this.entry.ReadOnly = true;
            this.entry.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // help
            // 
            this.ClientSize = new System.Drawing.Size(360, 600);
            this.Controls.Add(this.keys);
            this.Controls.Add(this.entry);
            this.Name = "help";
            this.Text = "语法助手";
            this.Load += new System.EventHandler(this.help_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.help_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ListBox keys;
        public TextBox entry;
    }
}
