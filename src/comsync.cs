/*
 * Drives a serial link to a device from a form. It opens a SerialPort using the chosen port and
 * baud rate, shows the text it receives, and sends typed or preset commands. It also runs two
 * sector-by-sector transfers through syncrom: ROM data sync and firmware upgrade. Received bytes
 * arrive on the port's own thread and are queued to the UI thread by AddContent, where the shared
 * status field picks the parser for each chunk. The long operations run on the UI thread: they set
 * a positive status, send a command, then spin in comdelay until a parser sets status to zero or
 * below or the time runs out. Settings and the fifteen preset commands are read from comsync.ini
 * on load and written back on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    public partial class comsync : Form
    {
        /// <summary>
        /// Settings object with keys comid, comkey, com, btl and cmd1 to cmd15; filled on Load and
        /// written back in comsync_FormClosed.
        /// </summary>
        public JObject ini = null;
        /// <summary>
        /// Read only in comsync_Load, where 1 shows skinCaptionPanel1 and any other value hides it.
        /// </summary>
        public int vimode = 0;    //0,=1企业量产使用
        private SerialPort ComDevice = new SerialPort();            // 创建串口类
        /// <summary>
        /// Stage of the current exchange: 1 waits for an [S03:...] reply, 2 collects "="-framed
        /// text, 3 waits for [UPS:n], 4 waits for [UPx:n], and 5 collects one line. Parsers end a
        /// wait by setting a negative value (-2 to -5) or 0 for a mismatch; comdelay loops while it
        /// is above 0.
        /// </summary>
        private int status = 0;
        /// <summary>
        /// Set to 1 by termination. While it is 1, comdelay forces status to 0. stopsync and the
        /// end of the ROM sync set it back to 0.
        /// </summary>
        public int isbreak = 0;
        /// <summary>
        /// Reply buffer filled by AddContent in stages 2 and 5. It is handed to syncrom.LoadData in
        /// stage 2, and read by button6 and button8 after asendstr.
        /// </summary>
        private string rstr;
        /// <summary>
        /// Holds the per-sector state array st, the current sector dqpg, the CRCs and the file data
        /// used by both transfers.
        /// </summary>
        public syncrom syncrom;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// vimode keeps its default 0 here, so the production panel stays hidden on Load.
        /// </summary>
        public comsync()
        {
            InitializeComponent();
            ComDevice.DataReceived += new SerialDataReceivedEventHandler(Com_DataReceived);    // 连接数据接收事件
            syncrom = new syncrom();
        }

        /// <summary>
        /// mode is stored before InitializeComponent, and comsync_Load reads it later.
        /// </summary>
        public comsync(int mode)
        {
            vimode = mode;
            InitializeComponent();
            ComDevice.DataReceived += new SerialDataReceivedEventHandler(Com_DataReceived);    // 连接数据接收事件
            syncrom = new syncrom();
        }

        /// <summary>
        /// Runs once when the form first loads. It fills the controls from comsync.ini and draws
        /// the initial sector map. Controls.Find is recursive because the cmd boxes sit inside
        /// panel2, not directly on the form.
        /// </summary>
        private void comsync_Load(object sender, EventArgs e)
        {
            label5.Text = "";
            ini = tool.LoadJsonFromFile("comsync.ini");
            // A file without "comid" is treated as absent, and the whole object is replaced by
            // defaults (baud 115200, empty commands). Any other keys read from the file are
            // dropped.
            if (ini["comid"] == null)
            {
                ini = new JObject { ["comid"] = "", ["comkey"] = "", ["com"] = "", ["btl"] = "115200" };
                for (int i = 1; i < 16; i++)
                {
                    ini["cmd" + i.ToString()] = "";
                }
            }
            for (int i = 1; i < 16; i++)
            {
                string cname = "cmd" + i.ToString();
                TextBox control = this.Controls.Find(cname, true).FirstOrDefault() as TextBox;
                if (control != null)
                {
                    control.Text = Convert.ToString(ini["cmd" + i.ToString()]);
                }
            }
            // Only ports present at load time are listed. SelectedText writes the saved port and
            // baud into the editable text, so they show even when they are not among the items.
            comnum.Items.AddRange(SerialPort.GetPortNames());
            comnum.SelectedText = Convert.ToString(ini["com"]);
            btl.SelectedText = Convert.ToString(ini["btl"]);
            comid.Text = Convert.ToString(ini["comid"]);
            comkey.Text = Convert.ToString(ini["comkey"]);
            if(vimode==1)
                skinCaptionPanel1.Visible = true;
            else
                skinCaptionPanel1.Visible = false;

            reflushmap();
        }

        /// <summary>
        /// status is set after SendData. This is still in time, because AddContent's work is queued
        /// to the UI thread and cannot run until this handler returns. The next reply chunk then
        /// goes to work1.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)//发送验证
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("getsn(3);\r");
            SendData(data);
            status = 1;
        }



        /// <summary>
        /// Saves the fields and the fifteen commands, then raises isbreak so a comdelay loop still
        /// pumping messages ends. The port is closed only when button2.Tag shows it was opened.
        /// </summary>
        private void comsync_FormClosed(object sender, FormClosedEventArgs e)
        {
            ini["comid"] = comid.Text;
            ini["comkey"] = comkey.Text;
            ini["com"] = comnum.Text;
            ini["btl"] = btl.Text;
            for (int i = 1; i <= 15; i++)
            {
                string cname = "cmd" + i.ToString();
                TextBox control = this.Controls.Find(cname, true).FirstOrDefault() as TextBox;
                if (control != null)
                {
                    ini["cmd"+i.ToString()] = control.Text;
                }
            }
            tool.SaveJsonToFile("comsync.ini",ini);
            termination();
            if(Convert.ToString(button2.Tag)!="0")
            {
                try
                {
                    ComDevice.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "串口关闭错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }


        /// <summary>
        /// Shows in recv the text returned by tool.WgetTxt for a request carrying comid and comkey
        /// as query values.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            recv.Text = tool.WgetTxt("/pririvik/api/getcode.php?comid=" + comid.Text + "&comkey=" + comkey.Text);
        }

        /// <summary>
        /// Tag "0" means both fields are masked; each click flips the masking, the caption and the
        /// Tag together.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            if (Convert.ToString(button4.Tag) == "0")
            {
                button4.Text = "显示密码";
                comid.UseSystemPasswordChar = false;
                comkey.UseSystemPasswordChar = false;
                button4.Tag = "1";
            }
            else
            {
                button4.Text = "显示明码";
                comid.UseSystemPasswordChar = true;
                comkey.UseSystemPasswordChar = true;
                button4.Tag = "0";
            }
        }

        /// <summary>
        /// Returns true when the port is not connected, after telling the user. Every caller
        /// returns on true.
        /// </summary>
        public bool chkcom()
        {
            if (button2.Tag.ToString() == "0")
            {
                MessageBox.Show("请先连接串口。");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tag "0" means disconnected. Tag becomes "1" only after Open succeeds, so a bad port name
        /// or a non-numeric baud text leaves the form disconnected. When closing, Tag is reset even
        /// if Close throws.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (Convert.ToString(button2.Tag) == "0")
            {
                try
                {
                    ComDevice.PortName = comnum.Text;
                    ComDevice.BaudRate = Convert.ToInt32(btl.Text);
                    ComDevice.Open();
                    button2.Tag = "1";
                    button2.Text = "断开";
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "未能成功开启串口", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                try
                {
                    ComDevice.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "串口关闭错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                button2.Tag = "0";
                button2.Text = "连接";
            }
        }

        /// <summary>
        /// Reads only the bytes buffered at this moment, so one device reply can arrive over
        /// several events. AddContent and the parsers therefore accumulate text or scan all of
        /// recv.
        /// </summary>
        private void Com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            Byte[] ReceivedData = new Byte[ComDevice.BytesToRead];              //创建接收字节数组  
            ComDevice.Read(ReceivedData, 0, ReceivedData.Length);               //读取数据
            AddData(ReceivedData);
        }
        public void AddData(Byte[] data)
        {
            // Decoded with Encoding.Default, the same encoding sendstr uses for outgoing text.
            AddContent(System.Text.Encoding.Default.GetString(data));
        }
        public void addlog(string s)
        {
        }
        /// <summary>
        /// BeginInvoke moves all handling to the UI thread, so recv, rstr and status are touched
        /// only there. During a transfer these calls run inside comdelay's Application.DoEvents.
        /// Each chunk is appended to recv before dispatch, which lets work1, work3 and work4 search
        /// across chunk boundaries.
        /// </summary>
        private void AddContent(string content)
        {
            this.BeginInvoke(new MethodInvoker(() =>
            {
                recv.AppendText(content);
                addlog("R:" + content + "\r\n");
                // For a status of zero or below, the chunk is only shown.
                switch (status)
                {
                    case 1:
                        work1(content);
                        break;
                    case 2:
                        // A chunk starting with "=" restarts the reply and a chunk ending with "="
                        // completes it; one longer than "=" that does both holds the whole reply.
                        // The text between may arrive in any number of chunks.
                        if (content.Substring(0, 1) == "=")
                        {
                            rstr = content;
                            if (content.Length > 1 && content.Substring(content.Length - 1) == "=") work2();
                        }
                        else
                        {
                            if (content.Substring(content.Length - 1) == "=")
                            {
                                rstr += content;
                                work2();
                            }
                            else
                            {
                                rstr += content;
                            }
                        }
                        break;
                    // In stages 3 and 4 the chunk text is passed in only for logging; the match is
                    // made against the whole of recv.
                    case 3:
                        work3(content);
                        break;
                    case 4:
                        work4(content);
                        break;
                    // Collects until a chunk contains "\r". For example, "P1ab" then "cd\r\n" give
                    // rstr "P1abcd\r\n" and status -5, which ends asendstr's wait.
                    case 5:
                        rstr += content;
                        if (content.IndexOf("\r")>=0) status = -5;
                        break;
                }
            }));
        }

        /// <summary>
        /// Hands the framed text to syncrom.LoadData. Status -2 ends the wait in button6_Click, and
        /// recv is cleared for the sector exchange.
        /// </summary>
        public void work2()//从屏幕里读到的checkmcu(...)里的参数
        {
            syncrom.LoadData(rstr);
            status = -2;
            recv.Text = "";
        }
        /// <summary>
        /// Every [UPS:n] in recv is checked, and the last numeric match decides the result. For
        /// "[UPS:37]", Substring(5, 8-6) gives "37". If that equals syncrom.dqpg the status becomes
        /// -3, if not it becomes 0. A zero or non-numeric n leaves status unchanged.
        /// </summary>
        public void work3(string s)//等待屏幕接收下一个扇区
        {
            addlog("dowork3:" + s + ";\r\n");
            string pattern = "\\[UPS:(.*?)\\]";
            MatchCollection ms = Regex.Matches(recv.Text, pattern);
            foreach (Match m in ms)
            {
                if (m.Value != "")
                {
                    string rps = m.Value.Substring(5, m.Value.Length - 6);
                    int pg;
                    int.TryParse(rps,out pg);
                    if (pg > 0)
                    {
                        if (pg == syncrom.dqpg)
                        {
                            status = -3;
                        }
                        else
                        {
                            addlog("work3:status=0;\r\n");
                            status = 0;
                        }
                    }
                }
            }
        }
        public void work4(string s)//等待屏幕接收完成一个扇区
        {
            addlog("dowork4:" + s + ";\r\n");
            // Takes the three letters after "[" and the number after the colon. For "[UPO:37]"
            // this gives rp "UPO" and rps "37". If the number equals dqpg, "UPO" marks that sector
            // 2 (green on the map) and any other tag marks it 3 (red); both set status -4. A
            // different sector number sets status 0.
            string pattern = "\\[UP(.*?):(.*?)\\]";
            MatchCollection ms = Regex.Matches(recv.Text, pattern);
            foreach (Match m in ms)
            {
                if (m.Value != "")
                {
                    string rp = m.Value.Substring(1, 3);
                    string rps = m.Value.Substring(5, m.Value.Length-6);
                    int pg;
                    int.TryParse(rps, out pg);
                    if (pg > 0)
                    {
                        if (pg == syncrom.dqpg)
                        {
                            if (rp == "UPO")
                            {
                                syncrom.st[pg] = 2;
                            }
                            else
                            {
                                syncrom.st[pg] = 3;
                            }
                            status = -4;
                        }
                        else
                        {
                            addlog("work4:status=0;\r\n");
                            status = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles the reply to getsn(3). uid is the 16 characters after "[S03:", and phd is the
        /// two characters at index 21. A match of 22 characters or fewer is rejected as old
        /// firmware. Only a 516-character web reply is sent back, wrapped in regmcu("...").
        /// </summary>
        public void work1(string content)
        {
            string pattern = "\\[S03:(.*?)\\]";
            MatchCollection ms = Regex.Matches(recv.Text, pattern);
            foreach (Match m in ms)
            {
                if (m.Value != "")
                {
                    recv.Text = "";
                    string uid = m.Value.Substring(5, 16);
                    string phd = ""; 
                    if (m.Value.Length > 22)
                    {
                        phd = m.Value.Substring(21, 2);
                    }
                    else
                    {
                        MessageBox.Show("屏幕的固件版本太老，请升级成最新固件");
                        return;
                    }
                    send.Text = tool.WgetTxt("/pririvik/api/factinit.php?comid="+comid.Text+"&comkey="+comkey.Text+"&uid="+uid+"&phd="+phd);

                    if (send.Text.Length == 516)
                    {
                        sendstr("regmcu(\""+send.Text.Trim()+"\");\r");
                    }
                }
            }
            addlog("work1:status=0;\r\n");
            status = 0;
        }
        /// <summary>
        /// The bool from SendData is discarded; failures are reported only through its message
        /// boxes.
        /// </summary>
        public void sendstr(string str)
        {
            addlog("before Send:" + str + "\r\n");
            //数据中包含中文，需要用下面的方法。
            byte[] data = System.Text.Encoding.Default.GetBytes(str);

            SendData(data);
        }
        /// <summary>
        /// Sends the trimmed text of the send box with CRLF appended. status is left unchanged, so
        /// replies are only displayed.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)//发送
        {
            if (chkcom())
                return;

            sendstr(send.Text.Trim() +  "\r\n");
        }

        /// <summary>
        /// Returns true only when Write completes. A closed port or a write exception shows a
        /// message box and returns false.
        /// </summary>
        public bool SendData(Byte [] data)
        {
            if (ComDevice.IsOpen)
            {
                try
                {
                    addlog("Send start:\r\n");
                    ComDevice.Write(data, 0, data.Length);
                    addlog("send OK:" + data.Length.ToString() + "\r\n");
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "发送失败", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show("串口未开启", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }
        /// <summary>
        /// Waits while status is above 0, pumping messages so queued AddContent calls and the Stop
        /// button can run. It returns true only on timeout; elapsed time is measured as UTC seconds
        /// since the Unix epoch, so 5 allows just over five seconds. A stop sets status 0 and
        /// returns false, so callers test status == 0 to tell a stop from success.
        /// </summary>
        private bool comdelay(int sec)
        {
            TimeSpan t1 = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            while (status > 0)
            {
                if ((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds - t1.TotalSeconds > sec)
                {
                    send.AppendText("发送超时，发送失败！\r\n");
                    return true;
                }
                Application.DoEvents();
                if (isbreak == 1)
                {
                    addlog("comdelay:status=0;\r\n");
                    status = 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Disables send, sync and upgrade while DoEvents runs, so these handlers cannot be entered
        /// again mid-transfer; only Stop stays enabled.
        /// </summary>
        private void startsync()
        {
            button5.Enabled = false;
            button6.Enabled = false;
            button8.Enabled = false;
            button7.Enabled = true;
        }
        private void stopsync()
        {
            button5.Enabled = true;
            button6.Enabled = true;
            button8.Enabled = true;
            button7.Enabled = false;
            // A stop ends only the transfer it was pressed in.
            isbreak = 0;
        }
        /// <summary>
        /// First checks the device reply: its first two characters must equal the project's phd.
        /// The eight hex digits at index 11 are its firmware version, which may not be below
        /// syncrom.romver unless they read ffffffff. It then fetches the device's sector data
        /// through rcpg and sends each sector from GetNextPg in a two-step bup/data handshake.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)//上传ROM数据
        {
            if (chkcom())
                return;
            if (!System.IO.File.Exists("../out/rom.bin"))
            {
                MessageBox.Show("请先点击“运行”确保工程镜像文件已经生成，才能用于上传。");
                return;
            }
            log.Text = "";

            if (asendstr("sysinfo(1);") == true)
            {
                stopsync();
                return;
            }
            if (rstr.Length < 19)
            {
                stopsync();
                return;
            }
            string rphd = rstr.Substring(0, 2);
            if (DS.getds.ds["ini"]["phd"] == null) DS.getds.RepairJson();
            if (rphd != Convert.ToString(DS.getds.ds["ini"]["phd"]))
            {
                MessageBox.Show("当前连接的屏幕型号与工程型号不符，因此无法下载;若需强行下载，请先由菜单：工程->选择硬件型号 中换硬件型号。");
                stopsync();
                return;
            }
            uint rfirver = Convert.ToUInt32(rstr.Substring(11, 8), 16);
            send.AppendText("R:" + rstr);
            syncrom.GetFirVer();
            if ((rfirver != 0xffffffff)&&(rfirver<syncrom.romver))
            {
                MessageBox.Show("检测到屏幕内部固件低于当前编译器，由于高版本编辑器支持的函数低版本固件的屏无法正常运行，请先对屏进行 固件升级。");
                stopsync();
                return;
            }
            // Sector count of the area from flashPROROMstart to MemSize. For example, a
            // 1,048,576-byte span gives pgs 256 and pge 254.
            int pgs = (DS.getds.MemSize-DS.getds.flashPROROMstart)/4096;
            int pge = pgs - 2;


            startsync();

            // The request carries pge, while syncrom is given startpg 2 and endpg pgs.
            sendstr("rcpg(2," + pge.ToString() + ");\r");
            syncrom.startpg = 2;
            syncrom.endpg = (UInt16)pgs;
            status = 2;
            // Status 0 means Stop was pressed during the wait.
            if (comdelay(15) || status == 0)
            {
                stopsync();
                return;
            }
            // GetNextPg returns a negative value once no sector is left, and that ends the loop.
            syncrom.OpenRom();
            syncrom.WorkData();
            int w = 0;

            isbreak = 0;
            int errcode = 0;
            do
            {
                w = syncrom.GetNextPg();
                reflushmap();
                if (!(w < 0))
                {
                    syncrom.dqpg = w;
                    // Cleared before each step, as in the firmware upgrade, since work3 and work4
                    // scan all of recv.
                    recv.Text = "";
                    status = 3;
                    // Announces sector w with its CRC. The device must answer [UPS:w] before the 4
                    // KB block is sent.
                    sendstr("bup(" + w.ToString() + "," + syncrom.romcrc[w].ToString() + ");\r");
                    addlog("bup(" + w.ToString() + "," + syncrom.romcrc[w].ToString() + ");\r\n");
                    addlog("isbrak:" + isbreak.ToString() + ";status=" + status.ToString() + "\r\n");
                    // errcode 1 and 3 are timeouts, and 2 and 4 are a mismatch or a stop, at the
                    // announce and data steps respectively.
                    if (comdelay(5))
                    {
                        errcode = 1;
                        break;
                    }
                    addlog("status:" + status.ToString() + "\r\n");
                    if (status == 0)
                    {
                        errcode = 2;
                        break;
                    }
                    recv.Text = "";
                    status = 4;
                    // After the block is sent, work4 records the device's verdict in
                    // syncrom.st[w], which reflushmap shows on the next pass.
                    byte[] bdata4k = syncrom.Get4K((ushort)w);
                    SendData(bdata4k);
                    if (comdelay(5))
                    {
                        errcode = 3;
                        break;
                    }
                    if (status == 0)
                    {
                        errcode = 4;
                        break;
                    }

                }
            } while (w >= 0);
            // Every exit from the loop arrives here, so the ROM is closed, status and isbreak are
            // reset and the buttons are restored whatever the outcome.
            addlog("break:" + errcode.ToString() + "\r\n");
            isbreak = 0;
            syncrom.CloseRom();
            status = 0;
            stopsync();
            MessageBox.Show(errcode == 0 ? "同步完成，需要对屏幕重新加电重启才能准确生效" : "同步失败，请重新同步ROM数据。");
        }

        private void button7_Click(object sender, EventArgs e)//停止
        {
            termination();
        }

        /// <summary>
        /// Only raises the flag; the running transfer notices it on comdelay's next pass.
        /// </summary>
        public void termination()
        {
            isbreak = 1;
        }
        /// <summary>
        /// Discards the bytes waiting in the port so older output does not enter rstr, then
        /// collects one line in stage 5. Returns true on timeout. After a stop it returns false
        /// with rstr possibly partial, which is why callers also check its length.
        /// </summary>
        public bool asendstr(string cmd)
        {
            ComDevice.DiscardInBuffer();
            rstr = "";
            sendstr(cmd + "\r");
            status = 5;
            rstr = "";
            if (comdelay(5))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same model check as ROM sync, but goes ahead only when the device version reads
        /// ffffffff or is below romver. Firmware sectors are written from 终地址 upward, then
        /// setfirver records the new version.
        /// </summary>
        private void button8_Click(object sender, EventArgs e)//固件升级
        {
            int 终地址;

            if (chkcom())
                return;
            startsync();
            // Clears every sector state, so the final scan for 3 sees only this run's results.
            for(int i = 0; i < syncrom.MAX_Flushpage; i++) syncrom.st[i] = 0;
            if (asendstr("sysinfo(1);") == true)
            {
                stopsync();
                return;
            }
            if (rstr.Length < 19)
            {
                stopsync();
                return;
            }
            string rphd = rstr.Substring(0, 2);
            if (DS.getds.ds["ini"]["phd"] == null)
                DS.getds.RepairJson();
            if (rphd != Convert.ToString(DS.getds.ds["ini"]["phd"]))
            {
                MessageBox.Show("当前连接的屏幕型号与工程型号不符，因此无法下载;若需强行下载，请先由菜单：工程->选择硬件型号 中换硬件型号。");
                stopsync();
                return;
            }
            uint rfirver = Convert.ToUInt32(rstr.Substring(11, 8), 16);
            send.AppendText("R:" + rstr);
            syncrom.GetFirVer();
            if (!((rfirver == 0xffffffff) || (rfirver < syncrom.romver)))
            {
                MessageBox.Show("屏内固件已经是最新版本，无需升级");
                stopsync();
                return;
            }
            // Rounds up to whole sectors. For example, 10,000 bytes gives 2, and since 8,192 <
            // 10,000 the count becomes 3.
            int 固件扇区数 = syncrom.frbin.Length / 4096;
            if (syncrom.frbin.Length > 固件扇区数 * 4096)
                固件扇区数++;
            // Start sector of the firmware area. For example, a MemSize of 4,194,304 gives
            // (4,194,304 - 393,216) / 4,096 = 928.
            终地址 = (DS.getds.MemSize - 196608 - 196608) / 4096;


            // Models whose code starts with "P" are refused before anything is sent.
            if (rphd.Substring(0, 1) == "P")
            {
                System.Windows.Forms.MessageBox.Show("EPS32的固件长达1.2M字节以上，串口传输缓慢，请使用WIFI连接升级或用TF卡升级。");
                stopsync();
                return;
            }

            for (int i = 0; i < 固件扇区数; i++)
            {
                syncrom.dqpg = i + 终地址;
                status = 3;
                // recv is cleared before each step because work3 and work4 scan all of it, and a
                // tag from an earlier sector could otherwise match.
                recv.Text = "";
                sendstr("bup(" + syncrom.dqpg.ToString() + "," + syncrom.getfircrc(i).ToString() + ");\r");
                // A timeout, a reply for another sector or a stop marks the sector failed.
                if (comdelay(5))
                {
                    syncrom.st[syncrom.dqpg] = 3;
                    break;
                }
                if (status == 0)
                {
                    syncrom.st[syncrom.dqpg] = 3;
                    break;
                }
                // A sector that work4 marks 3 does not stop the loop; the scan after the loop
                // catches it.
                status = 4;
                recv.Text = "";
                byte[] bdata4k = syncrom.Getfir4K(i);
                SendData(bdata4k);
                if (comdelay(5))
                {
                    syncrom.st[syncrom.dqpg] = 3;
                    break;
                }
                if (status == 0)
                {
                    syncrom.st[syncrom.dqpg] = 3;
                    break;
                }
                reflushmap();
            }
            // The upgrade counts as successful only if no sector in the whole st array is marked
            // 3.
            bool 写成功 = true;
            for(int i = 0; i < syncrom.MAX_Flushpage; i++)
            {
                if (syncrom.st[i] == 3)
                {
                    写成功 = false;
                    break;
                }
            }
            if (写成功)
            {
                // If setfirver times out, the handler returns without the final message.
                if (asendstr("setfirver(" + syncrom.phdhex.ToString() + "," + syncrom.romver.ToString() + ");") == true)
                {
                    stopsync();
                    return;
                }
            }
            stopsync();
            MessageBox.Show(写成功 ? "固件更新完毕，由于固件更新需要占用ROM数据空间，因此请重新同步ROM数据。" : "固件更新失败，请重新升级固件。");
        }

        /// <summary>
        /// Redraws into a fresh 513x121 bitmap: 8 rows of 512 one-pixel columns, where column c of
        /// row r is sector r*512+c, drawn as a 13-pixel line at y = r*15. Sectors below
        /// flashPROROMstart/65536 stay gray. Later ones read st shifted down by that offset, and
        /// drawing stops at the first sector past the ROM area. For example, flashPROROMstart
        /// 1,048,576 greys columns 0 to 15.
        /// </summary>
        public void reflushmap()
        {
            pb1.Image = new Bitmap(513,121);
            Graphics vs = Graphics.FromImage(pb1.Image);
            vs.FillRectangle(System.Drawing.Brushes.Black, 0, 0, 512, 120);
            Byte sta;
            for (int r = 0; r < 8; r++)
            {
                for (int c = 0; c < 512; c++)
                {
                    int dqpg = r * 512 + c;
                    if (dqpg < (DS.getds.flashPROROMstart / 16 / 4096))
                        sta = 0;//无效
                    else if (dqpg < (DS.getds.MemSize-DS.getds.flashPROROMstart) / 4096)
                        sta = syncrom.st[dqpg - (DS.getds.flashPROROMstart / 16 / 4096)];
                    else
                        return;
                    Color clr;
                    switch (sta)
                    {
                        case 1:
                            clr = Color.GreenYellow;
                            break;
                        case 2:
                            clr = Color.Green;
                            break;
                        case 3:
                            clr = Color.Red;
                            break;
                        default:
                            clr = Color.Gray;
                            break;
                    }
                    using (Pen pen = new Pen(clr)) vs.DrawLine(pen, c, r * 15, c, r * 15 + 12);
                }
            }
        }

        /// <summary>
        /// Builds a "=" string with one "index:crc-crc2|" entry in upper-case hex for each of
        /// sectors 0 to 255; sector 10, for example, begins "A:". The result is shown in the send
        /// box and is not transmitted.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)//获取校验
        {
            syncrom.OpenRom();
            string s = "=";
            for (int i = 0; i < 0x100; i++)
            {
                s += Convert.ToString(i, 16).ToUpper() + ":" + Convert.ToString(syncrom.GetCrc((ushort)i), 16).ToUpper();
                s += "-" + Convert.ToString(syncrom.GetCrc2((ushort)i), 16).ToUpper() + "|";
            }
            syncrom.CloseRom();
            send.Text = s;
        }

        /// <summary>
        /// Also discards any [UPS]/[UPx] text that work3 and work4 would otherwise scan.
        /// </summary>
        private void button10_Click(object sender, EventArgs e)
        {
            recv.Text = "";
        }

        private void comnum_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void splitContainer2_Panel1_Paint(object sender, PaintEventArgs e)
        {

        }
        /// <summary>
        /// Shared Click handler for send1 to send15. The button caption "1" to "15" names the
        /// matching cmd box. Its text goes through button5_Click, so the connection check and the
        /// appended CRLF apply.
        /// </summary>
        private void send1_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            string cname = "";
            if (btn != null)
            {
                cname = "cmd" + btn.Text;
                TextBox control = this.Controls.Find(cname, true).FirstOrDefault() as TextBox;
                if (control != null)
                {
                    send.Text = control.Text;
                    button5_Click(sender,e);
                }
            }
        }
    }
}
