using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WindowsFormsApp1;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The 字库 tab: 生成全部字库 and the custom glyph editor, through the form's handlers.
    /// </summary>
    public class FontTests
    {
        /// <summary>
        /// Brings the fontform under test into play.
        /// </summary>
        private static fontform F => App.Main.fontform;

        private static T Field<T>(string name) =>
            (T)typeof(fontform).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(F);

        private static void Call(string name, params object[] args) =>
            typeof(fontform).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, args);

        /// <summary>A new project, shown on the 字库 tab, without custom glyphs.</summary>
        private static void Start()
        {
            App.NewProject();
            App.Run(() =>
            {
                // Deleting missing files is harmless, since File.Delete does not throw for a file
                // that does not exist.
                File.Delete("../work/customerfont.json");
                foreach (string f in Directory.GetFiles("../out", "font*.bin")) File.Delete(f);
                // First throws if no tab is tagged font.
                App.Main.tabControl1.SelectedTab = App.Main.tabControl1.TabPages.Cast<TabPage>().First(t => (string)t.Tag == "font");
                App.Pump(100);
            });
        }

        /// <summary>Types v into the grid cell of font key, column col.</summary>
        private static void SetCell(string key, string col, string v)
        {
            DataGridView grid = Field<DataGridView>("fontgrid");
            // Sets the cell value directly rather than through an editor. The first test shows
            // such writes reach DS and project.ini.
            grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["key"].Value == key).Cells[col].Value = v;
        }

        /// <summary>dotm and the glyph of code in ../out/font&lt;key&gt;.bin (null when absent).</summary>
        private static byte[] Glyph(string key, int code, out int dotm)
        {
            // Font file format: a 16-bit dotm, a 16-bit count n, n sorted 16-bit codes, then one
            // dotm*dotm/8-byte bitmap per code in the same order. Returns null when the code is
            // absent.
            byte[] d = File.ReadAllBytes("../out/font" + key + ".bin");
            dotm = BitConverter.ToUInt16(d, 0);
            int n = BitConverter.ToUInt16(d, 2);
            int[] codes = Enumerable.Range(0, n).Select(i => (int)BitConverter.ToUInt16(d, 4 + 2 * i)).ToArray();
            Assert.Equal(codes.OrderBy(c => c), codes);
            int k = Array.IndexOf(codes, code);
            // Example: dotm 16 gives 16*16/8 = 32 bytes per glyph and dotm 32 gives 128. Glyph k
            // starts after the 4-byte header and the 2n-byte code table.
            int gs = dotm * dotm / 8;
            return k < 0 ? null : d.Skip(4 + 2 * n + k * gs).Take(gs).ToArray();
        }

        [Fact]
        public void GenerateWritesEveryFontButTtfAndPassesChkOutFile()
        {
            Start();
            App.Run(() =>
            {
                // Before any font exists, ChkOutFile returns true and queues the font prompt, so
                // true here reports a missing file.
                Assert.True(DS.getds.ChkOutFile());
                Assert.Contains("请先生成汉字库点阵", App.Messages.Last());
                // Font 5 switches to t 3, which generation skips (font5.bin stays absent). Font 6
                // gains strings. Font 2 gets a non-numeric t, which is stored as 0.
                SetCell("5", "t", "3");
                SetCell("6", "strings", "文A\r\n");
                SetCell("2", "t", "x");
                Assert.Equal(3, (int)DS.getds.ds["font"]["5"]["t"]);
                Assert.Equal("文A\r\n", (string)DS.getds.ds["font"]["6"]["strings"]);
                Assert.Equal(0, (int)DS.getds.ds["font"]["2"]["t"]);
                Assert.Contains("文A", File.ReadAllText("../work/project.ini"));

                // Glyphs of customerfont.json under lower-case keys, one set and one to make.
                File.WriteAllText("../work/customerfont.json", "{\"6\": {\"b0a1\": \"0x00,0x00,0x00,0x00,0x10\", \"b0a2\": \"\"}}");
                Call("makeall_Click", null, EventArgs.Empty);
                Assert.Equal("字库生成完成。", App.Messages.Last());
                byte[] mine = new byte[32];
                mine[4] = 0x10;
                Assert.Equal(mine, Glyph("6", 0xB0A1, out int dotm));
                Assert.Equal(new byte[32], Glyph("6", 0xB0A2, out dotm));
                File.Delete("../work/customerfont.json");
                // Every font except 5 is written to both ../out and ../work/font.
                foreach (string k in new[] { "0", "1", "2", "3", "4", "6" })
                    Assert.True(File.Exists("../out/font" + k + ".bin") && File.Exists("../work/font/font" + k + ".bin"), k);
                Assert.False(File.Exists("../out/font5.bin"));

                // Font 1 (t 4) has no dotm: 16 dots. Font 6 holds ASCII and its strings, drawn.
                Assert.NotNull(Glyph("1", 'A', out dotm));
                Assert.Equal(16, dotm);
                // 0xCEC4 is the GB2312 code of 文, which the strings cell added to font 6. Font 3
                // holds ASCII glyphs such as ~ at 32 dots but not 文. The \r from the strings cell
                // gets no glyph.
                Assert.Contains(Glyph("6", 0xCEC4, out dotm), b => b != 0);
                Assert.Contains(Glyph("3", '~', out dotm), b => b != 0);
                Assert.Equal(32, dotm);
                Assert.Null(Glyph("3", 0xCEC4, out dotm));
                Assert.Null(Glyph("6", '\r', out dotm));

                // pic.bin is made only when absent and removed afterwards, so ChkOutFile can pass
                // without leaving an extra file behind.
                bool pic = File.Exists("../out/pic.bin");
                if (!pic) File.WriteAllBytes("../out/pic.bin", new byte[4096]);
                Assert.False(DS.getds.ChkOutFile());
                if (!pic) File.Delete("../out/pic.bin");
            });
        }

        [Fact]
        public void GlyphAddedEditedAndSavedGoesIntoTheNextFont()
        {
            Start();
            App.Run(() =>
            {
                SetCell("6", "strings", "中");
                // A 4-byte font6.bin is put in work/font; the asserts show that saving a glyph
                // deletes it.
                File.WriteAllBytes("../work/font/font6.bin", new byte[4]);
                ComboBox fontsel = Field<ComboBox>("fontsel");
                fontsel.SelectedIndex = fontsel.Items.IndexOf("6:16点阵字库");
                TextBox hzbox = Field<TextBox>("hzbox");
                hzbox.Text = "中";
                Call("addhz_Click", null, EventArgs.Empty);
                hzbox.Text = "A";
                Call("addhz_Click", null, EventArgs.Empty);
                // € is outside GB2312, so the third add is refused with a message, leaving 中 and A
                // in the list.
                hzbox.Text = "€";
                Call("addhz_Click", null, EventArgs.Empty);
                Assert.Contains("不在GB2312", App.Messages.Last());

                // The first glyph of the list, then dots (3,2) and (4,2) set, (4,2) cleared.
                Call("hzlistbox_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Assert.Equal("D6D0", F.de.hz.hznm);
                // Editor cells are 13 pixels apart after a 3-pixel margin, and the +6 lands
                // mid-cell. These points are columns 3 and 4 of row 2. A left click sets a dot and
                // a right click clears it, leaving only (3,2).
                Call("editbox_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 3 + 13 * 3 + 6, 3 + 13 * 2 + 6, 0));
                Call("editbox_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 3 + 13 * 4 + 6, 3 + 13 * 2 + 6, 0));
                Call("editbox_MouseDown", null, new MouseEventArgs(MouseButtons.Right, 1, 3 + 13 * 4 + 6, 3 + 13 * 2 + 6, 0));
                Call("savehz_Click", null, EventArgs.Empty);

                JObject cf = JObject.Parse(File.ReadAllText("../work/customerfont.json"));
                hz_class hz = new hz_class("D6D0", 16);
                hz.LoadHzDot((string)cf["6"]["D6D0"]);
                // With 16 dots a row is 2 bytes, so row 2 starts at byte 4. Column 3 is bit 0x10,
                // counting from 0x80 for column 0.
                byte[] want = new byte[32];
                want[4] = 0x10;
                Assert.Equal(want, hz.dots);
                Assert.False(File.Exists("../work/font/font6.bin"));

                // The second glyph, A, deleted.
                Call("hzlistbox_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 4 + 36 + 5, 10, 0));
                Assert.Equal("0041", F.de.hz.hznm);
                Call("delhz_Click", null, EventArgs.Empty);
                Assert.Null(JObject.Parse(File.ReadAllText("../work/customerfont.json"))["6"]["0041"]);

                // The saved glyph replaces the drawn 中 in the next font.
                Call("makeall_Click", null, EventArgs.Empty);
                Assert.Equal(want, Glyph("6", 0xD6D0, out int dotm));
                Assert.Contains(Glyph("6", 'A', out dotm), b => b != 0);
                File.Delete("../work/customerfont.json");
            });
        }
    }
}
