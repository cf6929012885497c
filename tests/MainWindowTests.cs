/*
 * Drives the main designer window through its own handlers. Place picks a widget class in the
 * toolbox, Click presses and releases on the canvas, and Saved reads a widget's page 0 entry back
 * out of ../work/project.ini, so assertions check what reached disk. Each test runs inside
 * App.Run, mostly after App.NewProject. The tests cover the start page, refusal of a second
 * instance, key moves and deletes, copy and paste, double-click handlers, code completion, find
 * and save in the script editor, and the help window.
 */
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
    public class MainWindowTests
    {
        /// <summary>Places a widget of the class as a click in the toolbox does.</summary>
        internal static void Place(string cls)
        {
            ListView box = App.Main.comlistview;
            // Clears any earlier selection so the handler sees just the item picked here; First
            // throws when no toolbox item has this Tag.
            box.SelectedItems.Clear();
            box.Items.Cast<ListViewItem>().First(i => (string)i.Tag == cls).Selected = true;
            // comlistview_Click reads the selection, so the item is selected before the handler
            // runs.
            App.Call(App.Main, "comlistview_Click", box, EventArgs.Empty);
        }

        /// <summary>A mouse click on the canvas at (x, y).</summary>
        internal static void Click(int x, int y)
        {
            // Down and up at the same point with the left button and no move in between, so the
            // canvas gets a click at (x, y) rather than a drag.
            App.Call(App.Main.designform, "pb1_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            App.Call(App.Main.designform, "pb1_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        internal static JToken Saved(string com)
        {
            // Indexes the JSON by app, page, 0 and com; a widget missing from com gives null,
            // which the delete checks rely on.
            return JObject.Parse(File.ReadAllText("../work/project.ini"))["app"]["page"]["0"]["com"][com];
        }

        [Fact]
        public void StartShowsNewProjectStartPage()
        {
            App.NewProject();
            App.Run(() =>
            {
                // A new project opens on page 0 named 开机界面, with the page's loadcom line in the
                // script and four widget classes in the toolbox.
                Assert.Equal(1, DS.getds.online);
                Assert.Equal("0:开机界面", App.Main.pagelist.SelectedItem);
                Assert.Equal("0", App.Main.designform.selpage);
                Assert.Contains("class page=loadcom(page);", App.Main.codeform.cedit.Text);
                Assert.Equal(4, App.Main.comlistview.Items.Count);
            });
        }

        [Fact]
        public void SecondInstanceIsRefused()
        {
            App.Run(() =>
            {
                // Messages is cleared first so the assertion sees what this second window reports.
                App.Messages.Clear();
                Form1 second = new Form1();
                DS.getds.mainform = App.Main;
                second.Show();
                App.Pump();
                // The second window shows this message and stays hidden.
                Assert.Contains("程序已经在运行，不能同时运行两个。", App.Messages);
                Assert.False(second.Visible);
            });
        }

        [Fact]
        public void ToolboxPlacesWidgetAndKeysMoveAndDeleteIt()
        {
            App.NewProject();
            App.Run(() =>
            {
                design d = App.Main.designform;
                // A placed button is named b1, selected, and given its loadcom line in the script.
                Place("button");
                Assert.Equal("b1", d.selcomname);
                Assert.True(d.ht.ContainsKey("b1"));
                Assert.Contains("class b1=loadcom(button);", App.Main.codeform.cedit.Text);
                Click(50, 30);
                // One Right and one Down press; saved x1 and y1 of 11 show that each key reached
                // project.ini at once.
                d.design_KeyDown(d, new KeyEventArgs(Keys.Right));
                d.design_KeyDown(d, new KeyEventArgs(Keys.Down));
                Assert.Equal(11, (int)Saved("b1")["attr"]["x1"]["val"]);
                Assert.Equal(11, (int)Saved("b1")["attr"]["y1"]["val"]);
                // With App.Answer at No the Delete key leaves b1 saved; with Yes it goes from
                // project.ini and from the script.
                App.Answer = DialogResult.No;
                d.design_KeyDown(d, new KeyEventArgs(Keys.Delete));
                Assert.NotNull(Saved("b1"));
                App.Answer = DialogResult.Yes;
                d.design_KeyDown(d, new KeyEventArgs(Keys.Delete));
                Assert.Null(Saved("b1"));
                Assert.DoesNotContain("b1", App.Main.codeform.cedit.Text);
            });
        }

        [Fact]
        public void WidgetFromTheToolboxTakesKeysAndCopyAtOnce()
        {
            App.NewProject();
            App.Run(() =>
            {
                design d = App.Main.designform;
                Place("button");
                // Of two buttons, b1 and b2, the later one is selected, so the arrow key moves b2
                // and b1 gets no x1 at all.
                Place("button");
                d.design_KeyDown(d, new KeyEventArgs(Keys.Right));
                Assert.Equal(11, (int)Saved("b2")["attr"]["x1"]["val"]);
                Assert.Null(Saved("b1")["attr"]["x1"]);
                // Copy works on the new widget without a canvas click; the clipboard holds JSON
                // with b2 under com.
                App.Call(App.Main, "ctrlCMenuItem_Click", null, EventArgs.Empty);
                Assert.NotNull(JObject.Parse(Clipboard.GetText())["com"]["b2"]);
            });
        }

        [Fact]
        public void CopyAndPasteAddsACopy()
        {
            App.NewProject();
            App.Run(() =>
            {
                App.Main.tabControl1.SelectedIndex = 0;
                Place("text");
                Click(50, 70);
                // ChangeCtrlCVStatus refreshes the Enabled state of the copy and paste items, so
                // it runs after the click and again after the copy.
                d_ChangeStatus();
                Assert.True(App.Main.ctrlCMenuItem.Enabled);
                App.Call(App.Main, "ctrlCMenuItem_Click", null, EventArgs.Empty);
                d_ChangeStatus();
                Assert.True(App.Main.ctrlVMenuItem.Enabled);
                // Pasting t1 makes t2 with the same comclass and its own loadcom line.
                App.Call(App.Main, "ctrlVMenuItem_Click", null, EventArgs.Empty);
                Assert.NotNull(Saved("t2"));
                Assert.Equal((string)Saved("t1")["comclass"], (string)Saved("t2")["comclass"]);
                Assert.Contains("class t2=loadcom(text);", App.Main.codeform.cedit.Text);
            });
        }

        private static void d_ChangeStatus()
        {
            App.Main.designform.ChangeCtrlCVStatus();
        }

        [Fact]
        public void DoubleClickAddsAndShowsEventHandler()
        {
            App.NewProject();
            App.Run(() =>
            {
                Place("button");
                Click(50, 30);
                // Double-clicking the selected b1 adds an onclick handler ahead of start() and
                // switches to the code tab.
                App.Call(App.Main.designform, "pb1_DoubleClick", null, EventArgs.Empty);
                Assert.Equal("code", App.Main.tabControl1.SelectedTab.Tag);
                string text = App.Main.codeform.cedit.Text;
                Assert.Contains("void b1.onclick()", text);
                Assert.True(text.IndexOf("void b1.onclick()") < text.IndexOf("start();"));
                // Caret.Line and the Split array both count from 0, so the handler's header is
                // expected two lines above the caret.
                int line = App.Main.codeform.cedit.ActiveTextAreaControl.Caret.Line;
                Assert.StartsWith("void b1.onclick()", text.Split('\n')[line - 2]);
            });
        }

        [Fact]
        public void TypingOpensCompletionAndEnterReplacesTheWord()
        {
            App.NewProject();
            App.Run(() =>
            {
                // Selects tab 1 and pumps messages so the switch takes effect before typing.
                App.Main.tabControl1.SelectedIndex = 1;
                App.Pump();
                // A new line with s typed makes App.Main.p2 visible.
                TextEditorControlType(App.Main.codeform.cedit, "start();", "\r\ns");
                Assert.True(App.Main.p2.Visible);
                // Each key sent to lb1 extends the word; after y, s and i one item is left,
                // labelled 系统函数.
                foreach (char c in "ysi") App.Call(App.Main, "lb1_KeyPress", null, new KeyPressEventArgs(c));
                Assert.Single(App.Main.lb1.Items);
                Assert.Equal("系统函数", App.Main.lsm.Text);
                // Enter puts sysinfo in place of the typed s and hides p2.
                App.Call(App.Main, "lb1_KeyDown", null, new KeyEventArgs(Keys.Enter));
                Assert.False(App.Main.p2.Visible);
                Assert.Contains("start();\r\nsysinfo\r\n", App.Main.codeform.cedit.Text);
                // A space typed into the list goes into the script and ends the word.
                TextEditorControlType(App.Main.codeform.cedit, "sysinfo", "\r\nlet");
                Assert.True(App.Main.p2.Visible);
                App.Call(App.Main, "lb1_KeyPress", null, new KeyPressEventArgs(' '));
                Assert.False(App.Main.p2.Visible);
                Assert.Contains("sysinfo\r\nlet \r\n", App.Main.codeform.cedit.Text);
            });
        }

        /// <summary>Types text character by character after the first occurrence of after.</summary>
        private static void TextEditorControlType(ICSharpCode.TextEditor.TextEditorControl cedit, string after, string text)
        {
            // The characters go into the first TextBox among the editor's child controls; each
            // SelectedText assignment inserts one character at the caret, so the text arrives as
            // separate keystrokes.
            TextBox box = cedit.Controls.OfType<TextBox>().First();
            box.SelectionStart = cedit.Text.IndexOf(after) + after.Length;
            foreach (char c in text) box.SelectedText = c.ToString();
        }

        [Fact]
        public void CtrlFFindsAndCtrlSSaves()
        {
            App.NewProject();
            App.Run(() =>
            {
                code c = App.Main.codeform;
                // Ctrl+F opens efind, and FindNext selects the first loadcom in the script.
                c.cedit_keyevent(null, new KeyEventArgs(Keys.F | Keys.Control));
                c.efind.findtext.Text = "loadcom";
                c.efind.FindNext();
                Assert.Equal("loadcom", c.cedit.ActiveTextAreaControl.SelectionManager.SelectedText);
                c.closefind();
                // The edit is saved by Ctrl+S rather than SavePro and read back from page0.sc with
                // ReadGBKFile.
                c.cedit.Text = c.cedit.Text.Replace("start();", "start();\r\nlet a=1;");
                c.cedit_keyevent(null, new KeyEventArgs(Keys.S | Keys.Control));
                Assert.Contains("let a=1;", DS.getds.ReadGBKFile("../work/app1/page0.sc"));
            });
        }

        [Fact]
        public void HelpShowsFunctionAndWidgetEntries()
        {
            App.NewProject();
            App.Run(() =>
            {
                // The pump lets the help window open and set helpcmisopen.
                DS.getds.openhelp();
                App.Pump();
                Assert.True(DS.getds.helpcmisopen);
                // helpkey shows a system function by its name and a widget by com_ followed by its
                // class.
                DS.getds.helpkey("sysinfo");
                Assert.Contains("显示系统信息", DS.getds.cm.entry.Text);
                DS.getds.helpkey("com_button");
                Assert.Contains("onclick", DS.getds.cm.entry.Text);
                DS.getds.cm.Close();
                App.Pump();
                Assert.False(DS.getds.helpcmisopen);
                Assert.Null(DS.getds.cm);
            });
        }
    }
}
