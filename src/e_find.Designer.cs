using System.Windows.Forms;

namespace WindowsFormsApp1
{
    partial class e_find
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.findtext = new System.Windows.Forms.TextBox();
            this.replacetext = new System.Windows.Forms.TextBox();
            this.findbutton = new System.Windows.Forms.Button();
            this.replacebutton = new System.Windows.Forms.Button();
            this.replaceallbutton = new System.Windows.Forms.Button();
            this.status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(10, 14);
            this.label1.Size = new System.Drawing.Size(60, 20);
            this.label1.Text = "查找:";
            this.label2.Location = new System.Drawing.Point(10, 44);
            this.label2.Size = new System.Drawing.Size(60, 20);
            this.label2.Text = "替换为:";
            this.findtext.Location = new System.Drawing.Point(70, 10);
            this.findtext.Name = "findtext";
            this.findtext.Size = new System.Drawing.Size(200, 21);
            this.replacetext.Location = new System.Drawing.Point(70, 40);
            this.replacetext.Name = "replacetext";
            this.replacetext.Size = new System.Drawing.Size(200, 21);
            this.findbutton.Location = new System.Drawing.Point(280, 9);
            this.findbutton.Size = new System.Drawing.Size(90, 23);
            this.findbutton.Text = "查找下一个";
            this.findbutton.Click += new System.EventHandler(this.findbutton_Click);
            this.replacebutton.Location = new System.Drawing.Point(280, 39);
            this.replacebutton.Size = new System.Drawing.Size(90, 23);
            this.replacebutton.Text = "替换";
            this.replacebutton.Click += new System.EventHandler(this.replacebutton_Click);
            this.replaceallbutton.Location = new System.Drawing.Point(280, 69);
            this.replaceallbutton.Size = new System.Drawing.Size(90, 23);
            this.replaceallbutton.Text = "全部替换";
            this.replaceallbutton.Click += new System.EventHandler(this.replaceallbutton_Click);
            this.status.Location = new System.Drawing.Point(10, 74);
            this.status.Size = new System.Drawing.Size(260, 20);
            this.AcceptButton = this.findbutton;
            this.ClientSize = new System.Drawing.Size(380, 104);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.findtext, this.replacetext, this.findbutton, this.replacebutton, this.replaceallbutton, this.status });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "e_find";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label label1, label2, status;
        public TextBox findtext, replacetext;
        private Button findbutton, replacebutton, replaceallbutton;
    }
}
