/*
 * Covers the widget attribute tables, the page value file, the script formatter and the code
 * editor's folding. Record builds the 256-byte attribute records that a class's .ini file holds.
 * The first test writes a gauge class from four such records, reloads the classes from disk,
 * checks how comlist stores each field, and then removes the class again. The value-file test
 * places a button, sets its attributes, runs makepageval and decodes page0.val by key hash. Both
 * the formatter and the folding tests use Script, whose literals and comment contain braces.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;
using Newtonsoft.Json.Linq;
using WindowsFormsApp1;
using Xunit;

namespace Tests
{
    public class ClassesTests
    {
        /// <summary>
        /// Layout: name at 0 (32 bytes), type at 32, fs at 33, val as a 32-bit int at 36, valstr at
        /// 40, sm at 104 and fsv at 168 (the last 88 bytes). Unused bytes stay zero, so each string
        /// ends in a zero. A string longer than its slot overwrites the next field, and one that
        /// runs past byte 256 makes CopyTo throw.
        /// </summary>
        private static byte[] Record(string name, byte type, byte fs, int val, string valstr, string sm, string fsv)
        {
            Encoding gbk = Encoding.GetEncoding("GBK");
            byte[] r = new byte[256];
            gbk.GetBytes(name).CopyTo(r, 0);
            r[32] = type;
            r[33] = fs;
            BitConverter.GetBytes(val).CopyTo(r, 36);
            gbk.GetBytes(valstr).CopyTo(r, 40);
            gbk.GetBytes(sm).CopyTo(r, 104);
            gbk.GetBytes(fsv).CopyTo(r, 168);
            return r;
        }

        [Fact]
        public void WidgetAttributeTableLoadsIntoComlist()
        {
            App.NewProject();
            App.Run(() =>
            {
                // x1 is type 0 with a negative val, and mode carries an fsv option list. title is
                // type 1 with a string value, and onhit is type 4, which the asserts show loads
                // with fs 11 and becomes the class's default event.
                File.WriteAllBytes("../work/com/gauge.ini", Record("x1", 0, 0, -5, "", "左边", "")
                    .Concat(Record("mode", 0, 0, 1, "", "模式", "0:关;1:开")).Concat(Record("title", 1, 0, 0, "仪表", "标题", ""))
                    .Concat(Record("onhit", 4, 0, 0, "", "点击事件", "")).ToArray());
                File.WriteAllText("../work/com/gauge.cc", "");
                DS.getds.ReLoadCOMsFromDisk();
                JToken attr = DS.getds.ds["app"]["comlist"]["gauge"]["attr"];
                Assert.Equal(-5, (int)attr["x1"]["val"]);
                Assert.Equal("0:关;1:开", (string)attr["mode"]["fsv"]);
                Assert.Equal("仪表", (string)attr["title"]["val"]);
                Assert.Equal("标题", (string)attr["title"]["sm"]);
                Assert.Equal(11, (int)attr["onhit"]["fs"]);
                Assert.Equal("onhit", DS.getds.GetComDefaultEventName("gauge"));
                File.Delete("../work/com/gauge.ini");
                File.Delete("../work/com/gauge.cc");
                // After both files are deleted, the reload drops gauge from comlist entirely.
                DS.getds.ReLoadCOMsFromDisk();
                Assert.Null(DS.getds.ds["app"]["comlist"]["gauge"]);
            });
        }

        [Fact]
        public void PageValuesAreWrittenToValFile()
        {
            App.NewProject();
            App.Run(() =>
            {
                MainWindowTests.Place("button");
                // Per the asserts, this places b1 with x1 10 and y2 49.
                MainWindowTests.Click(50, 30);
                DS.getds.ds["app"]["page"]["0"]["com"]["b1"]["attr"]["text"] = new JObject { ["val"] = "确定" };
                DS.getds.ds["app"]["page"]["0"]["com"]["b1"]["attr"]["onclick"] = new JObject { ["val"] = "x" };
                DS.getds.makepageval();
            });
            // The file is read after App.Run has returned, under App.Root rather than the relative
            // ../out path.
            byte[] b = File.ReadAllBytes(Path.Combine(App.Root, "out", "page0.val"));
            int n = BitConverter.ToInt32(b, 0);
            // Finds the key's index among the n hashes that follow the count, then reads the value
            // word at the same index in the value table that follows the hashes. First throws when
            // the key is absent.
            uint Value(string key)
            {
                uint h = DS.getds.Hash_string(key);
                int i = Enumerable.Range(0, n).First(k => BitConverter.ToUInt32(b, 4 + 4 * k) == h);
                return BitConverter.ToUInt32(b, 4 + 4 * n + 4 * i);
            }
            Assert.Equal(5, n);
            Assert.Equal(10u, Value("b1.x1"));
            Assert.Equal(49u, Value("b1.y2"));
            uint s = Value("b1.text");
            Assert.Equal(0x80000000u, s & 0x80000000u);
            // A string value has its top bit set, and its low 31 bits give an offset into the
            // string area that begins at 4 + 8n, after the count, the hashes and the values. The
            // text runs up to the next zero byte.
            int at = 4 + 8 * n + (int)(s & 0x7FFFFFFF);
            Assert.Equal("确定", Encoding.GetEncoding("GBK").GetString(b, at, Array.IndexOf(b, (byte)0, at) - at));
        }

        /// <summary>
        /// The braces inside the string literals and after // must not count, so they check that
        /// the formatter and the folder look only at code.
        /// </summary>
        private const string Script = "#region init\r\nvoid b1.onclick()\r\n{\r\nif (a) {\r\nds(\"{\"); // {\r\nds(\"}\");\r\n}\r\n}\r\n#endregion\r\nstart();";

        [Fact]
        public void FormatIndentsByBracesOutsideLiterals()
        {
            // Expected result: four spaces per brace depth, and a line that starts with a closing
            // brace is dedented. #region, #endregion and top-level lines stay at column 0.
            Assert.Equal("#region init\r\nvoid b1.onclick()\r\n{\r\n    if (a) {\r\n        ds(\"{\"); // {\r\n        ds(\"}\");\r\n    }\r\n}\r\n#endregion\r\nstart();",
                CSharpFormatHelper.FormatCSharpCode(Script));
        }

        [Fact]
        public void EditorFoldsBracesAndRegions()
        {
            App.NewProject();
            App.Run(() =>
            {
                // Switches to the script tab and pumps pending messages before the editor's text
                // is set.
                App.Main.tabControl1.SelectedIndex = 1;
                App.Pump();
                App.Main.codeform.cedit.Text = Script;
                var folds = App.Main.codeform.cedit.Document.FoldingManager.FoldMarkers
                    .Select(f => f.FoldType + " " + f.StartLine + "-" + f.EndLine).ToList();
                // Zero-based lines: the if block is 3-6, the function body 2-7, and the region
                // 0-8, which covers all but the final start() line.
                Assert.Equal(new[] { "TypeBody 3-6", "TypeBody 2-7", "Region 0-8" }, folds);
                // A right-click shows code.cs's menu: Mono's TextBox menu would come first.
                TextBox box = App.Main.codeform.cedit.Controls.OfType<TextBox>().First();
                // Reads the private context_menu field of Control on the editor's inner TextBox.
                Assert.Null(typeof(Control).GetField("context_menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "当前代码格式化").PerformClick();
                Assert.Equal(CSharpFormatHelper.FormatCSharpCode(Script), App.Main.codeform.cedit.Text);
                // A summary without <returns> folds to its last line and leaves the region whole.
                App.Main.codeform.cedit.Text = "#region a\r\n/// <summary>\r\n/// Clicks.\r\n/// </summary>\r\nvoid b1.onclick()\r\n{\r\n}\r\n#endregion";
                Assert.Equal(new[] { "TypeBody 1-3", "TypeBody 5-6", "Region 0-7" }, App.Main.codeform.cedit.Document.FoldingManager.FoldMarkers
                    .Select(f => f.FoldType + " " + f.StartLine + "-" + f.EndLine));
            });
        }
    }
}
