using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WindowsFormsApp1;
using Xunit;
using static Tests.PanelProc;

namespace Tests
{
    /// <summary>The panel stand-in (stubs/panel/panel.py) in its own process, and helpers for its tests.</summary>
    public sealed class PanelProc : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly Process p;
        public readonly string Pty, Url;

        public PanelProc(string args)
        {
            p = Python(args);
            if (args.Contains("--serial")) Pty = p.StandardOutput.ReadLine();
            Url = p.StandardOutput.ReadLine();
        }

        public JObject State => JObject.Parse(App.Get(Url + "state"));
        /// <summary>
        /// Every test passes the same --wifi address, and waiting for the exit means this process
        /// is gone before the next one starts.
        /// </summary>
        public void Dispose() { p.Kill(); p.WaitForExit(); }

        /// <summary>
        /// Output is redirected so the constructor can read it, which needs UseShellExecute false.
        /// The script path is quoted in case it contains spaces.
        /// </summary>
        private static Process Python(string args) => Process.Start(new ProcessStartInfo("python3",
            "\"" + Path.Combine(App.Repo, "stubs", "panel", "panel.py") + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true });

        /// <summary>firmware&lt;gjwb&gt;.bin of version 6 beside the program (the working directory).</summary>
        public static byte[] Firmware(string gjwb, string phd)
        {
            Python("firmware firmware" + gjwb + ".bin --phd " + phd + " --ver 6 --len 8192").WaitForExit();
            return File.ReadAllBytes("firmware" + gjwb + ".bin");
        }

        /// <summary>../out/rom.bin by the program's build (CompileAPP without fonts and pictures), on the UI thread.</summary>
        public static byte[] BuildRom()
        {
            // Saves the project and its page values first so that the build sees the current
            // pages. The page count is the last argument, for example " /a app1 1" for a project
            // with only its start page.
            App.Main.codeform.p.SavePro();
            DS.getds.makepageval();
            DS.getds.CompileRunCmd(" /a app1 " + DS.getds.ds["app"]["page"].Count());
            return File.ReadAllBytes("../out/rom.bin");
        }

        /// <summary>The SHA-1 of a blank 8 MiB flash holding len bytes of data at offset.</summary>
        public static string Flash(int offset, byte[] data, int start, int len)
        {
            // 8 << 20 is 8388608 bytes, all 0xFF. For example, Flash(Rom + 3 * 4096, rom, 3 *
            // 4096, 4096) copies ROM page 3 to flash byte 208896 and hashes the whole image.
            byte[] f = Enumerable.Repeat((byte)0xFF, 8 << 20).ToArray();
            Buffer.BlockCopy(data, start, f, offset, len);
            return Sha1(f);
        }

        /// <summary>
        /// Lowercase hex, 40 characters, to match the flash_sha1 string in the panel state.
        /// </summary>
        public static string Sha1(byte[] b) => string.Concat(SHA1.Create().ComputeHash(b).Select(x => x.ToString("x2")));
        /// <summary>
        /// Searches nested controls; [0] throws when no control has the name.
        /// </summary>
        public static Control Ctl(Form f, string name) => f.Controls.Find(name, true)[0];
        /// <summary>
        /// Looks only at fields declared on the runtime type itself.
        /// </summary>
        public static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
        /// <summary>
        /// Invokes a handler with the given sender, which send1_Click uses to tell its send buttons
        /// apart.
        /// </summary>
        public static void Click(Form f, string handler, object sender = null) =>
            f.GetType().GetMethod(handler, Any).Invoke(f, new[] { sender, EventArgs.Empty });

        /// <summary>
        /// Pumps messages until done holds or 5000 ms pass. It never fails by itself on timeout;
        /// the following assertion does.
        /// </summary>
        public static void PumpUntil(Func<bool> done)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (!done() && w.ElapsedMilliseconds < 5000) Application.DoEvents();
        }
    }

    public class SerialTests
    {
        /// <summary>
        /// 196608 is 48 sectors of 4096 bytes.
        /// </summary>
        private const int Rom = 196608;   // the NA model's ROM starts at this flash byte

        /// <summary>
        /// A comsync form connected to the panel's pty. Mono never raises SerialPort.DataReceived, so a
        /// UI-thread timer stands in for it and calls the form's Com_DataReceived when bytes are there;
        /// with split, it hands each read on in two parts, as the event may fire inside a reply.
        /// </summary>
        private static void WithPort(PanelProc panel, int mode, Action<comsync> body, bool split = false)
        {
            App.Run(() =>
            {
                comsync f = new comsync(mode);
                f.Show();
                SerialPort port = (SerialPort)Field(f, "ComDevice");
                MethodInfo received = typeof(comsync).GetMethod("Com_DataReceived", BindingFlags.NonPublic | BindingFlags.Instance);
                // Polls every 20 ms on the UI thread, so received bytes are handled whenever the
                // form's own steps process messages.
                Timer t = new Timer { Interval = 20 };
                t.Tick += (s, e) =>
                {
                    if (!port.IsOpen || port.BytesToRead == 0) return;
                    if (!split)
                    {
                        // Same call shape as the event: the port as sender and no event arguments.
                        received.Invoke(f, new object[] { port, null });
                        return;
                    }
                    byte[] b = new byte[port.BytesToRead];
                    // Reads everything waiting and hands on the first half by integer division,
                    // then the rest. Five bytes go as 2 and 3; a single byte gives h 0, so no
                    // empty first part is sent.
                    int h = port.Read(b, 0, b.Length) / 2;
                    if (h > 0) f.AddData(b.Take(h).ToArray());
                    f.AddData(b.Skip(h).ToArray());
                };
                t.Start();
                try
                {
                    Ctl(f, "comnum").Text = panel.Pty;
                    Click(f, "button2_Click");
                    body(f);
                }
                finally
                {
                    // Runs even when an assertion in body throws, so no tick calls into a closed
                    // form.
                    t.Dispose();
                    f.Close();
                }
            });
        }

        [Fact]
        public void ConnectOpensThePortAndDisconnectClosesIt()
        {
            App.NewProject();
            using (PanelProc panel = new PanelProc("--serial --wifi 127.0.0.1:18091"))
                App.Run(() =>
                {
                    comsync f = new comsync();
                    f.Show();
                    Control b = Ctl(f, "button2");
                    SerialPort port = (SerialPort)Field(f, "ComDevice");
                    Click(f, "button5_Click");
                    // Pressing send before connecting gives only this message.
                    Assert.Equal(new[] { "请先连接串口。" }, App.Messages);
                    Ctl(f, "comnum").Text = "/dev/no-such-port";
                    Click(f, "button2_Click");
                    // Tag "0" marks the form as not connected. A missing port and an empty name
                    // each fail with a message, three messages in all with the first.
                    Assert.Equal("0", b.Tag);
                    Ctl(f, "comnum").Text = "";
                    Click(f, "button2_Click");
                    Assert.Equal("0", b.Tag);
                    Assert.Equal(3, App.Messages.Count);
                    Ctl(f, "comnum").Text = panel.Pty;
                    Click(f, "button2_Click");
                    // Connect and disconnect share button2, whose text toggles between 断开 and 连接.
                    Assert.True(port.IsOpen);
                    Assert.Equal("断开", b.Text);
                    Click(f, "button2_Click");
                    Assert.False(port.IsOpen);
                    Assert.Equal("连接", b.Text);
                    f.Close();
                });
        }

        [Fact]
        public void QuickCommandIsSentAndKeptInComsyncIni()
        {
            App.NewProject();
            using (PanelProc panel = new PanelProc("--serial --wifi 127.0.0.1:18091"))
            {
                WithPort(panel, 0, f =>
                {
                    Ctl(f, "cmd3").Text = "setfirver(20033,7);";
                    // send1_Click serves every send button; the sender tells it which command box
                    // to send.
                    Click(f, "send1_Click", Ctl(f, "send3"));
                    PumpUntil(() => Ctl(f, "recv").Text.Contains("OK:"));
                    Assert.Contains("OK:setfirver 00004E41 00000007", Ctl(f, "recv").Text);
                });
                Assert.Equal(7, (int)panel.State["ver"]);
            }
            App.Run(() =>
            {
                // A new form shows the command again after the first form was closed.
                comsync f = new comsync();
                f.Show();
                Assert.Equal("setfirver(20033,7);", Ctl(f, "cmd3").Text);
                f.Close();
            });
        }

        [Fact]
        public void ChecksumsOfRomMatchThePanelsForTheSameData()
        {
            App.NewProject();
            using (PanelProc panel = new PanelProc("--wifi 127.0.0.1:18091"))
                App.Run(() =>
                {
                    BuildRom();
                    comsync f = new comsync();
                    f.Show();
                    // Puts the ROM's checksums, joined by '|', into the send box.
                    Click(f, "button9_Click");
                    string[] rom = Ctl(f, "send").Text.Split('|');
                    f.Close();
                    string[] blank = App.Get(panel.Url + "go?cmd=run&code=rcpg(0,256);").Split('|');
                    Assert.Equal(257, rom.Length);
                    Assert.Equal(blank[2], rom[2]);       // page 2 is blank in rom.bin too
                    Assert.NotEqual(blank[3], rom[3]);    // page 3 holds the page data
                });
        }

        [Fact]
        public void SyncRomSendsOnlyTheChangedPages()
        {
            App.NewProject();
            Firmware("2", "NA");
            using (PanelProc panel = new PanelProc("--serial --wifi 127.0.0.1:18091 --ver 6"))
            {
                byte[] rom = null;
                WithPort(panel, 0, f =>
                {
                    rom = BuildRom();
                    Click(f, "button6_Click");
                    Assert.StartsWith("同步完成", App.Messages.Single());
                    // Page 3 ends with status 2.
                    Assert.Equal(2, f.syncrom.st[3]);
                    Bitmap map = (Bitmap)((PictureBox)Ctl(f, "pb1")).Image;
                    // Exactly one of the 512 pixels along row 5 of the map is green.
                    Assert.Single(Enumerable.Range(0, 512), x => map.GetPixel(x, 5).ToArgb() == Color.Green.ToArgb());
                });
                JObject st = panel.State;
                Assert.Equal(1, (int)st["pages_ok"]);   // page 3: the only one of pages 2.. that differs
                // The panel's whole flash is blank except for ROM page 3 at its place after Rom.
                Assert.Equal(Flash(Rom + 3 * 4096, rom, 3 * 4096, 4096), (string)st["flash_sha1"]);
            }
        }

        [Fact]
        public void SyncRomRefusesWithoutRomAnotherModelOrOlderFirmware()
        {
            App.NewProject();
            // Without rom.bin, the first run stops at that check.
            File.Delete("../out/rom.bin");
            Firmware("2", "NA");
            // Three panels: the default one, another model (--phd NB), and firmware version 5,
            // older than the file's 6. Each must refuse to sync.
            foreach (string args in new[] { "", "--phd NB", "--ver 5" })
                using (PanelProc panel = new PanelProc("--serial --wifi 127.0.0.1:18091 " + args))
                {
                    WithPort(panel, 0, f =>
                    {
                        Click(f, "button6_Click");
                        // Built after the first click so the later runs find a ROM and reach their
                        // own checks.
                        BuildRom();
                    });
                    Assert.Equal(0, (int)panel.State["pages_ok"]);
                }
            // Only the first six characters of each message are compared.
            Assert.Equal(new[] { "请先点击“运", "当前连接的屏", "检测到屏幕内" }, App.Messages.Select(m => m.Substring(0, 6)));
        }

        [Fact]
        public void FirmwareUpgradeWritesOldPanelAndSkipsCurrentOne()
        {
            App.NewProject();
            byte[] fw = Firmware("2", "NA");
            using (PanelProc panel = new PanelProc("--serial --wifi 127.0.0.1:18091"))
            {
                WithPort(panel, 0, f =>
                {
                    // The first press upgrades the panel, and the second finds it already current.
                    Click(f, "button8_Click");
                    Click(f, "button8_Click");
                });
                Assert.Equal(new[] { "固件更新完毕", "屏内固件已经" }, App.Messages.Select(m => m.Substring(0, 6)));
                JObject st = panel.State;
                Assert.Equal(6, (int)st["ver"]);
                Assert.Equal(0x414E, (int)st["fwinfo"]);
                // Flash holds the firmware file's 8192 bytes after its first 256, at sector 1952
                // past Rom: 196608 + 1952 * 4096 = 8192000.
                Assert.Equal(Flash(Rom + 1952 * 4096, fw, 256, 8192), (string)st["flash_sha1"]);
            }
        }

        /// <summary>Runs a transfer and presses 停止 once it reaches the status.</summary>
        private static void StopAt(comsync f, int status, string handler)
        {
            // Polls every 1 ms so the stop lands as soon as status is reached. The timer only
            // ticks while the handler lets messages be processed.
            Timer t = new Timer { Interval = 1 };
            t.Tick += (s, e) =>
            {
                if ((int)Field(f, "status") != status) return;
                t.Stop();
                Click(f, "button7_Click");
            };
            t.Start();
            // Disposed however the handler ends.
            try { Click(f, handler); } finally { t.Dispose(); }
        }

        /// <summary>
        /// A stopped firmware upgrade or ROM sync says it failed and writes no version; the next
        /// transfer runs to its end. Replies here arrive split.
        /// </summary>
        [Fact]
        public void StoppedTransfersFailAndTheNextOnesRun()
        {
            App.NewProject();
            Firmware("2", "NA");
            using (PanelProc panel = new PanelProc("--serial --wifi 127.0.0.1:18091 --ver 5"))
            {
                WithPort(panel, 0, f =>
                {
                    byte[] rom = BuildRom();
                    // Each stop waits for the reply to the step it ended, so it reaches no later command.
                    StopAt(f, 4, "button8_Click");
                    PumpUntil(() => Ctl(f, "recv").Text.EndsWith("]"));
                    // The stopped upgrade left the version at 5.
                    Assert.Equal(5, (int)panel.State["ver"]);
                    // Then a full upgrade and a full sync run to their end.
                    Click(f, "button8_Click");
                    Click(f, "button6_Click");
                    Assert.Equal(2, f.syncrom.st[3]);

                    // Flipping one bit of page 3 gives the next sync a page that differs from the
                    // panel.
                    rom[3 * 4096] ^= 1;
                    File.WriteAllBytes("../out/rom.bin", rom);
                    int ok = (int)panel.State["pages_ok"];
                    StopAt(f, 2, "button6_Click");
                    PumpUntil(() => Ctl(f, "recv").Text.EndsWith("="));
                    // Stopped at status 2, the sync wrote no page.
                    Assert.Equal(ok, (int)panel.State["pages_ok"]);
                    StopAt(f, 4, "button6_Click");
                }, true);
                // Each message is cut at its first full-width comma or full stop. Five transfers
                // give four messages, so one stopped sync adds none.
                Assert.Equal(new[] { "固件更新失败", "固件更新完毕", "同步完成", "同步失败" }, App.Messages.Select(m => m.Substring(0, m.IndexOfAny("，。".ToCharArray()))));
                Assert.Equal(6, (int)panel.State["ver"]);
            }
        }

        [Fact]
        public void SectorListInOneChunkIsLoaded()
        {
            App.Run(() =>
            {
                comsync f = new comsync();
                f.Show();
                // Set directly, with no panel or port, so the form treats the bytes below as a
                // reply in that step.
                typeof(comsync).GetField("status", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, 2);
                // The whole list arrives as one chunk, and the assertion expects the value before
                // the dash, 0x1A, for sector 3.
                f.AddData(System.Text.Encoding.Default.GetBytes("=3:1A-2B|="));
                App.Pump(100);
                Assert.Equal(0x1Au, f.syncrom.crc[3]);
                f.Close();
            });
        }

        [Fact]
        public void FactoryRegistrationIsRefusedAndNothingIsSent()
        {
            App.NewProject();
            using (PanelProc panel = new PanelProc("--serial --wifi 127.0.0.1:18091"))
            {
                WithPort(panel, 1, f =>
                {
                    Click(f, "button1_Click");
                    // Both presses end in a refusal shown in the form.
                    Assert.Contains("refused", Ctl(f, "recv").Text);
                    Click(f, "button3_Click");
                    PumpUntil(() => Ctl(f, "send").Text != "");
                    Assert.Contains("refused", Ctl(f, "send").Text);
                    // Waits half a second so that any late send would reach the panel before its
                    // state is read.
                    App.Pump(500);
                });
                // No registration code reached the panel.
                Assert.Equal("", (string)panel.State["regcode"]);
            }
        }
    }
}
