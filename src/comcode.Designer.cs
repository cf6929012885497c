using System.Windows.Forms;

namespace WindowsFormsApp1
{
    partial class comcode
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
            this.cedit = new ICSharpCode.TextEditor.TextEditorControl();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.profile = new System.Windows.Forms.ToolStripLabel();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cedit
            // 
            this.cedit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cedit.Name = "cedit";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.profile });
            this.toolStrip1.Name = "toolStrip1";
            this.profile.Name = "profile";
            this.profile.Text = "控件:";
            // 
            // comcode
            // 
            this.ClientSize = new System.Drawing.Size(769, 449);
            this.Controls.Add(this.cedit);
            this.Controls.Add(this.toolStrip1);
            this.Name = "comcode";
            this.Tag = "comcode";
            this.Text = "comcode";
            this.Load += new System.EventHandler(this.comcode_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public ICSharpCode.TextEditor.TextEditorControl cedit;
        private ToolStrip toolStrip1;
        private ToolStripLabel profile;
    }
}
