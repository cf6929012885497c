/*
 * Tests the 多语言 window against a freshly compiled project. Compile builds page 0 with a button and
 * the given script lines. Each test then opens a langform, reads and edits its grid, and calls the
 * form's private handlers by name through Handler. Rows finds grid rows by their slang cell, and
 * Type imitates the end of an edit so the form's own copying of translations runs. The tests check
 * that saved translations come back on reopening, that the filter matches text literally and shows
 * every row again when emptied, and that equal source texts share one translation through 填充 and
 * 清空.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WindowsFormsApp1;
using Xunit;

namespace Tests
{
    /// <summary>The 多语言 window on the texts of a compiled page with a button.</summary>
    public class LanguageTests
    {
        /// <summary>
        /// A new project with a button on page 0 and the given lines in its script, compiled as
        /// 编译运行 alone compiles it (no ../work/com.bin before); no saved translations.
        /// </summary>
        private static void Compile(string lines)
        {
            // Starts from a new project so the grid reflects this test's lines and the button
            // added below.
            App.NewProject();
            App.Run(() =>
            {
                // File.Delete does not throw for an absent file. Removing language.bin opens the
                // window with no stored translations, and removing com.bin matches the compile
                // path the summary describes.
                File.Delete("../work/language.bin");
                File.Delete("../work/com.bin");
                App.Main.designform.ComListSelect("button");
                App.Main.codeform.p.RebuileLoadCom();
                // The lines go in just ahead of start(); string.Replace inserts them before every
                // occurrence of that text.
                App.Main.codeform.cedit.Text = App.Main.codeform.cedit.Text.Replace("start();", lines + "\r\nstart();");
                App.Main.codeform.p.SavePro();
                // makepageval runs before CompileRunCmd, and the compiler's output must carry no
                // "ERROR:" for the test to go on.
                DS.getds.makepageval();
                Assert.DoesNotContain("ERROR:", DS.getds.CompileRunCmd(" /a app1 1"));
            });
        }

        /// <summary>
        /// Shows a new window; each test closes what it opened before opening another.
        /// </summary>
        private static langform Open()
        {
            langform f = new langform();
            f.Show();
            return f;
        }

        private static void Handler(langform f, string name, object sender, EventArgs e = null)
        {
            // Looks up the non-public instance handler by name and invokes it with sender and the
            // event args, or EventArgs.Empty when none are given, as the form's event wiring
            // would.
            typeof(langform).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new[] { sender, e ?? EventArgs.Empty });
        }

        private static DataGridViewRow[] Rows(langform f, string slang)
        {
            // Convert.ToString turns a null or DBNull cell into an empty string, so a row with no
            // slang value matches only an empty slang argument.
            return f.dg.Rows.Cast<DataGridViewRow>().Where(r => Convert.ToString(r.Cells["slang"].Value) == slang).ToArray();
        }

        /// <summary>Types a translation into a cell as the grid's end of edit passes it on.</summary>
        private static void Type(langform f, DataGridViewRow row, string field, string text)
        {
            row.Cells[field].Value = text;
            // Setting Value in code does not raise CellEndEdit, so the handler is called directly
            // with the column index of field and the row's index.
            Handler(f, "dg_CellEndEdit", f.dg, new DataGridViewCellEventArgs(f.dg.Columns[field].Index, row.Index));
        }

        [Fact]
        public void TranslationSavedComesBackWhenReopened()
        {
            // Two page texts; together with the button's own text they make the rows the test
            // looks up.
            Compile("ds(0, 0, \"Hello world\");\r\nds(0, 20, \"Welcome\");");
            App.Run(() =>
            {
                langform f = Open();
                // A text drawn on the page is listed with type page0, and the button's default
                // text with type button.
                Assert.Equal("page0", Rows(f, "Hello world").Single().Cells["type"].Value);
                Assert.Equal("button", Rows(f, "按钮文字").Single().Cells["type"].Value);
                Type(f, Rows(f, "Hello world")[0], "lang1", "Bonjour");
                f.langname[1].Text = "French";
                f.langqy[1].Checked = true;
                // Saving twice with nothing changed in between must write identical bytes to
                // language.bin.
                Handler(f, "savebutton_Click", null);
                byte[] first = File.ReadAllBytes("../work/language.bin");
                Handler(f, "savebutton_Click", null);
                Assert.Equal(first, File.ReadAllBytes("../work/language.bin"));
                f.Close();

                // A fresh window reads back what was saved: the typed translation, an empty string
                // for a text left untranslated in that language, the language name and its
                // checkbox, while slot 2 stays blank and unchecked.
                f = Open();
                Assert.Equal("Bonjour", Rows(f, "Hello world")[0].Cells["lang1"].Value);
                Assert.Equal("", Rows(f, "Welcome")[0].Cells["lang1"].Value);
                Assert.Equal("French", f.langname[1].Text);
                Assert.Equal("", f.langname[2].Text);
                Assert.True(f.langqy[1].Checked);
                Assert.False(f.langqy[2].Checked);
                f.Close();
            });
        }

        [Fact]
        public void FilterNarrowsRowsAndEmptyShowsAll()
        {
            // The third text holds a % so the filter can be checked for literal matching.
            Compile("ds(0, 0, \"Hello world\");\r\nds(0, 20, \"Welcome\");\r\nds(0, 40, \"5% off\");");
            App.Run(() =>
            {
                langform f = Open();
                int all = f.dg.Rows.Count;
                f.filtercol.Text = "slang";
                f.filterop.Text = "CONTAINS";
                // CONTAINS on slang with "llo wo" matches inside "Hello world" and no other text.
                f.filtervalue.Text = "llo wo";
                Handler(f, "filterbutton_Click", null);
                Assert.Equal(new object[] { "Hello world" }, f.dg.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["slang"].Value));
                // % is the text itself, not a wildcard.
                f.filtervalue.Text = "%";
                Handler(f, "filterbutton_Click", null);
                Assert.Equal(new object[] { "5% off" }, f.dg.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["slang"].Value));
                // IN takes a comma-separated list. The space after the comma does not stop 按钮文字
                // from matching, so Welcome and the button text give 2 rows.
                f.filterop.Text = "IN";
                f.filtervalue.Text = "Welcome, 按钮文字";
                Handler(f, "filterbutton_Click", null);
                Assert.Equal(2, f.dg.Rows.Count);
                // An empty value lifts the filter: the grid again holds as many rows as before,
                // and as many as f.lang.table.
                f.filtervalue.Text = "";
                Handler(f, "filterbutton_Click", null);
                Assert.Equal(all, f.dg.Rows.Count);
                Assert.Equal(f.lang.table.Rows.Count, all);
                f.Close();

                // A column name with a hyphen is one name.
                DataTable t = new DataTable();
                // SafeSelect takes the column name, the operator and the value separately; a bare
                // DataTable.Select expression would read font-name as font minus name.
                t.Columns.Add("font-name");
                t.Rows.Add("a");
                Assert.Single(t.SafeSelect("font-name", "=", "a"));
            });
        }

        /// <summary>
        /// Equal texts share an id, so a translation typed for one reaches all of them; 填充 fills
        /// only empty cells of its language, 清空 empties them all.
        /// </summary>
        [Fact]
        public void SharedIdFillAndClear()
        {
            // Hello world appears twice, so both rows share one id; Welcome is there for 填充 to
            // fill.
            Compile("ds(0, 0, \"Hello world\");\r\nds(0, 20, \"Hello world\");\r\nds(0, 40, \"Welcome\");");
            App.Run(() =>
            {
                langform f = Open();
                Type(f, Rows(f, "Hello world")[0], "lang2", "Hallo Welt");
                // The edit in one row reaches every row sharing its id, both in the grid and in
                // f.lang.table.
                Assert.All(Rows(f, "Hello world"), r => Assert.Equal("Hallo Welt", r.Cells["lang2"].Value));
                Assert.Equal(2, f.lang.table.Select("lang2 = 'Hallo Welt'").Length);

                // fillbutton[2] belongs to lang2, and the sender tells the handler which language
                // to fill.
                Handler(f, "fillbutton_Click", f.fillbutton[2]);
                Assert.All(Rows(f, "Hello world"), r => Assert.Equal("Hallo Welt", r.Cells["lang2"].Value));
                // Empty lang2 cells take the source text, the Hello world rows keep their
                // translation, and lang1 stays DBNull.
                Assert.Equal("Welcome", Rows(f, "Welcome")[0].Cells["lang2"].Value);
                Assert.Equal("按钮文字", Rows(f, "按钮文字")[0].Cells["lang2"].Value);
                Assert.Equal(DBNull.Value, Rows(f, "Welcome")[0].Cells["lang1"].Value);

                Handler(f, "clearbutton_Click", f.clearbutton[2]);
                // A DataTable filter that compares DBNull with '' is not true, so this finds no
                // row whether clearing wrote empty strings or nulls.
                Assert.Empty(f.lang.table.Select("lang2 <> ''"));
                f.Close();
            });
        }
    }
}
