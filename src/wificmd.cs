using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace WindowsFormsApp1
{
    public partial class wificmd : Form
    {
        /// <summary>
        /// One helper instance carries every request; button1_Click and chkPHD treat an empty
        /// string from wgetall as no reply.
        /// </summary>
        public HttpDldFile dl = new HttpDldFile();
        public wificmd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The serip list holds only this host's IPv4 addresses, and the first is preselected; the
        /// screen later downloads from the address chosen here, so it must be one the screen can
        /// reach.
        /// </summary>
        private void wificmd_Load(object sender, EventArgs e)
        {
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            serip.Items.Clear();
            IPHostEntry ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());

            foreach (IPAddress ip in ipHostEntry.AddressList)
            {

                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    serip.Items.Add(ip.ToString());
                }
            }
            if (serip.Items.Count > 0)
            {
                serip.SelectedIndex = 0;
            }
            
            // The setup object is created when missing so that the nested ["pingip"] lookup below
            // reads from an object instead of a null token.
            if (DS.getds.prjinfo["setup"] == null)
                DS.getds.prjinfo["setup"] = new Newtonsoft.Json.Linq.JObject();
            if (DS.getds.prjinfo["setup"]["pingip"] != null)
            {
                pingip.Text=DS.getds.prjinfo["setup"]["pingip"].ToString();
            }
        }
        /// <summary>
        /// Converts each character to GBK; a multi-byte result has its first two bytes written as
        /// %XX each, and a single-byte character is escaped only if it is in m. For example "a b=1"
        /// becomes "a%20b%3D1", while "sysinfo(1);" passes through unchanged because brackets and
        /// semicolons are not in m.
        /// </summary>
        public string urlencode(string s)//参数列表都属于URIcomponent，需要转义。
        {
            string m = " &!#$%+@:=?";
            string ret="";
            int len = s.Length;
            for (int i = 0; i < len; i++)
            {
                byte []X= System.Text.Encoding.GetEncoding("GBK").GetBytes(s.Substring(i, 1));
                if (X.Count() > 1)
                {
                    ret += "%" + X[0].ToString("X2");
                    ret += "%" + X[1].ToString("X2");
                }
                else
                {
                    string c = s.Substring(i, 1);
                    if (m.IndexOf(c) >= 0)
                        ret += "%" + X[0].ToString("X2");
                    else
                        ret += c;
                }
            }
            return ret;
        }
        public string getwificmdurl(string code)
        {
            code = urlencode(code);
            string url = "http://" + pingip.Text + "/go?cmd=run&code=" + code;
            return url;
        }
        /// <summary>
        /// Counts non-overlapping matches, because the search resumes after each whole match:
        /// "aaaa" with "aa" gives 2.
        /// </summary>
        public int CountSubstring(string str, string substr)
        {
            int count = 0, index = 0;
            while ((index = str.IndexOf(substr, index)) != -1)
            {
                index += substr.Length;
                count++;
            }
            return count;
        }
        /// <summary>
        /// Counts CRLFs in text, but cuts recv.Text, keeping what follows the cutline-th CRLF; with
        /// cutline 0 or more than the number of CRLFs it returns recv.Text whole.
        /// </summary>
        private string CutStringLine(string text,int cutline)
        {
            int count = 0, index = 0;
            string astr = recv.Text;
            while ((index = text.IndexOf("\r\n", index)) != -1)
            {
                index += 2;
                count++;
                if (count == cutline)
                {
                    astr = recv.Text.Substring(index);
                }
            }
            return astr;
        }
        /// <summary>
        /// Once the log passes 16384 characters, roughly the oldest eighth of its lines is dropped:
        /// with 400 CRLFs, everything up to the 50th is removed. With fewer than 8 CRLFs, cutlen/8
        /// is 0 and nothing is dropped.
        /// </summary>
        public void recv_append(string s)
        { 
           recv.Text += s;
           if (recv.Text.Length > 16384)
           {
               int cutlen=CountSubstring(recv.Text, "\r\n");
               recv.Text = CutStringLine(recv.Text, cutlen/8);
           }
           recv.SelectionStart = recv.Text.Length;
           recv.ScrollToCaret();
        }
        /// <summary>
        /// A reply starting with "P" sets Tag to 1, which chkconnect requires; any other reply sets
        /// Tag to 0. The pingip value is saved to the project either way, but not when there is no
        /// reply, which also leaves Tag unchanged.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string url = getwificmdurl("sysinfo(1);");
            string ret=dl.wgetall(url,3000);
            if (ret == "")
                return;
            recv_append(ret + "\r\n");
            if (ret.Substring(0, 1) == "P")
            {
                button1.Tag = 1;
            }
            else
            {
                button1.Tag = 0;
                MessageBox.Show("请选择带有WIFI的RALRELOR串口屏；");
            }
            if (DS.getds.prjinfo["setup"] == null)
                DS.getds.prjinfo["setup"] = new Newtonsoft.Json.Linq.JObject();
            DS.getds.prjinfo["setup"]["pingip"] = pingip.Text;
            DS.getds.saveprjpath();
        }
        /// <summary>
        /// Returns true to make the caller stop: on no reply, or when the reply's first two
        /// characters differ from the project's ini "phd" value.
        /// </summary>
        private bool chkPHD()
        {
            string url = getwificmdurl("sysinfo(1);");
            string ret = dl.wgetall(url, 3000);
            if (ret == "")
                return true;
            else
            {
                recv_append(ret + "\r\n");
                if (ret.Substring(0, 2) == Convert.ToString(DS.getds.ds["ini"]["phd"]))
                {
                    return false;
                }
                recv_append("当前工程对应的硬件与屏端硬件不符。\r\n");
                return true;
            }
        }
        /// <summary>
        /// Padded upload length set by makerom and sent as the length by button3 and button8.
        /// </summary>
        public int romsize=0;
        /// <summary>
        /// Returns true to stop the caller. Paths are relative to the working directory; rom.bin
        /// must hold at least MemSize bytes and at least the rounded length, since the scan and the
        /// copy index that far.
        /// </summary>
        private bool makerom()
        {
            int i;
            if (chkconnect())
                return true;
            if (!File.Exists("../out/rom.bin"))
            {
                MessageBox.Show("请先点击“运行”确保工程镜像文件已经生成，才能用于上传。");
                return true;
            }
            string appPath = "../out/";
            appPath = Path.GetFullPath(appPath);
            string path = "../wwwroot/"; 
            path= Path.GetFullPath(path);
            byte[] rom = File.ReadAllBytes(appPath + "rom.bin");
            int memsize=DS.getds.MemSize;
            // Scans back from the top for the last byte that is not 0xFF (erased flash), so the
            // trailing blank area is not uploaded. If every byte above index 0 is 0xFF, the loop
            // ends with i = 0 and the first block is sent.
            for (i = memsize - 1; i > 0; i--)
            {
                if (rom[i] != 0xff)
                {
                    break;
                }
            }
            // The length runs one past the last data byte.
            i++;
            romsize = i;
            // Rounds the upload length up to whole 32768-byte blocks. For example, a last data
            // byte at index 70000 gives 70001 bytes; 70001 / 32768 = 2 and 2 * 32768 = 65536 is
            // below 70001, so i becomes 3 and the length is 98304.
            i /= 32768;
            if (romsize > i * 32768)
                i++;
            i *= 32768;
            romsize = i;
            byte[] romdata = new byte[i];
            Buffer.BlockCopy(rom, 0, romdata, 0, i);
            File.Delete(path+"rom.bin");
            File.WriteAllBytes(path + "rom.bin", romdata);
            return false;
        }
        /// <summary>
        /// Asks the screen to fetch the whole padded image from the local server, starting at
        /// address 0, with mode 128.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (makerom())
                return;
            if (chkPHD())
                return;
            string url = getwificmdurl("wifi_httpdnbin(\"http://"+serip.Text+"/rom.bin\",0,"+romsize.ToString()+",128);");
            string ret = dl.wgetall(url, 3000);
            recv_append("Down:" + url + "\r\n");
            recv_append(ret + "\r\n");
        }
        /// <summary>
        /// Blocks only when a probe has run and did not mark the screen connected; if button1 was
        /// never clicked, Tag is null and the check passes. Fetching about.md from the local server
        /// just logs whether it answers; the reply is not tested.
        /// </summary>
        private bool chkconnect()
        {
            if (button1.Tag != null)
            {
                if (button1.Tag.ToString() != "1")
                {
                    MessageBox.Show("请先使用wifi连接串口屏。");
                    return true;
                }
            }
            string url = "http://" + serip.Text + "/about.md";
            string ret = dl.wgetall(url, 3000);
            recv_append(ret + "\r\n");
            return false;
        }
        /// <summary>
        /// The folder is resolved from the working directory, while the server executable is
        /// located in the application's startup folder.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            string path = "../wwwroot/";
            path = Path.GetFullPath(path);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            Process.Start(Application.StartupPath+"/HttpServer.exe", path);
        }

        /// <summary>
        /// wifi_getinfo(20) must return five '|'-separated fields: the first four are parsed as
        /// hex, the fifth as decimal. The local firmware file is chosen by gjwb, and its header is
        /// read at byte offsets 4, 8 and 12 in the machine's byte order.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            if (chkPHD())
                return;
            string url = getwificmdurl("wifi_getinfo(20);");
            string ret = dl.wgetall(url, 3000);
            recv_append(ret + "\r\n");

            string[] bins = ret.Split('|');
            if (bins.Length != 5)
                return;

            int len = bins.Length;
            int phdattr = Convert.ToInt32(bins[0],16);
            int fwinfo = Convert.ToInt32(bins[1], 16);
            int fwver = Convert.ToInt32(bins[2], 16);
            int fwlen = Convert.ToInt32(bins[3], 16);
            int tfstate = Convert.ToInt16(bins[4]);

            string firmwareFile = "firmware" +DS.getds.gjwb + ".bin";
            string path = "../wwwroot/";
            path = Path.GetFullPath(path)+"firmware.bin";
            byte[] firmware = File.ReadAllBytes(firmwareFile);
            int new_fwinfo = BitConverter.ToInt32(firmware, 4);
            int new_fwver = BitConverter.ToInt32(firmware, 8);
            int new_fwlen = BitConverter.ToInt32(firmware, 12);
            // The upgrade runs when the firmware info matches and the new version is higher; if
            // phdattr differs from 0x56772774 it runs regardless. For example, equal info with
            // versions 5 and 5 gives chk 0 and the message.
            int chk = 1;
            if (fwinfo != new_fwinfo)
                chk = 0;
            if (new_fwver <= fwver)
                chk = 0;
            if (phdattr != 0x56772774)
                chk = 1;

            if (chk==0)
            {
                MessageBox.Show("版本无需升级或固件不对");
            }
            else
            {
                // The first 256 header bytes are stripped, the rest is sent with mode 130, and
                // setfirver then passes the new info and version as decimal numbers.
                byte []fm=new byte[firmware.Length-256];
                Buffer.BlockCopy(firmware, 256, fm, 0, firmware.Length - 256);
                File.WriteAllBytes(path, fm);
                len = fm.Length;
                url = getwificmdurl("wifi_httpdnbin(\"http://" + serip.Text + "/firmware.bin\",0," + len.ToString() + ",130);");
                ret = dl.wgetall(url, 3000);
                recv_append("Down:" + url + "\r\n");
                recv_append(ret + "\r\n");
                url = getwificmdurl("setfirver(" + new_fwinfo.ToString() + "," + new_fwver.ToString() + ");");
                ret = dl.wgetall(url, 3000);
                recv_append("Down:" + url + "\r\n");
                recv_append(ret + "\r\n");
            }
        }

        private void button6_Click(object sender, EventArgs e)
        {
            recv.Text = "";
        }

        /// <summary>
        /// Sends the typed text as code, with no checks, and logs both the URL and the reply.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            string url = getwificmdurl(send.Text);
            string ret = dl.wgetall(url, 3000);
            recv_append(url + "\r\n");
            recv_append(ret + "\r\n");
        }

        private void button7_Click(object sender, EventArgs e)
        {
            if (chkPHD())
                return;
            string url = getwificmdurl("wifi_getinfo(20);");
            string ret = dl.wgetall(url, 3000);
            recv_append(ret + "\r\n");

            string[] bins = ret.Split('|');
            if (bins.Length != 5)
                return;

            int len = bins.Length;
            int phdattr = Convert.ToInt32(bins[0], 16);
            int fwinfo = Convert.ToInt32(bins[1], 16);
            int fwver = Convert.ToInt32(bins[2], 16);
            int fwlen = Convert.ToInt32(bins[3], 16);
            int tfstate = Convert.ToInt16(bins[4]);
            // This variant needs the screen to report 1 in the fifth field, as the message says:
            // firmware is saved to its TF card first.
            if (tfstate != 1)
            {
                MessageBox.Show("请在屏端插入TF卡，wifi升级固件会将firmware.bin下载到tf卡根目录，然后重启升级固件。");
                return;
            }

            string firmwareFile = "firmware" + DS.getds.gjwb + ".bin";
            string path = "../wwwroot/";
            path = Path.GetFullPath(path) + "firmware.bin";
            byte[] firmware = File.ReadAllBytes(firmwareFile);
            int new_fwinfo = BitConverter.ToInt32(firmware, 4);
            int new_fwver = BitConverter.ToInt32(firmware, 8);
            int new_fwlen = BitConverter.ToInt32(firmware, 12);
            int chk = 1;
            if (fwinfo != new_fwinfo)
                chk = 0;
            if (new_fwver <= fwver)
                chk = 0;
            if (phdattr != 0x56772774)
                chk = 1;

            if (chk == 0)
            {
                MessageBox.Show("版本无需升级或固件不对");
            }
            else
            {
                byte[] fm = new byte[firmware.Length - 256];
                Buffer.BlockCopy(firmware, 256, fm, 0, firmware.Length - 256);
                // Unlike button4, the whole file, header included, is written, and its full length
                // is sent with mode 131.
                File.WriteAllBytes(path, firmware);
                len = firmware.Length;
                url = getwificmdurl("wifi_httpdnbin(\"http://" + serip.Text + "/firmware.bin\",0," + len.ToString() + ",131);");
                ret = dl.wgetall(url, 3000);
                recv_append("Down:" + url + "\r\n");
                recv_append(ret + "\r\n");
            }

        }

        private void button8_Click(object sender, EventArgs e)
        {
            if (makerom())
                return;
            if (chkPHD())
                return;

            // romsize / 512 in effect: a 98304-byte image gives 192.
            int len = romsize *8/4096;
            // The image is requested as "rom.bin?1" to address 0x90000 with mode 129, with a 5000
            // timeout argument instead of 3000.
            string url = getwificmdurl("wifi_httpdnbin(\"http://" + serip.Text + "/rom.bin?1\",0x90000," + len.ToString() + ",129);");
            string ret = dl.wgetall(url, 5000);
            recv_append("Down:" + url + "\r\n");
            recv_append(ret + "\r\n");

            url = getwificmdurl("rom_work(1,0x90000);");
            ret = dl.wgetall(url, 5000);
            recv_append("Down:" + url + "\r\n");
            recv_append(ret + "\r\n");
            // A reply of two characters or fewer ends the handler silently. A longer reply
            // containing any character other than '0' is passed back to the screen as the string
            // "p", and a 32768-byte mode 132 download from address 0 starts; an all-'0' reply
            // reports that the ROM is identical.
            if (ret.Length > 2) {
                int i = 0;
                for (int j = 0; j < ret.Length; j++)
                {
                    if (ret[j] != '0') i = 1;
                }
                if (i == 1)
                {
                    url = getwificmdurl("wifiup_clear(0);wifiup_addstr(\"p\",\""+ret+"\");wifi_httpdnbin(\"http://" + serip.Text + "/rom.bin\",0x0000,32768,132);");
                    ret = dl.wgetall(url, 5000);
                    recv_append("Down:" + url + "\r\n");
                    recv_append(ret + "\r\n");
                }
                else
                {
                    MessageBox.Show("ROM 比对完全相同，无需更新。");
                }

            }

        }

    }
}
