namespace WindowsFormsApp1
{
    partial class wificmd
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(wificmd));
            this.skinCaptionPanel1 = new CCWin.SkinControl.SkinCaptionPanel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.skinCaptionPanel2 = new CCWin.SkinControl.SkinCaptionPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.pingip = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.serip = new System.Windows.Forms.ComboBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.skinCaptionPanel3 = new CCWin.SkinControl.SkinCaptionPanel();
            this.button6 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.send = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.recv = new System.Windows.Forms.TextBox();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.skinCaptionPanel4 = new CCWin.SkinControl.SkinCaptionPanel();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.button7 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.skinCaptionPanel1.SuspendLayout();
            this.skinCaptionPanel2.SuspendLayout();
            this.skinCaptionPanel3.SuspendLayout();
            this.skinCaptionPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // skinCaptionPanel1
            // 
            this.skinCaptionPanel1.CaptionFont = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.skinCaptionPanel1.Controls.Add(this.textBox1);
            this.skinCaptionPanel1.Location = new System.Drawing.Point(12, 12);
            this.skinCaptionPanel1.Name = "skinCaptionPanel1";
            this.skinCaptionPanel1.ShowBorder = true;
            this.skinCaptionPanel1.Size = new System.Drawing.Size(224, 124);
            this.skinCaptionPanel1.TabIndex = 1;
            this.skinCaptionPanel1.Text = "第一步：建立TF卡密码文件";
            // 
            // textBox1
            // 
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(1, 27);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(218, 92);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "在TF卡根目录建立wifi密码文件：wifipwd.cfg\r\n该文件为文本文件，\r\n第一行书写wifi的热点名称;\r\n第二行书写wifi密码\r\n插入wifi串口屏后，启动，\r\n连接成功后会显示串口屏ip\r\n";
            // 
            // skinCaptionPanel2
            // 
            this.skinCaptionPanel2.CaptionFont = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.skinCaptionPanel2.Controls.Add(this.button1);
            this.skinCaptionPanel2.Controls.Add(this.pingip);
            this.skinCaptionPanel2.Controls.Add(this.label2);
            this.skinCaptionPanel2.Controls.Add(this.label1);
            this.skinCaptionPanel2.Controls.Add(this.serip);
            this.skinCaptionPanel2.Controls.Add(this.textBox2);
            this.skinCaptionPanel2.Location = new System.Drawing.Point(13, 236);
            this.skinCaptionPanel2.Name = "skinCaptionPanel2";
            this.skinCaptionPanel2.ShowBorder = true;
            this.skinCaptionPanel2.Size = new System.Drawing.Size(223, 129);
            this.skinCaptionPanel2.TabIndex = 2;
            this.skinCaptionPanel2.Text = "第三步：连接屏幕";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(143, 101);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 5;
            this.button1.Text = "连接";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // pingip
            // 
            this.pingip.Location = new System.Drawing.Point(76, 74);
            this.pingip.Name = "pingip";
            this.pingip.Size = new System.Drawing.Size(142, 21);
            this.pingip.TabIndex = 4;
            this.pingip.Text = "192.168.8.101";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "屏端IP:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "电脑端IP:";
            // 
            // serip
            // 
            this.serip.FormattingEnabled = true;
            this.serip.Location = new System.Drawing.Point(76, 50);
            this.serip.Name = "serip";
            this.serip.Size = new System.Drawing.Size(142, 20);
            this.serip.TabIndex = 1;
            // 
            // textBox2
            // 
            this.textBox2.Enabled = false;
            this.textBox2.Location = new System.Drawing.Point(1, 27);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(217, 21);
            this.textBox2.TabIndex = 0;
            this.textBox2.Text = "通过wifi连接屏幕";
            // 
            // skinCaptionPanel3
            // 
            this.skinCaptionPanel3.CaptionFont = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.skinCaptionPanel3.Controls.Add(this.button6);
            this.skinCaptionPanel3.Controls.Add(this.button2);
            this.skinCaptionPanel3.Controls.Add(this.send);
            this.skinCaptionPanel3.Controls.Add(this.label4);
            this.skinCaptionPanel3.Controls.Add(this.label3);
            this.skinCaptionPanel3.Controls.Add(this.recv);
            this.skinCaptionPanel3.Location = new System.Drawing.Point(242, 12);
            this.skinCaptionPanel3.Name = "skinCaptionPanel3";
            this.skinCaptionPanel3.ShowBorder = true;
            this.skinCaptionPanel3.Size = new System.Drawing.Size(612, 353);
            this.skinCaptionPanel3.TabIndex = 6;
            this.skinCaptionPanel3.Text = "发送和接收信息：";
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(534, 259);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(66, 30);
            this.button6.TabIndex = 13;
            this.button6.Text = "清空接收";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(546, 315);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(54, 30);
            this.button2.TabIndex = 12;
            this.button2.Text = "发送";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // send
            // 
            this.send.Location = new System.Drawing.Point(7, 275);
            this.send.Multiline = true;
            this.send.Name = "send";
            this.send.Size = new System.Drawing.Size(525, 70);
            this.send.TabIndex = 11;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 260);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 10;
            this.label4.Text = "发送端：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 9;
            this.label3.Text = "接收端：";
            // 
            // recv
            // 
            this.recv.Location = new System.Drawing.Point(7, 39);
            this.recv.Multiline = true;
            this.recv.Name = "recv";
            this.recv.Size = new System.Drawing.Size(593, 215);
            this.recv.TabIndex = 8;
            this.recv.Text = "重要提示：\r\n1、屏端应该启动了ROM下载界面，显示的存储器MAP对应图每行对应1M存储空间，下载完成后，会自动重启屏；\r\n2、当wifi信息不稳定时，可能存在未下载完成的情况，此时也会自动重启屏，可根据实际情况重新下载；\r\n3、当没有tf卡时，可以使用savewifi语句完成wifi连接，详细参见savewifi语句的说明书。\r\n";
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(544, 373);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(89, 30);
            this.button4.TabIndex = 14;
            this.button4.Text = "同步固件";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(372, 373);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(89, 30);
            this.button3.TabIndex = 13;
            this.button3.Text = "同步ROM数据";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(143, 52);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(75, 23);
            this.button5.TabIndex = 6;
            this.button5.Text = "启动server";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // skinCaptionPanel4
            // 
            this.skinCaptionPanel4.CaptionFont = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.skinCaptionPanel4.Controls.Add(this.button5);
            this.skinCaptionPanel4.Controls.Add(this.textBox3);
            this.skinCaptionPanel4.Location = new System.Drawing.Point(13, 142);
            this.skinCaptionPanel4.Name = "skinCaptionPanel4";
            this.skinCaptionPanel4.ShowBorder = true;
            this.skinCaptionPanel4.Size = new System.Drawing.Size(223, 88);
            this.skinCaptionPanel4.TabIndex = 22;
            this.skinCaptionPanel4.Text = "第二步：启动本机Server";
            // 
            // textBox3
            // 
            this.textBox3.Enabled = false;
            this.textBox3.Location = new System.Drawing.Point(1, 27);
            this.textBox3.Multiline = true;
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(217, 19);
            this.textBox3.TabIndex = 0;
            this.textBox3.Text = "本机Server是方便串口屏下载ROM数据";
            // 
            // button7
            // 
            this.button7.Location = new System.Drawing.Point(639, 373);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(135, 30);
            this.button7.TabIndex = 23;
            this.button7.Text = "同步固件(TF卡缓存)";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.button7_Click);
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(249, 373);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(117, 30);
            this.button8.TabIndex = 24;
            this.button8.Text = "比对式同步ROM数据";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new System.EventHandler(this.button8_Click);
            // 
            // wificmd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(866, 423);
            this.Controls.Add(this.button8);
            this.Controls.Add(this.button7);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.skinCaptionPanel4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.skinCaptionPanel3);
            this.Controls.Add(this.skinCaptionPanel2);
            this.Controls.Add(this.skinCaptionPanel1);
            this.MaximizeBox = false;
            this.Name = "wificmd";
            this.Text = resources.GetString("$this.Text");
            this.Load += new System.EventHandler(this.wificmd_Load);
            this.skinCaptionPanel1.ResumeLayout(false);
            this.skinCaptionPanel1.PerformLayout();
            this.skinCaptionPanel2.ResumeLayout(false);
            this.skinCaptionPanel2.PerformLayout();
            this.skinCaptionPanel3.ResumeLayout(false);
            this.skinCaptionPanel3.PerformLayout();
            this.skinCaptionPanel4.ResumeLayout(false);
            this.skinCaptionPanel4.PerformLayout();
            this.ResumeLayout(false);

        }

        private CCWin.SkinControl.SkinCaptionPanel skinCaptionPanel1;
        private System.Windows.Forms.TextBox textBox1;
        private CCWin.SkinControl.SkinCaptionPanel skinCaptionPanel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox serip;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox pingip;
        private System.Windows.Forms.Label label2;
        private CCWin.SkinControl.SkinCaptionPanel skinCaptionPanel3;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.TextBox send;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox recv;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private CCWin.SkinControl.SkinCaptionPanel skinCaptionPanel4;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button button8;
    }
}
