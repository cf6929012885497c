/*
 * Drives the main form's control compile, app compile and refresh paths by calling its private
 * handlers through reflection, always after App.NewProject and inside App.Run. AddWidget picks
 * toolbox items by Tag and fires comlistview_Click. FakeFontsAndPics writes 64-byte zero
 * placeholders into ../out for the font and picture binaries, so the compile step finds the files
 * it checks for. Each test then reads the log text, App.Messages and the binaries written under
 * ../out, decoding 32-bit words with U32. A test that edits a shared source file restores it in a
 * finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WindowsFormsApp1;
using Xunit;

namespace Tests
{
    /// <summary>编译控件, 编译运行 and 刷新效果 through compile.exe and run.exe.</summary>
    public class BuildTests
    {
        /// <summary>
        /// Strings in page0.val are held as GBK bytes, so the Chinese text value is decoded with
        /// this encoding before it is compared.
        /// </summary>
        static readonly Encoding Gbk = Encoding.GetEncoding("GBK");

        static void Click(object form, string handler)
        {
            // Searches public and non-public instance methods, then invokes the handler with a
            // null sender and EventArgs.Empty. A misspelled handler name makes GetMethod return
            // null, and the Invoke then throws NullReferenceException.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Picks the class in the toolbox, as a click there does.</summary>
        static void AddWidget(string cls)
        {
            // Selects exactly the items whose Tag equals cls and deselects all others, so the
            // handler sees only that class selected. A Tag that is not a string throws
            // InvalidCastException on the cast.
            foreach (ListViewItem it in App.Main.comlistview.Items) it.Selected = (string)it.Tag == cls;
            Click(App.Main, "comlistview_Click");
        }

        /// <summary>Stands for 生成全部字库 and the picture tab's 生成: the files ChkOutFile asks for.</summary>
        static void FakeFontsAndPics()
        {
            // Skips font entries whose t is 3. font0.bin and pic.bin are written unconditionally,
            // and font0.bin may rewrite one of the files just made.
            foreach (JProperty f in ((JObject)DS.getds.ds["font"]).Properties())
                if ((int)f.Value["t"] != 3) File.WriteAllBytes("../out/font" + f.Name + ".bin", new byte[64]);
            File.WriteAllBytes("../out/font0.bin", new byte[64]);
            File.WriteAllBytes("../out/pic.bin", new byte[64]);
        }

        /// <summary>
        /// Reads 4 bytes at byte offset p in the machine's byte order, as BitConverter does.
        /// </summary>
        static uint U32(byte[] b, int p) => BitConverter.ToUInt32(b, p);

        [Fact]
        public void CompileComsLogsOutputAndStopsOnUnbalancedBrace()
        {
            App.NewProject();
            App.Run(() =>
            {
                AddWidget("button");
                // Clears the log first so the assertions below see only the output of this one
                // compile.
                App.Main.setlogtext("");
                Click(App.Main, "compileCom_Click");
                Assert.Contains("button.cc", App.Main.logtext);
                Assert.DoesNotContain("ERROR:", App.Main.logtext);
                Assert.Empty(App.Messages);

                // Keeps the pristine source in memory so the finally block can put it back after
                // the broken brace has been saved to disk.
                byte[] source = File.ReadAllBytes("../work/com/button.cc");
                comtool tool = new comtool();
                tool.Show();
                try
                {
                    // 编辑源码, a brace left open, then comtool's 编译 column (which saves the editor first)
                    App.Main.LoadComSource("button");
                    App.Main.comcodeform.cedit.Text += "\r\nint broken()\r\n{\r\n";
                    DataGridView dg = (DataGridView)tool.Controls.Find("dg1", true)[0];
                    // Finds the grid row whose first cell is button. First throws if comtool lists
                    // no such row.
                    int row = dg.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "button").Index;
                    MethodInfo cell = typeof(comtool).GetMethod("dg1_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance);
                    // Stands in for a click on the compilecom column of that row by invoking the
                    // private CellContentClick handler with event args built here.
                    cell.Invoke(tool, new object[] { dg, new DataGridViewCellEventArgs(dg.Columns["compilecom"].Index, row) });
                    Assert.Matches(@"ERROR: button\.cc line \d+", App.Main.logtext);

                    // The main form's compile reads the same broken file from disk. On this path
                    // the failure also produces exactly one message text.
                    Click(App.Main, "compileCom_Click");
                    Assert.Contains("ERROR: button.cc", App.Main.logtext);
                    Assert.Equal(new[] { "控件编译有错误，请根据错误日志检测源程序." }, App.Messages);
                }
                finally
                {
                    tool.Close();
                    // Writing the file back and reloading it into the editor runs even when an
                    // assertion fails, so the unbalanced brace cannot leak into later tests.
                    File.WriteAllBytes("../work/com/button.cc", source);
                    App.Main.comcodeform.LoadCom("button");
                }
            });
        }

        [Fact]
        public void CompileAppWritesRomWithSettingsBlock()
        {
            App.NewProject();
            App.Run(() =>
            {
                AddWidget("text");
                JToken ini = DS.getds.ds["ini"];
                ini["com1btl"] = 9600;
                // savekey1 holds two keys, one followed by a // comment and one with a quoted
                // string. The rom asserts below show the comment is dropped and the string goes to
                // the string area.
                ini["savekey1"] = "speed:12 // start value\r\nname:\"abc\"";
                ini["savekey2"] = "level:3";
                // The widget name t1 is the one AddWidget("text") is expected to give. The
                // page0.val asserts depend on it through the t1.text hash.
                DS.getds.ds["app"]["page"]["0"]["com"]["t1"]["attr"]["text"] = new JObject { { "val", "温度" } };
                FakeFontsAndPics();
                Click(App.Main, "compileApp_Click");

                string log = App.Main.logtext;
                Assert.DoesNotContain("ERROR:", log);
                Assert.Contains("pic.bin", log);
                Assert.Empty(App.Messages);

                // makepageval: the text widget's string value
                byte[] val = File.ReadAllBytes("../out/page0.val");
                // Traced layout: the count 1 is at offset 0 and the t1.text hash at 4. The value
                // at 8 has its top bit set, marking a string at offset 0 of the string area. That
                // area starts at 4 + 8*1 = 12 and holds the GBK text with its closing zero.
                Assert.Equal(1u, U32(val, 0));
                Assert.Equal(DS.getds.Hash_string("t1.text"), U32(val, 4));
                Assert.Equal(0x80000000u, U32(val, 8));
                Assert.Equal("温度\0", Gbk.GetString(val, 12, val.Length - 12));

                byte[] rom = File.ReadAllBytes("../out/rom.bin");
                // As the asserts read the settings block: a fixed marker word sits at 0x2200 and
                // the baud rate at 0x2210. Key hashes start at 0x2000 in savekey order (speed,
                // name, level), with each value 0x100 after its hash. String values start at
                // 0x2300, so name's value word 0x80000000 points at abc at offset 0 there.
                Assert.Equal(0x1ca5b15au, U32(rom, 0x2200));
                Assert.Equal(9600u, U32(rom, 0x2210));
                Assert.Equal(DS.getds.Hash_string("speed"), U32(rom, 0x2000));
                Assert.Equal(12u, U32(rom, 0x2100));
                Assert.Equal(DS.getds.Hash_string("name"), U32(rom, 0x2004));
                Assert.Equal(0x80000000u, U32(rom, 0x2104));
                Assert.Equal("abc\0", Encoding.ASCII.GetString(rom, 0x2300, 4));
                Assert.Equal(DS.getds.Hash_string("level"), U32(rom, 0x2008));
            });
        }

        [Fact]
        public void CompileAppStopsOnMissingOutputOrScriptError()
        {
            App.NewProject();
            App.Run(() =>
            {
                // Each round restores every placeholder and then removes one file, so each compile
                // fails on exactly that file. The three messages, in order, tie font2.bin, pic.bin
                // and font0.bin to their prompts.
                FakeFontsAndPics();
                File.Delete("../out/font2.bin");
                Click(App.Main, "compileApp_Click");
                FakeFontsAndPics();
                File.Delete("../out/pic.bin");
                Click(App.Main, "compileApp_Click");
                FakeFontsAndPics();
                File.Delete("../out/font0.bin");
                Click(App.Main, "compileApp_Click");
                Assert.Equal(3, App.Messages.Count);
                Assert.StartsWith("请先生成汉字库点阵", App.Messages[0]);
                Assert.StartsWith("请先生成图库点阵", App.Messages[1]);
                Assert.StartsWith("由于系统升级支持12点阵汉字", App.Messages[2]);

                FakeFontsAndPics();
                App.Messages.Clear();
                // An unclosed brace in the page script must stop the compile before the picture
                // step, so pic.bin is never logged and rom.bin is never written.
                App.Main.codeform.cedit.Text += "\r\nvoid f()\r\n{\r\n";
                Click(App.Main, "compileApp_Click");
                Assert.Matches(@"ERROR: page0\.sc line \d+", App.Main.logtext);
                Assert.DoesNotContain("pic.bin", App.Main.logtext);
                Assert.Equal(new[] { "编译有错误，请根据错误日志检测源程序." }, App.Messages);
                Assert.False(File.Exists("../out/rom.bin"));
            });
        }

        [Fact]
        public void RefreshShowsRenderedWidgetsAndReadsPositionsBack()
        {
            App.NewProject();
            App.Run(() =>
            {
                AddWidget("button");
                AddWidget("picture");
                using (Bitmap red = new Bitmap(20, 20))
                {
                    using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
                    red.Save("../work/pic/red.bmp", ImageFormat.Bmp);
                }
                // Registers picture 1 as the 20x20 red bitmap saved above. p1's pic attribute then
                // points to it.
                DS.getds.ds["pic"]["1"] = new JObject { { "filename", "red.bmp" }, { "t", 0 }, { "w", 20 }, { "h", 20 }, { "tc", 65535 } };
                JToken com = DS.getds.ds["app"]["page"]["0"]["com"];
                com["p1"]["attr"]["pic"] = new JObject { { "val", 1 } };
                com["b1"]["attr"]["x1"] = new JObject { { "val", 200 } };
                com["b1"]["attr"]["x2"] = new JObject { { "val", 299 } };
                // p1 has no y1 before the refresh, so the value checked afterwards can only come
                // from the render output.
                Assert.Null(com["p1"]["attr"]["y1"]);
                FakeFontsAndPics();

                design d = App.Main.designform;
                // Refresh is invoked directly on the design form. Afterwards scn.pg is keyed by
                // page, then by widget name, including the page itself.
                d.pgtool_image_Click(null, EventArgs.Empty);

                Assert.DoesNotContain("ERROR:", App.Main.logtext);
                Assert.True(d.scn.pg["0"].ContainsKey("page"));
                Assert.True(d.scn.pg["0"].ContainsKey("b1"));
                // positions from scr.out: p1 gets its class defaults, b1 keeps what was set
                Assert.Equal(100, (int)com["p1"]["attr"]["y1"]["val"]);
                Assert.Equal(199, (int)com["p1"]["attr"]["y2"]["val"]);
                Assert.Equal(200, (int)com["b1"]["attr"]["x1"]["val"]);
                Assert.Equal(319, (int)com["page"]["attr"]["y2"]["val"]);
                // the canvas shows the picture inside p1 and the rendered page elsewhere
                Color inPic = d.scn.bp.GetPixel(60, 150);
                Assert.True(inPic.R > 200 && inPic.G < 60 && inPic.B < 60, inPic.ToString());
                Color bg = d.scn.bp.GetPixel(400, 280);
                Assert.NotEqual(Color.Black.ToArgb(), bg.ToArgb());
            });
        }
    }
}
