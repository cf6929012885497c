using System;
using System.Windows.Forms;
using CCWin.SkinClass;
using CCWin.SkinControl;

namespace WindowsFormsApp1
{
    partial class pic
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("");
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.skinPanel1 = new CCWin.SkinControl.SkinPanel();
            this.skinButton6 = new SkinButton();
            this.skinButton7 = new SkinButton();
            this.skinButton1 = new SkinButton();
            this.picedit = new CCWin.SkinControl.SkinGroupBox();
            this.skinButton8 = new SkinButton();
            this.skinButton5 = new SkinButton();
            this.skinButton4 = new SkinButton();
            this.skinButton3 = new SkinButton();
            this.skinButton2 = new SkinButton();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.piclist = new System.Windows.Forms.ListView();
            this.skinPanel1.SuspendLayout();
            this.picedit.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(96, 96);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // skinPanel1
            // 
            this.skinPanel1.BackColor = System.Drawing.Color.Transparent;
            this.skinPanel1.ControlState = ControlState.Normal;
            this.skinPanel1.Controls.Add(this.skinButton6);
            this.skinPanel1.Controls.Add(this.skinButton7);
            this.skinPanel1.Controls.Add(this.skinButton1);
            this.skinPanel1.Controls.Add(this.picedit);
            this.skinPanel1.DownBack = null;
            this.skinPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.skinPanel1.Location = new System.Drawing.Point(618, 0);
            this.skinPanel1.MouseBack = null;
            this.skinPanel1.Name = "skinPanel1";
            this.skinPanel1.NormlBack = null;
            this.skinPanel1.Size = new System.Drawing.Size(182, 450);
            this.skinPanel1.TabIndex = 1;
            // 
            // skinButton6
            // 
            this.skinButton6.BackColor = System.Drawing.Color.Transparent;
            this.skinButton6.ControlState = ControlState.Normal;
            this.skinButton6.DownBack = null;
            this.skinButton6.Location = new System.Drawing.Point(95, 300);
            this.skinButton6.MouseBack = null;
            this.skinButton6.Name = "skinButton6";
            this.skinButton6.NormlBack = null;
            this.skinButton6.Size = new System.Drawing.Size(75, 23);
            this.skinButton6.TabIndex = 4;
            this.skinButton6.Text = "添加视频";
            this.skinButton6.UseVisualStyleBackColor = false;
            this.skinButton6.Click += new System.EventHandler(this.skinButton6_Click);
            // 
            // skinButton7
            // 
            this.skinButton7.BackColor = System.Drawing.Color.Transparent;
            this.skinButton7.ControlState = ControlState.Normal;
            this.skinButton7.DownBack = null;
            this.skinButton7.Location = new System.Drawing.Point(21, 368);
            this.skinButton7.MouseBack = null;
            this.skinButton7.Name = "skinButton7";
            this.skinButton7.NormlBack = null;
            this.skinButton7.Size = new System.Drawing.Size(75, 23);
            this.skinButton7.TabIndex = 3;
            this.skinButton7.Text = "生成";
            this.skinButton7.UseVisualStyleBackColor = false;
            this.skinButton7.Click += new System.EventHandler(this.skinButton7_Click);
            // 
            // skinButton1
            // 
            this.skinButton1.BackColor = System.Drawing.Color.Transparent;
            this.skinButton1.ControlState = ControlState.Normal;
            this.skinButton1.DownBack = null;
            this.skinButton1.Location = new System.Drawing.Point(13, 300);
            this.skinButton1.MouseBack = null;
            this.skinButton1.Name = "skinButton1";
            this.skinButton1.NormlBack = null;
            this.skinButton1.Size = new System.Drawing.Size(55, 23);
            this.skinButton1.TabIndex = 1;
            this.skinButton1.Text = "添加";
            this.skinButton1.UseVisualStyleBackColor = false;
            this.skinButton1.Click += new System.EventHandler(this.skinButton1_Click);
            // 
            // picedit
            // 
            this.picedit.BackColor = System.Drawing.Color.Transparent;
            this.picedit.BorderColor = System.Drawing.Color.Red;
            this.picedit.Controls.Add(this.skinButton8);
            this.picedit.Controls.Add(this.skinButton5);
            this.picedit.Controls.Add(this.skinButton4);
            this.picedit.Controls.Add(this.skinButton3);
            this.picedit.Controls.Add(this.skinButton2);
            this.picedit.Controls.Add(this.propertyGrid1);
            this.picedit.Dock = System.Windows.Forms.DockStyle.Top;
            this.picedit.ForeColor = System.Drawing.Color.Blue;
            this.picedit.Location = new System.Drawing.Point(0, 0);
            this.picedit.Name = "picedit";
            this.picedit.RectBackColor = System.Drawing.Color.White;
            this.picedit.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.picedit.Size = new System.Drawing.Size(182, 294);
            this.picedit.TabIndex = 0;
            this.picedit.TabStop = false;
            this.picedit.Text = "图片信息：";
            this.picedit.TitleBorderColor = System.Drawing.Color.Red;
            this.picedit.TitleRectBackColor = System.Drawing.Color.White;
            this.picedit.TitleRoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.picedit.Visible = false;
            // 
            // skinButton8
            // 
            this.skinButton8.BackColor = System.Drawing.Color.Transparent;
            this.skinButton8.ControlState = ControlState.Normal;
            this.skinButton8.DownBack = null;
            this.skinButton8.Location = new System.Drawing.Point(6, 201);
            this.skinButton8.MouseBack = null;
            this.skinButton8.Name = "skinButton8";
            this.skinButton8.NormlBack = null;
            this.skinButton8.Size = new System.Drawing.Size(75, 23);
            this.skinButton8.TabIndex = 6;
            this.skinButton8.Text = "视频裁剪";
            this.skinButton8.UseVisualStyleBackColor = false;
            this.skinButton8.Click += new System.EventHandler(this.skinButton8_Click);
            // 
            // skinButton5
            // 
            this.skinButton5.BackColor = System.Drawing.Color.Transparent;
            this.skinButton5.ControlState = ControlState.Normal;
            this.skinButton5.DownBack = null;
            this.skinButton5.Location = new System.Drawing.Point(95, 244);
            this.skinButton5.MouseBack = null;
            this.skinButton5.Name = "skinButton5";
            this.skinButton5.NormlBack = null;
            this.skinButton5.Size = new System.Drawing.Size(75, 23);
            this.skinButton5.TabIndex = 5;
            this.skinButton5.Text = "向后调";
            this.skinButton5.UseVisualStyleBackColor = false;
            this.skinButton5.Click += new System.EventHandler(this.skinButton5_Click);
            // 
            // skinButton4
            // 
            this.skinButton4.BackColor = System.Drawing.Color.Transparent;
            this.skinButton4.ControlState = ControlState.Normal;
            this.skinButton4.DownBack = null;
            this.skinButton4.Location = new System.Drawing.Point(15, 244);
            this.skinButton4.MouseBack = null;
            this.skinButton4.Name = "skinButton4";
            this.skinButton4.NormlBack = null;
            this.skinButton4.Size = new System.Drawing.Size(75, 23);
            this.skinButton4.TabIndex = 4;
            this.skinButton4.Text = "向前调";
            this.skinButton4.UseVisualStyleBackColor = false;
            this.skinButton4.Click += new System.EventHandler(this.skinButton4_Click);
            // 
            // skinButton3
            // 
            this.skinButton3.BackColor = System.Drawing.Color.Transparent;
            this.skinButton3.ControlState = ControlState.Normal;
            this.skinButton3.DownBack = null;
            this.skinButton3.Location = new System.Drawing.Point(6, 172);
            this.skinButton3.MouseBack = null;
            this.skinButton3.Name = "skinButton3";
            this.skinButton3.NormlBack = null;
            this.skinButton3.Size = new System.Drawing.Size(75, 23);
            this.skinButton3.TabIndex = 3;
            this.skinButton3.Text = "删除当前图";
            this.skinButton3.UseVisualStyleBackColor = false;
            this.skinButton3.Click += new System.EventHandler(this.skinButton3_Click);
            // 
            // skinButton2
            // 
            this.skinButton2.BackColor = System.Drawing.Color.Transparent;
            this.skinButton2.ControlState = ControlState.Normal;
            this.skinButton2.DownBack = null;
            this.skinButton2.Location = new System.Drawing.Point(120, 172);
            this.skinButton2.MouseBack = null;
            this.skinButton2.Name = "skinButton2";
            this.skinButton2.NormlBack = null;
            this.skinButton2.Size = new System.Drawing.Size(56, 23);
            this.skinButton2.TabIndex = 2;
            this.skinButton2.Text = "保存";
            this.skinButton2.UseVisualStyleBackColor = false;
            this.skinButton2.Click += new System.EventHandler(this.skinButton2_Click);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Top;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(3, 17);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(176, 149);
            this.propertyGrid1.TabIndex = 1;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.piclist);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(618, 450);
            this.panel1.TabIndex = 2;
            // 
            // piclist
            // 
            this.piclist.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.piclist.AllowDrop = true;
            this.piclist.CausesValidation = false;
            this.piclist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.piclist.GridLines = true;
            this.piclist.HideSelection = false;
            this.piclist.HoverSelection = true;
            this.piclist.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.piclist.LargeImageList = this.imageList1;
            this.piclist.Location = new System.Drawing.Point(0, 0);
            this.piclist.MultiSelect = false;
            this.piclist.Name = "piclist";
            this.piclist.ShowGroups = false;
            this.piclist.Size = new System.Drawing.Size(618, 450);
            this.piclist.TabIndex = 0;
            this.piclist.UseCompatibleStateImageBehavior = false;
            this.piclist.Click += new System.EventHandler(this.piclist_Click);
            // 
            // pic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.skinPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "pic";
            this.Text = "pic";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.pic_Paint);
            this.skinPanel1.ResumeLayout(false);
            this.picedit.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private SkinPanel skinPanel1;
        private SkinGroupBox picedit;
        private PropertyGrid propertyGrid1;
        private SkinButton skinButton1;
        private System.Windows.Forms.ImageList imageList1;
        private SkinButton skinButton2;
        private SkinButton skinButton3;
        private SkinButton skinButton5;
        private SkinButton skinButton4;
        private SkinButton skinButton7;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListView piclist;
        private SkinButton skinButton6;
        private SkinButton skinButton8;
    }
}
