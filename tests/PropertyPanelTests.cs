/*
 * Drives the attribute panel that the main window shows for the selected widget. Widgets are
 * placed through the designer's ComListSelect followed by RebuileLoadCom, selected by setting
 * selcomname and calling ReflushData, and edited by writing into the grid's value column or the
 * name box. Results are read back from the designer, the script editor, the page list and
 * project.ini, which is read from disk under ../work relative to the working directory. Every test
 * starts from a new project through Start, and the tests expect widget names such as b1 and b2 for
 * buttons and t1 for text.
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
    /// <summary>
    /// The property panel (pg1) as the main window joins it: widgets placed as the toolbox places
    /// them, selected as the canvas selects them, edited through the panel's own grid and name box.
    /// </summary>
    public class PropertyPanelTests
    {
        private static attrpanel Pg => App.Main.pg1;
        private static design D => App.Main.designform;

        /// <summary>A new project with widgets of the classes placed on its start page.</summary>
        private static void Start(params string[] classes)
        {
            App.NewProject();
            App.Run(() =>
            {
                foreach (string c in classes)
                {
                    D.ComListSelect(c);
                    App.Main.codeform.p.RebuileLoadCom();
                }
            });
        }

        /// <summary>
        /// An empty name selects the page itself, as the first test shows.
        /// </summary>
        private static void Select(string name)
        {
            D.selcomname = name;
            D.ReflushData();
        }

        /// <summary>
        /// Column 0 holds the attribute name, column 1 its value and column 2 its description.
        /// First throws when the attribute is not listed.
        /// </summary>
        private static DataGridViewRow Row(string attr) =>
            Pg.grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells[0].Value) == attr);

        /// <summary>Types or chooses a value in the attribute's cell, then lets the deferred redraw run.</summary>
        private static void Edit(string attr, string value)
        {
            Row(attr).Cells[1].Value = value;
            App.Pump();
        }

        /// <summary>
        /// Reads the saved file rather than memory, so a value proves it was written. An attribute
        /// never stored yields null through the ?. instead of throwing, which the y1 check relies
        /// on.
        /// </summary>
        private static JToken Stored(string com, string attr) =>
            JObject.Parse(File.ReadAllText("../work/project.ini"))["app"]["page"]["0"]["com"][com]["attr"][attr]?["val"];

        [Fact]
        public void SelectingButtonShowsItsAttributes()
        {
            Start("button");
            App.Run(() =>
            {
                Select("b1");
                Assert.True(Pg.Visible);
                Assert.Equal("b1", Pg.namebox.Text);
                // A button's rows come in this order.
                Assert.Equal(new[] { "x1", "y1", "x2", "y2", "text", "pic", "gopage", "onclick" },
                    Pg.grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[0].Value)));
                // Values are shown as strings; a freshly placed button starts at x1 10.
                Assert.Equal("10", Row("x1").Cells[1].Value);
                Assert.Equal("左上角X坐标", Row("x1").Cells[2].Value);
                Assert.Equal("按钮", Row("text").Cells[1].Value);
                // Event attributes get a button cell, which EventAttributeOpensItsHandler clicks.
                Assert.IsType<DataGridViewButtonCell>(Row("onclick").Cells[1]);
                // Nothing selected: the page widget, whose name is not editable.
                Select("");
                Assert.Equal("page", Pg.namebox.Text);
                Assert.True(Pg.namebox.ReadOnly);
                Assert.Equal("页面名称", Row("pagename").Cells[2].Value);
            });
        }

        [Fact]
        public void TypingX1MovesTheWidgetAndSavesIt()
        {
            Start("button");
            App.Run(() =>
            {
                Edit("x1", "100");
                Assert.Equal(100, D.ht["b1"].x1);
                // Stored as a number, not as the typed text.
                Assert.Equal(100, (int)Stored("b1", "x1"));
                Assert.Equal("100", Row("x1").Cells[1].Value);
                // Not a whole number: nothing is stored and the value is shown again.
                Edit("y1", "abc");
                Assert.Null(Stored("b1", "y1"));
                Assert.Equal("10", Row("y1").Cells[1].Value);
            });
        }

        [Fact]
        public void ListAttributeShowsTextsAndStoresTheNumber()
        {
            Start("text");
            App.Run(() =>
            {
                DataGridViewComboBoxCell c = (DataGridViewComboBoxCell)Row("align").Cells[1];
                // The list shows texts, while the stored value is the position in it: 右对齐 is
                // third, so it is stored as 2.
                Assert.Equal(new[] { "左对齐", "居中", "右对齐" }, c.Items.Cast<string>());
                Assert.Equal("左对齐", c.Value);
                Edit("align", "右对齐");
                Assert.Equal(2, (int)Stored("t1", "align"));
                Assert.Equal("右对齐", Row("align").Cells[1].Value);
            });
        }

        [Fact]
        public void PageAttributeChoosesAmongThePages()
        {
            Start("button");
            App.Run(() =>
            {
                // The page is created after the button was placed. Items read index-name, and
                // choosing 1-设置 stores 1.
                DS.getds.CreatePage("设置");
                Select("b1");
                DataGridViewComboBoxCell c = (DataGridViewComboBoxCell)Row("gopage").Cells[1];
                Assert.Equal(new[] { "0-开机界面", "1-设置" }, c.Items.Cast<string>());
                Edit("gopage", "1-设置");
                Assert.Equal(1, (int)Stored("b1", "gopage"));
            });
        }

        [Fact]
        public void PictureAttributeListsTheLibraryPictures()
        {
            Start("button");
            App.Run(() =>
            {
                JObject pics = (JObject)DS.getds.ds["pic"];
                // Entries are written straight into the library data. The list offers 0 first,
                // then n=filename for each entry.
                pics.Add("1", new JObject { ["filename"] = "a.png" });
                Select("b1");
                Assert.Equal(new[] { "0", "1=a.png" }, ((DataGridViewComboBoxCell)Row("pic").Cells[1]).Items.Cast<string>());
                // A picture added to the library after the panel was filled is offered when the list opens.
                pics.Add("2", new JObject { ["filename"] = "b.png" });
                // Opening the cell's editor is what refreshes the list, since b.png was added
                // after the panel was filled.
                Pg.grid.CurrentCell = Row("pic").Cells[1];
                Pg.grid.BeginEdit(false);
                Assert.Equal(new[] { "0", "1=a.png", "2=b.png" }, ((DataGridViewComboBoxCell)Row("pic").Cells[1]).Items.Cast<string>());
                Pg.grid.EndEdit();
                // Only the number before = is stored.
                Edit("pic", "2=b.png");
                Assert.Equal(2, (int)Stored("b1", "pic"));
                Assert.Equal("2=b.png", Row("pic").Cells[1].Value);
            });
        }

        [Fact]
        public void RenamingB1ToOkChangesTheScriptDeclaration()
        {
            Start("button", "button");
            App.Run(() =>
            {
                Select("b1");
                Pg.namebox.Text = "ok";
                // Enter in the name box commits the rename, and the script declaration follows the
                // new name.
                App.Call(Pg, "namebox_KeyDown", Pg.namebox, new KeyEventArgs(Keys.Enter));
                App.Pump();
                Assert.Contains("class ok=loadcom(button);", App.Main.codeform.cedit.Text);
                Assert.DoesNotContain("class b1=", App.Main.codeform.cedit.Text);
                Assert.Equal("ok", D.selcomname);
                Assert.Equal("ok", Pg.namebox.Text);
                // A name already on the page is refused and the old name shown again.
                Pg.namebox.Text = "b2";
                App.Call(Pg, "namebox_KeyDown", Pg.namebox, new KeyEventArgs(Keys.Enter));
                Assert.Equal("ok", Pg.namebox.Text);
                // b2 keeps its own entry and ok still exists, so the refused rename changed
                // neither widget.
                Assert.Equal("button", Convert.ToString(DS.getds.ds["app"]["page"]["0"]["com"]["b2"]["comclass"]));
                Assert.NotNull(DS.getds.ds["app"]["page"]["0"]["com"]["ok"]);
            });
        }

        [Fact]
        public void PagenameRenamesThePageInTheList()
        {
            Start();
            App.Run(() =>
            {
                // Editing the page widget's pagename changes the page's name, its page list text
                // in index:name form and its own stored attribute under com "page".
                Edit("pagename", "主页");
                Assert.Equal("主页", Convert.ToString(DS.getds.ds["app"]["page"]["0"]["name"]));
                Assert.Equal("0:主页", App.Main.pagelist.Items[0]);
                Assert.Equal("主页", Convert.ToString(Stored("page", "pagename")));
            });
        }

        [Fact]
        public void EventAttributeOpensItsHandler()
        {
            Start("button");
            App.Run(() =>
            {
                // Clicking the value cell of onclick switches to the tab tagged code and adds a
                // handler stub to the script.
                App.Call(Pg.grid, "OnCellContentClick", new DataGridViewCellEventArgs(1, Row("onclick").Index));
                Assert.Equal("code", App.Main.tabControl1.SelectedTab.Tag);
                Assert.Contains("void b1.onclick()", App.Main.codeform.cedit.Text);
            });
        }

        [Fact]
        public void HiddenForAGroupShownForASingleSelection()
        {
            Start("button", "button");
            App.Run(() =>
            {
                // A box selection as the canvas makes it, then the redraw of a group move.
                D.selcomname = "";
                // The area from 0,0 to 479,319 covers the whole page, so both buttons are
                // selected.
                D.pcomg.x1 = 0; D.pcomg.y1 = 0; D.pcomg.x2 = 479; D.pcomg.y2 = 319;
                D.pcomg.SelComByArea(D.ht);
                Assert.False(Pg.Visible);
                // Even the redraw after a group move keeps the panel hidden.
                D.ReflushData();
                Assert.False(Pg.Visible);
                // Clearing the group lets a single selection show the panel again.
                D.pcomg.Clear();
                Select("b2");
                Assert.True(Pg.Visible);
                Assert.Equal("b2", Pg.namebox.Text);
            });
        }
    }
}
