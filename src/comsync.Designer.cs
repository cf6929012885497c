namespace WindowsFormsApp1
{
    partial class comsync
    {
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.skinCaptionPanel2 = new CCWin.SkinControl.SkinCaptionPanel();
            this.label5 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.btl = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.comnum = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.recv = new System.Windows.Forms.TextBox();
            this.button6 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.send1 = new System.Windows.Forms.Button();
            this.cmd1 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.log = new System.Windows.Forms.TextBox();
            this.button10 = new System.Windows.Forms.Button();
            this.skinCaptionPanel1 = new CCWin.SkinControl.SkinCaptionPanel();
            this.button4 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.comkey = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comid = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.send = new System.Windows.Forms.TextBox();
            this.button5 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.map = new CCWin.SkinControl.SkinCaptionPanel();
            this.label9 = new System.Windows.Forms.Label();
            this.pb1 = new System.Windows.Forms.PictureBox();
            this.send2 = new System.Windows.Forms.Button();
            this.cmd2 = new System.Windows.Forms.TextBox();
            this.send4 = new System.Windows.Forms.Button();
            this.cmd4 = new System.Windows.Forms.TextBox();
            this.send3 = new System.Windows.Forms.Button();
            this.cmd3 = new System.Windows.Forms.TextBox();
            this.send8 = new System.Windows.Forms.Button();
            this.cmd8 = new System.Windows.Forms.TextBox();
            this.send7 = new System.Windows.Forms.Button();
            this.cmd7 = new System.Windows.Forms.TextBox();
            this.send6 = new System.Windows.Forms.Button();
            this.cmd6 = new System.Windows.Forms.TextBox();
            this.send5 = new System.Windows.Forms.Button();
            this.cmd5 = new System.Windows.Forms.TextBox();
            this.send10 = new System.Windows.Forms.Button();
            this.cmd10 = new System.Windows.Forms.TextBox();
            this.send9 = new System.Windows.Forms.Button();
            this.cmd9 = new System.Windows.Forms.TextBox();
            this.send15 = new System.Windows.Forms.Button();
            this.cmd15 = new System.Windows.Forms.TextBox();
            this.send14 = new System.Windows.Forms.Button();
            this.cmd14 = new System.Windows.Forms.TextBox();
            this.send13 = new System.Windows.Forms.Button();
            this.cmd13 = new System.Windows.Forms.TextBox();
            this.send12 = new System.Windows.Forms.Button();
            this.cmd12 = new System.Windows.Forms.TextBox();
            this.send11 = new System.Windows.Forms.Button();
            this.cmd11 = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.skinCaptionPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.skinCaptionPanel1.SuspendLayout();
            this.map.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panel1.Controls.Add(this.skinCaptionPanel2);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.recv);
            this.panel1.Controls.Add(this.button6);
            this.panel1.Controls.Add(this.button8);
            this.panel1.Controls.Add(this.button7);
            this.panel1.Location = new System.Drawing.Point(12, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(389, 446);
            this.panel1.TabIndex = 24;
            // 
            // skinCaptionPanel2
            // 
            this.skinCaptionPanel2.CaptionFont = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.skinCaptionPanel2.Controls.Add(this.label5);
            this.skinCaptionPanel2.Controls.Add(this.button2);
            this.skinCaptionPanel2.Controls.Add(this.btl);
            this.skinCaptionPanel2.Controls.Add(this.label4);
            this.skinCaptionPanel2.Controls.Add(this.comnum);
            this.skinCaptionPanel2.Controls.Add(this.label3);
            this.skinCaptionPanel2.Location = new System.Drawing.Point(20, 9);
            this.skinCaptionPanel2.Margin = new System.Windows.Forms.Padding(20);
            this.skinCaptionPanel2.Name = "skinCaptionPanel2";
            this.skinCaptionPanel2.ShowBorder = true;
            this.skinCaptionPanel2.Size = new System.Drawing.Size(347, 127);
            this.skinCaptionPanel2.TabIndex = 13;
            this.skinCaptionPanel2.Text = "硬件连接：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(17, 95);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 5;
            this.label5.Text = "label5";
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(196, 26);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(103, 57);
            this.button2.TabIndex = 4;
            this.button2.Tag = "0";
            this.button2.Text = "连接";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btl
            // 
            this.btl.FormattingEnabled = true;
            this.btl.Items.AddRange(new object[] {
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "76800",
            "115200",
            "460800"});
            this.btl.Location = new System.Drawing.Point(62, 57);
            this.btl.Name = "btl";
            this.btl.Size = new System.Drawing.Size(92, 20);
            this.btl.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 2;
            this.label4.Text = "波特率：";
            // 
            // comnum
            // 
            this.comnum.FormattingEnabled = true;
            this.comnum.Location = new System.Drawing.Point(62, 29);
            this.comnum.Name = "comnum";
            this.comnum.Size = new System.Drawing.Size(92, 20);
            this.comnum.TabIndex = 1;
            this.comnum.SelectedIndexChanged += new System.EventHandler(this.comnum_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "串口：";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 152);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(35, 12);
            this.label7.TabIndex = 16;
            this.label7.Text = "接收:";
            // 
            // recv
            // 
            this.recv.Location = new System.Drawing.Point(20, 175);
            this.recv.Multiline = true;
            this.recv.Name = "recv";
            this.recv.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.recv.Size = new System.Drawing.Size(347, 219);
            this.recv.TabIndex = 15;
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(20, 417);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(87, 23);
            this.button6.TabIndex = 19;
            this.button6.Text = "同步ROM数据";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(122, 417);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(75, 23);
            this.button8.TabIndex = 23;
            this.button8.Text = "固件升级";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new System.EventHandler(this.button8_Click);
            // 
            // button7
            // 
            this.button7.Enabled = false;
            this.button7.Location = new System.Drawing.Point(277, 417);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(75, 23);
            this.button7.TabIndex = 21;
            this.button7.Text = "强行停止";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.button7_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.send15);
            this.panel2.Controls.Add(this.cmd15);
            this.panel2.Controls.Add(this.send14);
            this.panel2.Controls.Add(this.cmd14);
            this.panel2.Controls.Add(this.send13);
            this.panel2.Controls.Add(this.cmd13);
            this.panel2.Controls.Add(this.send12);
            this.panel2.Controls.Add(this.cmd12);
            this.panel2.Controls.Add(this.send11);
            this.panel2.Controls.Add(this.cmd11);
            this.panel2.Controls.Add(this.send10);
            this.panel2.Controls.Add(this.cmd10);
            this.panel2.Controls.Add(this.send9);
            this.panel2.Controls.Add(this.cmd9);
            this.panel2.Controls.Add(this.send8);
            this.panel2.Controls.Add(this.cmd8);
            this.panel2.Controls.Add(this.send7);
            this.panel2.Controls.Add(this.cmd7);
            this.panel2.Controls.Add(this.send6);
            this.panel2.Controls.Add(this.cmd6);
            this.panel2.Controls.Add(this.send5);
            this.panel2.Controls.Add(this.cmd5);
            this.panel2.Controls.Add(this.send4);
            this.panel2.Controls.Add(this.cmd4);
            this.panel2.Controls.Add(this.send3);
            this.panel2.Controls.Add(this.cmd3);
            this.panel2.Controls.Add(this.send2);
            this.panel2.Controls.Add(this.cmd2);
            this.panel2.Controls.Add(this.send1);
            this.panel2.Controls.Add(this.cmd1);
            this.panel2.Controls.Add(this.label11);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Controls.Add(this.log);
            this.panel2.Controls.Add(this.button10);
            this.panel2.Controls.Add(this.skinCaptionPanel1);
            this.panel2.Controls.Add(this.send);
            this.panel2.Controls.Add(this.button5);
            this.panel2.Controls.Add(this.button9);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Location = new System.Drawing.Point(419, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(586, 446);
            this.panel2.TabIndex = 25;
            // 
            // send1
            // 
            this.send1.Location = new System.Drawing.Point(524, 35);
            this.send1.Name = "send1";
            this.send1.Size = new System.Drawing.Size(47, 23);
            this.send1.TabIndex = 30;
            this.send1.Text = "1";
            this.send1.UseVisualStyleBackColor = true;
            this.send1.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd1
            // 
            this.cmd1.Location = new System.Drawing.Point(381, 35);
            this.cmd1.Name = "cmd1";
            this.cmd1.Size = new System.Drawing.Size(137, 21);
            this.cmd1.TabIndex = 29;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(523, 13);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(29, 12);
            this.label11.TabIndex = 28;
            this.label11.Text = "发送";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(399, 13);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 27;
            this.label10.Text = "自定义命令";
            // 
            // log
            // 
            this.log.Location = new System.Drawing.Point(41, 191);
            this.log.Multiline = true;
            this.log.Name = "log";
            this.log.Size = new System.Drawing.Size(284, 197);
            this.log.TabIndex = 26;
            this.log.Visible = false;
            // 
            // button10
            // 
            this.button10.Location = new System.Drawing.Point(50, 419);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(75, 23);
            this.button10.TabIndex = 25;
            this.button10.Text = "清空接收区";
            this.button10.UseVisualStyleBackColor = true;
            this.button10.Click += new System.EventHandler(this.button10_Click);
            // 
            // skinCaptionPanel1
            // 
            this.skinCaptionPanel1.CaptionFont = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.skinCaptionPanel1.Controls.Add(this.button4);
            this.skinCaptionPanel1.Controls.Add(this.button1);
            this.skinCaptionPanel1.Controls.Add(this.comkey);
            this.skinCaptionPanel1.Controls.Add(this.label2);
            this.skinCaptionPanel1.Controls.Add(this.comid);
            this.skinCaptionPanel1.Controls.Add(this.label1);
            this.skinCaptionPanel1.Controls.Add(this.button3);
            this.skinCaptionPanel1.Location = new System.Drawing.Point(18, 9);
            this.skinCaptionPanel1.Name = "skinCaptionPanel1";
            this.skinCaptionPanel1.ShowBorder = true;
            this.skinCaptionPanel1.Size = new System.Drawing.Size(347, 127);
            this.skinCaptionPanel1.TabIndex = 11;
            this.skinCaptionPanel1.Text = "企业量产：";
            this.skinCaptionPanel1.Visible = false;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(16, 99);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 5;
            this.button4.Tag = "0";
            this.button4.Text = "显示明码";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(97, 99);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "查看授权";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // comkey
            // 
            this.comkey.Location = new System.Drawing.Point(48, 63);
            this.comkey.Name = "comkey";
            this.comkey.Size = new System.Drawing.Size(258, 21);
            this.comkey.TabIndex = 3;
            this.comkey.UseSystemPasswordChar = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "COMKEY:";
            // 
            // comid
            // 
            this.comid.Location = new System.Drawing.Point(48, 30);
            this.comid.Name = "comid";
            this.comid.Size = new System.Drawing.Size(258, 21);
            this.comid.TabIndex = 1;
            this.comid.UseSystemPasswordChar = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "COMID：";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(231, 99);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 17;
            this.button3.Text = "写证书";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // send
            // 
            this.send.Location = new System.Drawing.Point(18, 167);
            this.send.Multiline = true;
            this.send.Name = "send";
            this.send.Size = new System.Drawing.Size(347, 243);
            this.send.TabIndex = 12;
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(306, 419);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(75, 23);
            this.button5.TabIndex = 18;
            this.button5.Text = "发送";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(203, 419);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(75, 23);
            this.button9.TabIndex = 24;
            this.button9.Text = "获取校验";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Visible = false;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 152);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 12);
            this.label6.TabIndex = 14;
            this.label6.Text = "发送";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(10, 461);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(575, 12);
            this.label8.TabIndex = 22;
            this.label8.Text = "(当页面程序中有串口高频输出时，可能会对更新操作造成误判，请选择无输出的页面进行同步或升级操作）";
            // 
            // map
            // 
            this.map.CaptionFont = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.map.Controls.Add(this.label9);
            this.map.Controls.Add(this.pb1);
            this.map.Location = new System.Drawing.Point(12, 483);
            this.map.Name = "map";
            this.map.ShowBorder = true;
            this.map.Size = new System.Drawing.Size(700, 161);
            this.map.TabIndex = 20;
            this.map.Text = "同步ROM数据的存储状态图";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label9.Location = new System.Drawing.Point(65, 35);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(56, 112);
            this.label9.TabIndex = 1;
            this.label9.Text = "00M~01M\r\n02M~03M\r\n04M~05M\r\n06M~07M\r\n08M~09M\r\n10M~11M\r\n12M~13M\r\n14M~15M";
            // 
            // pb1
            // 
            this.pb1.Location = new System.Drawing.Point(127, 30);
            this.pb1.Name = "pb1";
            this.pb1.Size = new System.Drawing.Size(512, 126);
            this.pb1.TabIndex = 0;
            this.pb1.TabStop = false;
            // 
            // send2
            // 
            this.send2.Location = new System.Drawing.Point(524, 61);
            this.send2.Name = "send2";
            this.send2.Size = new System.Drawing.Size(47, 23);
            this.send2.TabIndex = 32;
            this.send2.Text = "2";
            this.send2.UseVisualStyleBackColor = true;
            this.send2.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd2
            // 
            this.cmd2.Location = new System.Drawing.Point(381, 61);
            this.cmd2.Name = "cmd2";
            this.cmd2.Size = new System.Drawing.Size(137, 21);
            this.cmd2.TabIndex = 31;
            // 
            // send4
            // 
            this.send4.Location = new System.Drawing.Point(524, 114);
            this.send4.Name = "send4";
            this.send4.Size = new System.Drawing.Size(47, 23);
            this.send4.TabIndex = 36;
            this.send4.Text = "4";
            this.send4.UseVisualStyleBackColor = true;
            this.send4.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd4
            // 
            this.cmd4.Location = new System.Drawing.Point(381, 114);
            this.cmd4.Name = "cmd4";
            this.cmd4.Size = new System.Drawing.Size(137, 21);
            this.cmd4.TabIndex = 35;
            // 
            // send3
            // 
            this.send3.Location = new System.Drawing.Point(524, 88);
            this.send3.Name = "send3";
            this.send3.Size = new System.Drawing.Size(47, 23);
            this.send3.TabIndex = 34;
            this.send3.Text = "3";
            this.send3.UseVisualStyleBackColor = true;
            this.send3.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd3
            // 
            this.cmd3.Location = new System.Drawing.Point(381, 88);
            this.cmd3.Name = "cmd3";
            this.cmd3.Size = new System.Drawing.Size(137, 21);
            this.cmd3.TabIndex = 33;
            // 
            // send8
            // 
            this.send8.Location = new System.Drawing.Point(524, 222);
            this.send8.Name = "send8";
            this.send8.Size = new System.Drawing.Size(47, 23);
            this.send8.TabIndex = 44;
            this.send8.Text = "8";
            this.send8.UseVisualStyleBackColor = true;
            this.send8.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd8
            // 
            this.cmd8.Location = new System.Drawing.Point(381, 222);
            this.cmd8.Name = "cmd8";
            this.cmd8.Size = new System.Drawing.Size(137, 21);
            this.cmd8.TabIndex = 43;
            // 
            // send7
            // 
            this.send7.Location = new System.Drawing.Point(524, 196);
            this.send7.Name = "send7";
            this.send7.Size = new System.Drawing.Size(47, 23);
            this.send7.TabIndex = 42;
            this.send7.Text = "7";
            this.send7.UseVisualStyleBackColor = true;
            this.send7.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd7
            // 
            this.cmd7.Location = new System.Drawing.Point(381, 196);
            this.cmd7.Name = "cmd7";
            this.cmd7.Size = new System.Drawing.Size(137, 21);
            this.cmd7.TabIndex = 41;
            // 
            // send6
            // 
            this.send6.Location = new System.Drawing.Point(524, 169);
            this.send6.Name = "send6";
            this.send6.Size = new System.Drawing.Size(47, 23);
            this.send6.TabIndex = 40;
            this.send6.Text = "6";
            this.send6.UseVisualStyleBackColor = true;
            this.send6.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd6
            // 
            this.cmd6.Location = new System.Drawing.Point(381, 169);
            this.cmd6.Name = "cmd6";
            this.cmd6.Size = new System.Drawing.Size(137, 21);
            this.cmd6.TabIndex = 39;
            // 
            // send5
            // 
            this.send5.Location = new System.Drawing.Point(524, 143);
            this.send5.Name = "send5";
            this.send5.Size = new System.Drawing.Size(47, 23);
            this.send5.TabIndex = 38;
            this.send5.Text = "5";
            this.send5.UseVisualStyleBackColor = true;
            this.send5.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd5
            // 
            this.cmd5.Location = new System.Drawing.Point(381, 143);
            this.cmd5.Name = "cmd5";
            this.cmd5.Size = new System.Drawing.Size(137, 21);
            this.cmd5.TabIndex = 37;
            // 
            // send10
            // 
            this.send10.Location = new System.Drawing.Point(524, 277);
            this.send10.Name = "send10";
            this.send10.Size = new System.Drawing.Size(47, 23);
            this.send10.TabIndex = 48;
            this.send10.Text = "10";
            this.send10.UseVisualStyleBackColor = true;
            this.send10.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd10
            // 
            this.cmd10.Location = new System.Drawing.Point(381, 277);
            this.cmd10.Name = "cmd10";
            this.cmd10.Size = new System.Drawing.Size(137, 21);
            this.cmd10.TabIndex = 47;
            // 
            // send9
            // 
            this.send9.Location = new System.Drawing.Point(524, 251);
            this.send9.Name = "send9";
            this.send9.Size = new System.Drawing.Size(47, 23);
            this.send9.TabIndex = 46;
            this.send9.Text = "9";
            this.send9.UseVisualStyleBackColor = true;
            this.send9.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd9
            // 
            this.cmd9.Location = new System.Drawing.Point(381, 251);
            this.cmd9.Name = "cmd9";
            this.cmd9.Size = new System.Drawing.Size(137, 21);
            this.cmd9.TabIndex = 45;
            // 
            // send15
            // 
            this.send15.Location = new System.Drawing.Point(524, 412);
            this.send15.Name = "send15";
            this.send15.Size = new System.Drawing.Size(47, 23);
            this.send15.TabIndex = 58;
            this.send15.Text = "15";
            this.send15.UseVisualStyleBackColor = true;
            this.send15.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd15
            // 
            this.cmd15.Location = new System.Drawing.Point(381, 412);
            this.cmd15.Name = "cmd15";
            this.cmd15.Size = new System.Drawing.Size(137, 21);
            this.cmd15.TabIndex = 57;
            // 
            // send14
            // 
            this.send14.Location = new System.Drawing.Point(524, 383);
            this.send14.Name = "send14";
            this.send14.Size = new System.Drawing.Size(47, 23);
            this.send14.TabIndex = 56;
            this.send14.Text = "14";
            this.send14.UseVisualStyleBackColor = true;
            this.send14.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd14
            // 
            this.cmd14.Location = new System.Drawing.Point(381, 383);
            this.cmd14.Name = "cmd14";
            this.cmd14.Size = new System.Drawing.Size(137, 21);
            this.cmd14.TabIndex = 55;
            // 
            // send13
            // 
            this.send13.Location = new System.Drawing.Point(524, 357);
            this.send13.Name = "send13";
            this.send13.Size = new System.Drawing.Size(47, 23);
            this.send13.TabIndex = 54;
            this.send13.Text = "13";
            this.send13.UseVisualStyleBackColor = true;
            this.send13.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd13
            // 
            this.cmd13.Location = new System.Drawing.Point(381, 357);
            this.cmd13.Name = "cmd13";
            this.cmd13.Size = new System.Drawing.Size(137, 21);
            this.cmd13.TabIndex = 53;
            // 
            // send12
            // 
            this.send12.Location = new System.Drawing.Point(524, 330);
            this.send12.Name = "send12";
            this.send12.Size = new System.Drawing.Size(47, 23);
            this.send12.TabIndex = 52;
            this.send12.Text = "12";
            this.send12.UseVisualStyleBackColor = true;
            this.send12.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd12
            // 
            this.cmd12.Location = new System.Drawing.Point(381, 330);
            this.cmd12.Name = "cmd12";
            this.cmd12.Size = new System.Drawing.Size(137, 21);
            this.cmd12.TabIndex = 51;
            // 
            // send11
            // 
            this.send11.Location = new System.Drawing.Point(524, 304);
            this.send11.Name = "send11";
            this.send11.Size = new System.Drawing.Size(47, 23);
            this.send11.TabIndex = 50;
            this.send11.Text = "11";
            this.send11.UseVisualStyleBackColor = true;
            this.send11.Click += new System.EventHandler(this.send1_Click);
            // 
            // cmd11
            // 
            this.cmd11.Location = new System.Drawing.Point(381, 304);
            this.cmd11.Name = "cmd11";
            this.cmd11.Size = new System.Drawing.Size(137, 21);
            this.cmd11.TabIndex = 49;
            // 
            // comsync
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1015, 656);
            this.Controls.Add(this.map);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "comsync";
            this.Text = "串口通信";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.comsync_FormClosed);
            this.Load += new System.EventHandler(this.comsync_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.skinCaptionPanel2.ResumeLayout(false);
            this.skinCaptionPanel2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.skinCaptionPanel1.ResumeLayout(false);
            this.skinCaptionPanel1.PerformLayout();
            this.map.ResumeLayout(false);
            this.map.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panel1;
        private CCWin.SkinControl.SkinCaptionPanel skinCaptionPanel2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ComboBox btl;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comnum;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox recv;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox log;
        private System.Windows.Forms.Button button10;
        private CCWin.SkinControl.SkinCaptionPanel skinCaptionPanel1;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox comkey;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox comid;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.TextBox send;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private CCWin.SkinControl.SkinCaptionPanel map;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.PictureBox pb1;
        private System.Windows.Forms.Button send1;
        private System.Windows.Forms.TextBox cmd1;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button send10;
        private System.Windows.Forms.TextBox cmd10;
        private System.Windows.Forms.Button send9;
        private System.Windows.Forms.TextBox cmd9;
        private System.Windows.Forms.Button send8;
        private System.Windows.Forms.TextBox cmd8;
        private System.Windows.Forms.Button send7;
        private System.Windows.Forms.TextBox cmd7;
        private System.Windows.Forms.Button send6;
        private System.Windows.Forms.TextBox cmd6;
        private System.Windows.Forms.Button send5;
        private System.Windows.Forms.TextBox cmd5;
        private System.Windows.Forms.Button send4;
        private System.Windows.Forms.TextBox cmd4;
        private System.Windows.Forms.Button send3;
        private System.Windows.Forms.TextBox cmd3;
        private System.Windows.Forms.Button send2;
        private System.Windows.Forms.TextBox cmd2;
        private System.Windows.Forms.Button send15;
        private System.Windows.Forms.TextBox cmd15;
        private System.Windows.Forms.Button send14;
        private System.Windows.Forms.TextBox cmd14;
        private System.Windows.Forms.Button send13;
        private System.Windows.Forms.TextBox cmd13;
        private System.Windows.Forms.Button send12;
        private System.Windows.Forms.TextBox cmd12;
        private System.Windows.Forms.Button send11;
        private System.Windows.Forms.TextBox cmd11;
    }
}
