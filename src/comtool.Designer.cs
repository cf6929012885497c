using System.ComponentModel;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    partial class comtool
    {
        private DataGridView dg1;
        private DataGridViewTextBoxColumn 控件名称;
        private DataGridViewTextBoxColumn 升级模式;
        private DataGridViewTextBoxColumn 版本;
        private DataGridViewTextBoxColumn 本地源码;
        private Label label1;
        private Button button3;
        private Label label2;
        private Button button4;
        private Label label3;

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.dg1 = new System.Windows.Forms.DataGridView();
            this.控件名称 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.升级模式 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.版本 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.本地源码 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.button4 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dg1)).BeginInit();
            this.SuspendLayout();
            // 
            // dg1
            // 
            this.dg1.AllowUserToAddRows = false;
            this.dg1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dg1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.控件名称,
            this.升级模式,
            this.版本,
            this.本地源码});
            this.dg1.Location = new System.Drawing.Point(12, 71);
            this.dg1.Name = "dg1";
            this.dg1.RowTemplate.Height = 23;
            this.dg1.Size = new System.Drawing.Size(776, 367);
            this.dg1.TabIndex = 0;
            this.dg1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dg1_CellContentClick);
            // 
            // 控件名称
            // 
            this.控件名称.HeaderText = "控件名称";
            this.控件名称.Name = "控件名称";
            // 
            // 升级模式
            // 
            this.升级模式.HeaderText = "升级模式";
            this.升级模式.Name = "升级模式";
            this.升级模式.Width = 80;
            // 
            // 版本
            // 
            this.版本.HeaderText = "版本";
            this.版本.Name = "版本";
            // 
            // 本地源码
            // 
            this.本地源码.HeaderText = "本地源码";
            this.本地源码.Name = "本地源码";
            this.本地源码.Width = 80;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "第一步：";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(84, 17);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(102, 23);
            this.button3.TabIndex = 4;
            this.button3.Text = "下载远端控件包";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(243, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "第二步：";
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(302, 17);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(180, 23);
            this.button4.TabIndex = 6;
            this.button4.Text = "自动升级所有远端优先的控件";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(38, 45);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "提示：";
            // 
            // comtool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dg1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "comtool";
            this.Text = "comlist";
            this.Load += new System.EventHandler(this.comtool_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dg1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
