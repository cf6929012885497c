/*
 * Runs the main window's menu commands and toolbar actions against the page data under
 * DS.getds.ds. Pages reads that data, Get pulls private fields by reflection, Click finds a menu
 * item by its text anywhere in menuStrip1 and performs it, and Answering fills any modal ComboBox
 * dialog a handler opens. Set and Place write attribute values straight into the data, after which
 * a handler or ReflushData acts on them. The tests follow a project through save as and open, a
 * new project, the model choice, page add, delete, back and reset, group alignment, deletes, the
 * 64-widget cap, page export and import, page download and the code font size.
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
    /// <summary>The main window's menu commands, run through their handlers.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Json.NET indexers return the child tokens themselves, so writes made through Pages, as
        /// Set does, land in DS.getds.ds.
        /// </summary>
        static JObject Pages => (JObject)DS.getds.ds["app"]["page"];

        /// <summary>
        /// Reads a non-public instance field of o by name.
        /// </summary>
        static object Get(object o, string field) =>
            o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static void Handler(string name) => App.Call(App.Main, name, null, EventArgs.Empty);

        /// <summary>Clicks the menu item with this text, as a user would.</summary>
        static void Click(string text)
        {
            MenuStrip menu = (MenuStrip)Get(App.Main, "menuStrip1");
            // Searches depth-first: each item either matches or hands back the first match among
            // its drop-down items, and FirstOrDefault keeps the first non-null, so earlier menus
            // win when texts repeat.
            ToolStripMenuItem Find(ToolStripItemCollection items) =>
                items.OfType<ToolStripMenuItem>().Select(i => i.Text == text ? i : Find(i.DropDownItems)).FirstOrDefault(i => i != null);
            Find(menu.Items).PerformClick();
        }

        /// <summary>Runs a handler that asks for a value, answering its dialog with value.</summary>
        static void Answering(string value, Action act)
        {
            // A Forms timer ticks through the message loop, so it keeps firing while a modal
            // dialog opened by act is showing; it looks every 50 ms.
            Timer t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    ComboBox box = f.Controls.OfType<ComboBox>().FirstOrDefault();
                    // Modal forms without a ComboBox are left alone.
                    if (box == null) continue;
                    box.Text = value;
                    // Setting DialogResult on a modal form closes it, so the handler carries on
                    // with value as the answer.
                    f.DialogResult = DialogResult.OK;
                }
            };
            t.Start();
            // Disposing stops the timer, so dialogs opened after act are not answered.
            try { act(); } finally { t.Dispose(); }
        }

        static JToken Attr(string page, string com) => Pages[page]["com"][com]["attr"];
        static int Val(string page, string com, string a) => (int)Attr(page, com)[a]["val"];

        /// <summary>
        /// Replaces the whole attribute entry with a fresh object holding val, dropping anything
        /// else it held.
        /// </summary>
        static void Set(string page, string com, string a, int v) => Attr(page, com)[a] = new JObject { ["val"] = v };

        static void Place(string com, params int[] xy)
        {
            // xy gives x1, y1, x2 and y2 in that order and needs at least four values.
            for (int i = 0; i < 4; i++) Set("0", com, new[] { "x1", "y1", "x2", "y2" }[i], xy[i]);
        }

        static string Script(string nn) => File.ReadAllText("../work/app1/page" + nn + ".sc");

        [Fact]
        public void ArchiveOpenedAgainShowsItsSavedPagesAndScripts()
        {
            App.NewProject();
            App.Run(() =>
            {
                string zip = Path.Combine(App.Root, "saved.zip");
                Click("新建页面");
                App.Main.codeform.cedit.Text += "//saved\r\n";
                // The archive holds pages 0 and 1 and the //saved script edit.
                App.Main.SaveProjectAs(zip);

                // Page 2, its script and the //changed edit all come after the save and must be
                // gone once the archive is opened again.
                Click("新建页面");
                App.Main.PageSelect("2");
                App.Main.codeform.cedit.Text += "//page2\r\n";
                App.Main.PageSelect("0");
                App.Main.codeform.cedit.Text += "//changed\r\n";
                App.Main.OpenProject(zip);

                // Pages come back as 0 and 1, page 2's script file is removed, and the title names
                // the archive.
                Assert.Equal(new[] { "0", "1" }, Pages.Properties().Select(p => p.Name));
                Assert.Equal(2, App.Main.pagelist.Items.Count);
                Assert.Contains("//saved", App.Main.codeform.cedit.Text);
                Assert.DoesNotContain("//changed", App.Main.codeform.cedit.Text + Script("0"));
                Assert.False(File.Exists("../work/app1/page2.sc"));
                Assert.Equal("串口屏设计器 - " + zip, App.Main.Text);
            });
        }

        [Fact]
        public void NewProjectKeepsNothingOfTheOldOne()
        {
            App.NewProject();
            App.Run(() =>
            {
                // Page 1 is made, selected and saved, so page1.sc exists before NewProject runs.
                Click("新建页面");
                App.Main.PageSelect("1");
                App.Main.codeform.p.SavePro();
                App.Main.NewProject();

                // NewProject leaves only page 0, removes page1.sc, makes page 0 current and
                // disables backMenuItem.
                Assert.Equal(new[] { "0" }, Pages.Properties().Select(p => p.Name));
                Assert.False(File.Exists("../work/app1/page1.sc"));
                Assert.Equal("0", App.Main.codeform.p.pagenn);
                Assert.False(((ToolStripMenuItem)Get(App.Main, "backMenuItem")).Enabled);
            });
        }

        [Fact]
        public void ModelChoiceRedrawsAtItsSizeAndMovesAppAndPageCorners()
        {
            App.NewProject();
            App.Run(() =>
            {
                // Corners as a preview (ReadValByScrout) stores them.
                foreach (string com in new[] { "app", "page" }) Place(com, 0, 0, 479, 319);
                // Choosing sHMIctrlESP32W70 redraws the canvas at 800 by 480 and moves each x2 and
                // y2 from 479 and 319 to the last pixel, 799 and 479, in both app and page.
                Answering("sHMIctrlESP32W70", () => Handler("model_Click"));

                System.Drawing.Image img = ((PictureBox)Get(App.Main.designform, "pb1")).Image;
                Assert.Equal(new System.Drawing.Size(800, 480), img.Size);
                foreach (string com in new[] { "app", "page" })
                {
                    Assert.Equal(799, Val("0", com, "x2"));
                    Assert.Equal(479, Val("0", com, "y2"));
                }
                // The chosen model is written to project.ini.
                Assert.Contains("sHMIctrlESP32W70", File.ReadAllText("../work/project.ini"));
            });
        }

        [Fact]
        public void PagesAreMadeDeletedAndGoneBackTo()
        {
            App.NewProject();
            App.Run(() =>
            {
                Click("新建页面");
                Click("新建页面");
                // Visiting 1 and then 2 leaves 1 to go back to.
                App.Main.PageSelect("1");
                App.Main.PageSelect("2");
                Click("返回上一页");
                Assert.Equal("1", App.Main.designform.selpage);
                Assert.Equal("1", App.Main.codeform.p.pagenn);

                // With No the page stays. With Yes page 1 goes along with page1.sc, even with an
                // unsaved script edit; page 2 becomes current and backMenuItem is disabled.
                App.Answer = DialogResult.No;
                Click("删除页面");
                Assert.NotNull(Pages["1"]);

                App.Answer = DialogResult.Yes;
                App.Main.codeform.cedit.Text += "//edited\r\n";
                Click("删除页面");
                Assert.Null(Pages["1"]);
                Assert.False(File.Exists("../work/app1/page1.sc"));
                Assert.Equal("2", App.Main.designform.selpage);
                Assert.False(((ToolStripMenuItem)Get(App.Main, "backMenuItem")).Enabled);

                // A page without its own dr loads when the widget list has no page class either.
                ((JObject)DS.getds.ds["app"]["comlist"]).Remove("page");
                App.Main.PageSelect("0");
                Assert.Equal("0", App.Main.codeform.p.pagenn);
            });
        }

        [Fact]
        public void ResetPageDropsItsWidgetsAndScript()
        {
            App.NewProject();
            App.Run(() =>
            {
                // One button and a script edit saved into page0.sc give the reset something to
                // drop.
                App.Main.designform.ComListSelect("button");
                App.Main.codeform.cedit.Text += "//mine\r\n";
                App.Main.codeform.p.SavePro();
                Click("重置页面");
                // After 重置页面 only app and page remain, the script loses //mine, and page0.sc is
                // deleted.
                Assert.Equal(new[] { "app", "page" }, ((JObject)Pages["0"]["com"]).Properties().Select(p => p.Name));
                Assert.DoesNotContain("//mine", App.Main.codeform.cedit.Text);
                Assert.False(File.Exists("../work/app1/page0.sc"));
            });
        }

        [Fact]
        public void GroupAlignsLeftAndSpacesEvenly()
        {
            App.NewProject();
            App.Run(() =>
            {
                design d = App.Main.designform;
                foreach (int i in new[] { 1, 2, 3 }) d.ComListSelect("button");
                Place("b1", 10, 10, 59, 39);
                Place("b2", 100, 60, 139, 89);
                Place("b3", 300, 120, 369, 149);
                App.Main.ReflushData();
                // A box drawn round all three: b1, the first, is the reference.
                App.Call(d, "pb1_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                // The box from (1, 1) to (470, 300) encloses all three buttons.
                App.Call(d, "pb1_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 1, 470, 300, 0));
                App.Call(d, "pb1_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 470, 300, 0));

                Click("左对齐");
                // Left alignment gives each button x1 10, b1's value. Vertical spacing keeps b1's
                // y1 at 10 and b3's at 120 and makes the gaps from one y2 to the next y1 equal;
                // with b2 keeping its 60 to 89 height, that puts b2 at 65 to 94, with gaps of 26.
                Click("垂直等距");
                foreach (string b in new[] { "b1", "b2", "b3" }) Assert.Equal(10, Val("0", b, "x1"));
                Assert.Equal(10, Val("0", "b1", "y1"));
                Assert.Equal(120, Val("0", "b3", "y1"));
                Assert.Equal(Val("0", "b2", "y1") - Val("0", "b1", "y2"), Val("0", "b3", "y1") - Val("0", "b2", "y2"));
                Assert.EndsWith(" *", App.Main.Text);

                // One widget is no group.
                d.pcomg.Clear();
                d.pcomg.Add(d.ht["b2"]);
                // 右对齐 on a single widget refuses and shows a message starting 请使用画框的方式.
                Click("右对齐");
                Assert.Contains(App.Messages, m => m.StartsWith("请使用画框的方式"));
            });
        }

        /// <summary>
        /// After a widget is deleted (toolbar) and a box-selected group (Del), arrow keys, 复制/粘贴,
        /// 复制当前控件 and 左对齐 reach no removed widget and leave the others as they are.
        /// </summary>
        [Fact]
        public void AfterDeletesKeysCopyAndAlignLeaveTheRestAlone()
        {
            App.NewProject();
            App.Run(() =>
            {
                design d = App.Main.designform;
                App.Main.tabControl1.SelectedIndex = 0;
                // Four buttons: b1 where Click(30, 20) lands, b2 and b3 inside the later box, and
                // b4 outside both.
                foreach (int i in new[] { 1, 2, 3, 4 }) d.ComListSelect("button");
                Place("b1", 10, 10, 59, 39);
                Place("b2", 100, 60, 139, 89);
                Place("b3", 300, 120, 369, 149);
                Place("b4", 10, 200, 59, 229);
                App.Main.ReflushData();
                // The clipboard is cleared so a paste can't bring in content from earlier steps.
                Clipboard.Clear();
                // b4's JSON is kept so the end can show that nothing touched it.
                string b4 = Pages["0"]["com"]["b4"].ToString();
                // Tries each action that could reach a removed widget: a move right, copy, paste
                // and 复制当前控件.
                void KeysCopyPaste()
                {
                    d.design_KeyDown(d, new KeyEventArgs(Keys.Right));
                    Handler("ctrlCMenuItem_Click");
                    Handler("ctrlVMenuItem_Click");
                    d.pgtool_copycom_Click(null, EventArgs.Empty);
                }

                MainWindowTests.Click(30, 20);
                // (30, 20) lies inside b1 (10 to 59, 10 to 39); the toolbar delete removes it, and
                // KeysCopyPaste afterwards adds and moves nothing.
                d.pgtool_delcom_Click(null, EventArgs.Empty);
                KeysCopyPaste();
                Assert.Equal(new[] { "app", "page", "b2", "b3", "b4" }, ((JObject)Pages["0"]["com"]).Properties().Select(p => p.Name));

                // The box from (90, 50) to (400, 160) encloses b2 (100 to 139, 60 to 89) and b3
                // (300 to 369, 120 to 149), but not b4, whose y runs from 200 to 229.
                App.Call(d, "pb1_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 90, 50, 0));
                App.Call(d, "pb1_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 1, 400, 160, 0));
                App.Call(d, "pb1_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 400, 160, 0));
                Assert.Equal(2, d.pcomg.ht.Count);
                // The group keeps the attributes its members share.
                Assert.Equal("按钮", (string)d.pcomg.rv["text"]);
                Assert.Null(d.pcomg.rv["x1"]);
                // Del removes the boxed pair; the actions and 左对齐 after it must leave b4 exactly
                // as saved above.
                d.design_KeyDown(d, new KeyEventArgs(Keys.Delete));
                KeysCopyPaste();
                Click("左对齐");
                Assert.Equal(new[] { "app", "page", "b4" }, ((JObject)Pages["0"]["com"]).Properties().Select(p => p.Name));
                Assert.Equal(b4, Pages["0"]["com"]["b4"].ToString());
            });
        }

        /// <summary>
        /// A page of 64 (app, page and 62 widgets) takes no widget from the toolbox, 复制当前控件 or
        /// a paste, and then nothing is selected.
        /// </summary>
        [Fact]
        public void FullPageTakesNoMoreWidgets()
        {
            App.NewProject();
            App.Run(() =>
            {
                design d = App.Main.designform;
                // 62 buttons plus app and page make 64.
                for (int i = 0; i < 62; i++) d.ComListSelect("button");
                // b1's clip JSON is taken while the page still has room for nothing more, for the
                // paste below.
                string clip = d.ht["b1"].GetClipComJson("0").ToString();
                d.pgtool_copycom_Click(null, EventArgs.Empty);
                Clipboard.SetText(clip);
                Handler("ctrlVMenuItem_Click");
                d.ComListSelect("button");
                // Each of the three tries shows the 64-widget message, and afterwards nothing is
                // selected.
                Assert.Equal("", d.selcomname);
                Assert.Equal(64, Pages["0"]["com"].Count());
                Assert.Equal(3, App.Messages.Count(m => m == "页面最多只允许64个控件。"));
            });
        }

        [Fact]
        public void ExportedPageBringsWidgetsScriptAndPicturesIntoAnotherProject()
        {
            App.NewProject();
            string po = Path.Combine(App.Root, "page.po");
            byte[] png = null;
            App.Run(() =>
            {
                // A 4 by 3 PNG in the pic folder, with a pic entry under id 5 that b1 then points
                // at.
                using (var bmp = new System.Drawing.Bitmap(4, 3)) bmp.Save("../work/pic/logo.png", System.Drawing.Imaging.ImageFormat.Png);
                png = File.ReadAllBytes("../work/pic/logo.png");
                DS.getds.ds["pic"]["5"] = new JObject { ["filename"] = "logo.png", ["mode"] = 0, ["w"] = 4, ["h"] = 3, ["tc"] = 0, ["t"] = 0 };
                App.Main.designform.ComListSelect("button");
                Set("0", "b1", "pic", 5);
                App.Main.codeform.p.RebuileLoadCom();
                App.Main.codeform.cedit.Text += "//exported\r\n";
                App.Main.ExportPage(po);
                // Deleting the source image means the file found after import cannot be this one.
                File.Delete("../work/pic/logo.png");
            });
            // A second new project; the imported page lands as page 1 beside its page 0.
            App.NewProject();
            App.Run(() =>
            {
                pageimp pi = new pageimp();
                pi.LoadJson(po);
                App.Main.ImportPage(pi);

                Assert.Equal("button", (string)Pages["1"]["com"]["b1"]["comclass"]);
                // The picture may get another id in this project, so the id is read from b1's pic
                // attribute.
                string id = Convert.ToString(Val("1", "b1", "pic"));
                Assert.Equal("logo.png", (string)DS.getds.ds["pic"][id]["filename"]);
                Assert.Equal(png, File.ReadAllBytes("../work/pic/logo.png"));
                Assert.Contains("//exported", Script("1"));
                Assert.NotNull(JObject.Parse(File.ReadAllText("../work/project.ini"))["app"]["page"]["1"]);

                // A widget class this project lacks stops the import.
                pi.LoadJson(po);
                // An unknown comclass makes the import show a message and add no page 2.
                pi.p["ini"]["com"]["b1"]["comclass"] = "nosuch";
                App.Main.ImportPage(pi);
                Assert.Contains("控件：nosuch未找到!\r\n", App.Messages);
                Assert.Null(Pages["2"]);
            });
        }

        [Fact]
        public void DownloadedPageIsImported()
        {
            App.NewProject();
            App.Run(() =>
            {
                // The path is typed into the dialog the handler opens.
                Answering("/pages/demo.po", () => Handler("downloadPage_Click"));
                Assert.Equal("示例页面", (string)Pages["1"]["name"]);
                Assert.Equal(20, Val("1", "b1", "x1"));
                Assert.Contains("class b1=loadcom(button);", Script("1"));

                // A missing file shows a message and adds no page 2.
                Answering("/pages/nosuch.po", () => Handler("downloadPage_Click"));
                Assert.Contains("导入的page文件不存在或格式有误。", App.Messages);
                Assert.Null(Pages["2"]);
            });
        }

        [Fact]
        public void CodeSizeSurvivesARestart()
        {
            App.NewProject();
            App.Run(() =>
            {
                // Answers 16 to the size dialog, and both editors change at once.
                Answering("16", () => Handler("codeSize_Click"));
                Assert.Equal(new[] { 16f, 16f }, new[] { App.Main.codeform.cedit.Font.Size, App.Main.comcodeform.cedit.Font.Size });

                // A restart: the project read back from disk, new editor windows loaded from it.
                DS.getds.Loadini();
                // The new editor windows take their font size from the project just read by
                // Loadini.
                code c = new code { fatherForm = App.Main };
                comcode cc = new comcode();
                c.Show();
                cc.Show();
                // The sizes are read while the windows are still open, before Close.
                float[] sizes = { c.cedit.Font.Size, cc.cedit.Font.Size };
                c.Close();
                cc.Close();
                Assert.Equal(new[] { 16f, 16f }, sizes);
            });
        }
    }
}
