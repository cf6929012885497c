using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WindowsFormsApp1;
using Xunit;
using static Tests.PanelProc;

namespace Tests
{
    public class WifiTests
    {
        /// <summary>Ids of the running HttpServer.exe processes.</summary>
        private static int[] HttpServers() => Directory.GetDirectories("/proc")
            .Where(d => int.TryParse(Path.GetFileName(d), out _))
            .Where(d => { try { return File.ReadAllText(d + "/cmdline").Contains("HttpServer.exe"); } catch (IOException) { return false; } })
            .Select(d => int.Parse(Path.GetFileName(d))).ToArray();

        /// <summary>
        /// A project of the WiFi model (phd PW, 16 MiB, firmware5.bin), a panel stand-in, and a wificmd
        /// form pointed at it whose 启动server (button5) has started HttpServer.exe, ended afterwards.
        /// </summary>
        private static void WithWifi(string args, Action<wificmd, PanelProc> body)
        {
            // The model is set in its own App.Run before the firmware and panel are prepared.
            App.NewProject();
            App.Run(() => App.Main.SetModel("sHMIctrlESP32W70"));
            Firmware("5", "PW");
            // The panel is disposed only after the inner App.Run and its cleanup have finished.
            using (PanelProc panel = new PanelProc("--wifi 127.0.0.1:18092 --mem 16 --phd PW " + args))
                App.Run(() =>
                {
                    wificmd f = new wificmd();
                    f.Show();
                    // Servers already running are recorded, so cleanup kills only those started
                    // during this test.
                    int[] before = HttpServers();
                    // button5 starts HttpServer.exe from Application.StartupPath: under the test host
                    // that is the host's folder, so the run folder's copy goes there for the test.
                    string server = Path.Combine(Application.StartupPath, "HttpServer.exe");
                    // The copy is deleted afterwards only if this test made it.
                    bool copied = !File.Exists(server);
                    if (copied) File.Copy("HttpServer.exe", server);
                    try
                    {
                        Ctl(f, "pingip").Text = "127.0.0.1:18092";
                        // HttpServer.exe listens on 127.0.0.1; Mono lists the host's interface addresses.
                        Ctl(f, "serip").Text = "127.0.0.1";
                        Click(f, "button5_Click");
                        // The body starts only once HttpServer.exe answers on port 80.
                        PumpUntil(() => App.Get("http://127.0.0.1/about.md") != null);
                        body(f, panel);
                    }
                    finally
                    {
                        foreach (int id in HttpServers().Except(before)) System.Diagnostics.Process.GetProcessById(id).Kill();
                        if (copied) File.Delete(server);
                        f.Close();
                    }
                });
        }

        /// <summary>
        /// recv collects the form's log, which assertions match by ending or by contents.
        /// </summary>
        private static string Recv(Form f) => Ctl(f, "recv").Text;

        [Fact]
        public void StartServerServesWwwroot()
        {
            // about.md names the folder being served, expected to be the full path of ../wwwroot/.
            WithWifi("", (f, panel) =>
                Assert.Contains("Serving " + Path.GetFullPath("../wwwroot/"), App.Get("http://127.0.0.1/about.md")));
        }

        [Fact]
        public void ConnectKeepsPingipInPrjinfo()
        {
            WithWifi("", (f, panel) =>
            {
                Click(f, "button1_Click");
                // Tag 1 on button1 is the expected state after connecting. pingip must also be
                // saved under setup in prjinfo.ini.
                Assert.Equal(1, Ctl(f, "button1").Tag);
                Assert.Equal("127.0.0.1:18092", (string)JObject.Parse(File.ReadAllText("prjinfo.ini"))["setup"]["pingip"]);
            });
        }

        [Fact]
        public void SendShowsTheReply()
        {
            WithWifi("", (f, panel) =>
            {
                Ctl(f, "send").Text = "wifi_getinfo(20);";
                Click(f, "button2_Click");
                // recv must end with the request the form sent, followed by the panel's reply
                // line.
                Assert.EndsWith("go?cmd=run&code=wifi_getinfo(20);\r\n56772774|5750|5|0|1\r\n", Recv(f));
            });
        }

        [Fact]
        public void DownloadRomLeavesRomInFlash()
        {
            WithWifi("", (f, panel) =>
            {
                byte[] rom = BuildRom();
                Click(f, "button3_Click");
                // After the first download, the published rom.bin is 32768 bytes and the panel's
                // flash hash equals the ROM's.
                Assert.Equal(32768L, new FileInfo("../wwwroot/rom.bin").Length);
                Assert.Equal(Sha1(rom), (string)panel.State["flash_sha1"]);
                // The last data byte first in its block takes that block along.
                rom[32768] = 0x12;
                File.WriteAllBytes("../out/rom.bin", rom);
                Click(f, "button3_Click");
                // Index 32768 is the first byte of the second 32768-byte block, so the published
                // file grows to 65536 bytes.
                Assert.Equal(65536L, new FileInfo("../wwwroot/rom.bin").Length);
                Assert.Equal(Sha1(rom), (string)panel.State["flash_sha1"]);
            });
        }

        [Fact]
        public void DiffDownloadSendsOnlyTheChangedBlocks()
        {
            WithWifi("", (f, panel) =>
            {
                byte[] rom = BuildRom();
                Click(f, "button3_Click");
                // 3 * 32768 + 5 is 98309, byte 5 of block 3 counting from 0.
                rom[3 * 32768 + 5] = 0x12;              // a change in block 3 only
                File.WriteAllBytes("../out/rom.bin", rom);
                Click(f, "button8_Click");
                JObject st = panel.State;
                // TrimEnd('0') drops trailing zero digits, so "0001" means one digit per block
                // with only block 3 set.
                Assert.Equal("0001", ((string)st["mask"]).TrimEnd('0'));
                Assert.Equal(Sha1(rom), (string)st["flash_sha1"]);
                Assert.Contains("1 blocks", Recv(f));
                // A second diff with nothing changed must send nothing and show only the no-update
                // message.
                Click(f, "button8_Click");
                Assert.Equal(new[] { "ROM 比对完全相同，无需更新。" }, App.Messages);
            });
        }

        [Fact]
        public void FirmwareUpgradeSetsFirmwareAndVersionOnce()
        {
            WithWifi("", (f, panel) =>
            {
                Click(f, "button4_Click");
                // The second upgrade must be refused, so the version stays at 6 and exactly one
                // message appears.
                Click(f, "button4_Click");
                JObject st = panel.State;
                // The firmware hash skips the first 256 bytes of firmware5.bin, while the TF test
                // hashes the whole file.
                Assert.Equal(Sha1(File.ReadAllBytes("firmware5.bin").Skip(256).ToArray()), (string)st["firmware_sha1"]);
                Assert.Equal(6, (int)st["ver"]);
                Assert.Equal(new[] { "版本无需升级或固件不对" }, App.Messages);
            });
        }

        [Fact]
        public void TfUpgradePutsFirmwareFileOnTheCard()
        {
            WithWifi("--tf 0", (f, panel) =>
            {
                // With --tf 0, the upgrade stops at the single insert-card message.
                Click(f, "button7_Click");
                Assert.StartsWith("请在屏端插入TF卡", App.Messages.Single());
            });
            // A second WithWifi gives a fresh project and panel with default arguments.
            WithWifi("", (f, panel) =>
            {
                Click(f, "button7_Click");
                JObject st = panel.State;
                Assert.Equal(Sha1(File.ReadAllBytes("firmware5.bin")), (string)st["tf_sha1"]);
                Assert.Equal(6, (int)st["ver"]);
            });
        }

        [Fact]
        public void PanelOfAnotherModelIsRefused()
        {
            // --phd NA gives the panel a phd other than the project's PW.
            WithWifi("--phd NA", (f, panel) =>
            {
                BuildRom();
                // The flash hash taken before any click shows that neither click changed the
                // flash, and firmware_len 0 shows no firmware was written.
                string blank = (string)panel.State["flash_sha1"];
                Click(f, "button3_Click");
                Click(f, "button4_Click");
                Assert.Contains("当前工程对应的硬件与屏端硬件不符。", Recv(f));
                Assert.Equal(blank, (string)panel.State["flash_sha1"]);
                Assert.Equal(0, (int)panel.State["firmware_len"]);
            });
        }
    }
}
