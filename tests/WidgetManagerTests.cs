/*
 * Drives the widget manager form comtool and the main form through reflection and their controls,
 * checking the state after start, offline handling, package download with resume, a one-click
 * update from a second server and opening a widget's source. Where a test needs a fresh project it
 * calls App.NewProject, and each test runs its body inside App.Run. Click calls a handler by name,
 * Find looks a control up by name through nested containers, and Row and Toolbox read comtool's
 * grid and the main toolbox list. Tests that change files, hostname, ser or online restore them in
 * finally blocks, so later tests in the same process see the starting state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WindowsFormsApp1;
using Xunit;

namespace Tests
{
    /// <summary>The update server at start, 控件管理 (comtool) and the widget package.</summary>
    public class WidgetManagerTests
    {
        /// <summary>
        /// The lookup includes non-public instance methods, so private designer handlers can be
        /// called. The handler gets a null sender and empty args. A misspelled name makes GetMethod
        /// return null, and the Invoke then throws, failing the test.
        /// </summary>
        static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Find with searchAllChildren true descends into nested containers. Indexing [0] throws
        /// when no control has the name, and the cast throws when the control is of another type.
        /// </summary>
        static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        /// <summary>comtool's row of a widget as "mode|version|local source".</summary>
        static string Row(comtool tool, string name)
        {
            // Cell 0 holds the widget name. FirstOrDefault takes the first matching row and gives
            // null when none matches.
            DataGridViewRow r = Find<DataGridView>(tool, "dg1").Rows.Cast<DataGridViewRow>()
                .FirstOrDefault(x => (string)x.Cells[0].Value == name);
            // The + concatenation turns a null cell value into an empty string, so an empty cell
            // reads as "a||b" rather than throwing. A missing widget gives null.
            return r == null ? null : r.Cells[1].Value + "|" + r.Cells[2].Value + "|" + r.Cells[3].Value;
        }

        /// <summary>
        /// Each item's Tag is cast to string, so a Tag of another type throws. The array keeps
        /// display order, which is why callers sort it or use Contains.
        /// </summary>
        static string[] Toolbox() => App.Main.comlistview.Items.Cast<ListViewItem>().Select(i => (string)i.Tag).ToArray();

        [Fact]
        public void StartsOnlineWithServerSettingsAndWidgets()
        {
            App.NewProject();
            App.Run(() =>
            {
                // online is 1 after a successful start. The offline test sets it to 0 itself and
                // puts it back.
                Assert.Equal(1, DS.getds.online);
                // The test fetches ser.json again and compares it with DeepEquals. This checks
                // that ser holds the server's document unaltered, whatever its formatting.
                Assert.True(JToken.DeepEquals(JObject.Parse(App.Get("http://download.example/ser.json")), DS.getds.ser));
                // Sorting makes the check independent of the toolbox order.
                Assert.Equal(new[] { "button", "picture", "switch", "text" }, Toolbox().OrderBy(t => t).ToArray());
                Assert.Contains(App.Main.comlistview.Items.Cast<ListViewItem>(), i => i.Text == "按钮");

                // a new page has its app and page widgets, with the attributes of their classes
                Click(App.Main, "newPage_Click");
                // The new page is expected under key "1", which relies on the fresh project from
                // App.NewProject having no page yet.
                JToken com = DS.getds.ds["app"]["page"]["1"]["com"];
                Assert.Equal("appbase", (string)com["app"]["comclass"]);
                JToken attr = DS.getds.GetComAttr("1", "page");
                Assert.Equal("未命名，page控件属性可改", (string)attr["pagename"]);
                Assert.Equal(0, (int)attr["dr"]);
                Assert.Equal("onload", DS.getds.GetComDefaultEventName("page"));

                // the model's LCD size and phd come from ser
                App.Main.SetModel("sHMIctrlESP32W70");
                Assert.Equal(800, DS.getds.LCD_W);
                Assert.Equal("4", DS.getds.fbjwb);
                Assert.Equal(16777216, DS.getds.MemSize);
                Assert.Equal("PW", (string)DS.getds.ds["ini"]["phd"]);
            });
        }

        [Fact]
        public void UnreachableServerLeavesProgramOffline()
        {
            App.NewProject();
            App.Run(() =>
            {
                // The form is created before the try so that finally can always close it. It is
                // shown only after online has been set to 0.
                comtool tool = new comtool();
                try
                {
                    // nothing listens on port 9 of the server's address
                    Assert.Null(WindowsFormsApp1.tool.WgetJson(":9/ser.json"));
                    // online is forced to 0 because the program started online. finally sets it
                    // back to 1 for later tests.
                    DS.getds.online = 0;
                    tool.Show();
                    // A placeholder package with known contents shows that button3_Click leaves
                    // the existing file untouched while offline.
                    File.WriteAllText("sercom.zip", "old");
                    Click(tool, "button3_Click");
                    // Exactly this one message must be recorded, and no other.
                    Assert.Equal(new[] { "离线模式下无法下载，联网后请重新启动本程序才能退出离线模式。" }, App.Messages);
                    Assert.Equal("old", File.ReadAllText("sercom.zip"));
                }
                finally
                {
                    DS.getds.online = 1;
                    tool.Close();
                    File.Delete("sercom.zip");
                }
            });
        }

        [Fact]
        public void UpgradePackageDownloadsAndListsServerVersion()
        {
            App.NewProject();
            App.Run(() =>
            {
                // The test reads the server's package name here. Its characters 6 to 11 are later
                // expected as the version shown in the grid.
                string sercom = (string)DS.getds.ser["sercom"];
                // Deleting ../sercom means button.ini can only exist afterwards if this download
                // unpacked it.
                if (Directory.Exists("../sercom")) Directory.Delete("../sercom", true);
                comtool tool = new comtool();
                tool.Show();
                try
                {
                    Assert.Equal("提示：服务器端有新的控件版本:" + sercom, Find<Label>(tool, "label3").Text);
                    // Before any download, the version column shows ---.
                    Assert.Equal("本地代码优先|---|true", Row(tool, "button"));
                    Click(tool, "button3_Click");
                    Assert.Equal(sercom, (string)DS.getds.ds["ini"]["sercom"]);
                    Assert.True(File.Exists("../sercom/button.ini"));
                    // With sercom "comlib100002.zip", Substring(6, 6) gives "100002", which
                    // becomes the version listed for button.
                    Assert.Equal("本地代码优先|" + sercom.Substring(6, 6) + "|true", Row(tool, "button"));
                    // A successful download must show no message.
                    Assert.Empty(App.Messages);
                }
                finally { tool.Close(); }
            });
        }

        [Fact]
        public void DownloadResumesPartialFileAndRestoresOnFailure()
        {
            // No App.NewProject here, because only hostname and ser are read.
            App.Run(() =>
            {
                string url = DS.getds.hostname + DS.getds.ser["sercom"];
                // The reference copy is fetched with WebClient, independently of HttpDldFile.
                byte[] full = new WebClient().DownloadData(url);
                try
                {
                    // Only the first 100 bytes are left. Downloadcore must add the remainder to
                    // the existing file, and the byte-for-byte comparison fails if data is
                    // duplicated or skipped.
                    File.WriteAllBytes("part.zip", full.Take(100).ToArray());
                    Assert.True(new HttpDldFile().Downloadcore(url, "part.zip"));
                    Assert.Equal(full, File.ReadAllBytes("part.zip"));

                    // The test expects 2 for a package name the server has no file for. The
                    // complete part.zip must survive unchanged, and no part.zip_ may be left
                    // behind.
                    Assert.Equal(2, new HttpDldFile().nDownload(DS.getds.hostname + "comlib999999.zip", "part.zip"));
                    Assert.Equal(full, File.ReadAllBytes("part.zip"));
                    Assert.False(File.Exists("part.zip_"));
                }
                finally { File.Delete("part.zip"); }
            });
        }

        /// <summary>
        /// A second update server with a copy of the package that has a new widget and version;
        /// the program is pointed at it for the test (hostname and ser) and back afterwards.
        /// </summary>
        [Fact]
        public void OneClickUpdateBringsNewWidget()
        {
            // The copy lives under server2 in App.Root, and files mirrors the stub server's files
            // directory.
            string data = Path.Combine(App.Root, "server2"), files = Path.Combine(data, "files");
            string src = Path.Combine(App.Repo, "stubs", "updateserver", "files");
            foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
            {
                // f.Substring(src.Length) keeps the path relative to src, including its leading
                // separator, so appending it to files rebuilds the same tree. Folders are created
                // first because File.Copy does not create them.
                Directory.CreateDirectory(Path.GetDirectoryName(files + f.Substring(src.Length)));
                File.Copy(f, files + f.Substring(src.Length), true);
            }
            JObject ser = JObject.Parse(File.ReadAllText(files + "/ser.json"));
            // The new package name gives version 100002, which the grid rows are later checked
            // against.
            ser["sercom"] = "comlib100002.zip";
            File.WriteAllText(files + "/ser.json", ser.ToString());
            JObject widgets = JObject.Parse(File.ReadAllText(files + "/widgets/widgets.json"));
            // slider gets a value attribute with default 50 and a description, plus an onchange
            // attribute of type 4. The assertions after the update read these back.
            widgets["slider"] = JObject.Parse(@"{ ""name"": ""滑块"", ""attr"": [
                { ""name"": ""value"", ""type"": 0, ""val"": 50, ""sm"": ""当前值"" }, { ""name"": ""onchange"", ""type"": 4 } ] }");
            File.WriteAllText(files + "/widgets/widgets.json", widgets.ToString());
            File.WriteAllText(files + "/widgets/slider.cc", "int draw()\n{\n    return 0;\n}\n");
            // Changing the server's button.cc lets the test confirm that a widget kept local-first
            // keeps its local source.
            File.AppendAllText(files + "/widgets/button.cc", "// server copy\n");

            // Binding to port 0 asks the OS for a free port. The port is released at once so
            // UpdateServer.exe can bind it.
            TcpListener probe = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // UpdateServer.exe is run under mono with address, port and data folder as arguments.
            // Quoting the paths keeps any spaces in them intact.
            Process server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(App.Out, "UpdateServer.exe") +
                "\" 127.0.0.2 " + port + " \"" + data + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string host = "http://127.0.0.2:" + port;
            // Polls up to 50 times at 200 ms, about 10 seconds, until ser.json answers.
            for (int i = 0; i < 50 && App.Get(host + "/ser.json") == null; i++) Thread.Sleep(200);

            try
            {
                App.NewProject();
                App.Run(() =>
                {
                    // hostname, ser, comlist.lst and button.cc are saved first so that finally can
                    // restore them.
                    string hostname = DS.getds.hostname;
                    JObject oldSer = DS.getds.ser;
                    byte[] comlist = File.ReadAllBytes("../work/com/comlist.lst");
                    string button = File.ReadAllText("../work/com/button.cc");
                    comtool tool = new comtool();
                    try
                    {
                        // hostname carries the /shmictrl/ prefix, while ser.json is fetched from
                        // the host root.
                        DS.getds.hostname = host + "/shmictrl/";
                        DS.getds.ser = JObject.Parse(new HttpDldFile { Host = host }.wget("/ser.json"));
                        tool.Show();
                        Click(tool, "button3_Click");
                        // slider is expected remote-first, while button stays local-first with the
                        // new version.
                        Assert.Equal("远端代码优先|100002|true", Row(tool, "slider"));
                        Assert.Equal("本地代码优先|100002|true", Row(tool, "button"));

                        // button4_Click applies the update and must dispose comtool.
                        Click(tool, "button4_Click");
                        Assert.True(tool.IsDisposed);
                        Assert.Equal(new[] { "控件升级完成。" }, App.Messages);
                        Assert.True(File.Exists("../work/com/slider.ini"));
                        // button.cc must still equal the saved local text, without the server
                        // copy's appended line.
                        Assert.Equal(button, File.ReadAllText("../work/com/button.cc"));
                        JToken attr = DS.getds.ds["app"]["comlist"]["slider"]["attr"];
                        Assert.Equal(50, (int)attr["value"]["val"]);
                        Assert.Equal("当前值", (string)attr["value"]["sm"]);
                        // The server entry for onchange gave no fs, so the program is expected to
                        // set it to 11.
                        Assert.Equal(11, (int)attr["onchange"]["fs"]);
                        Assert.Equal(1, (int)DS.getds.ds["app"]["comlist"]["slider"]["mode"]["autoupdate"]);
                        Assert.Contains("slider", Toolbox());
                        Assert.Contains(App.Main.comlistview.Items.Cast<ListViewItem>(), i => i.Text == "滑块");
                    }
                    finally
                    {
                        tool.Close();
                        DS.getds.hostname = hostname;
                        DS.getds.ser = oldSer;
                        // Removes every slider.* file the update wrote, restores comlist.lst and
                        // reloads the widgets from disk, so later tests see the starting widget
                        // set.
                        foreach (string f in Directory.GetFiles("../work/com", "slider.*")) File.Delete(f);
                        File.WriteAllBytes("../work/com/comlist.lst", comlist);
                        DS.getds.ReLoadCOMsFromDisk();
                    }
                });
            }
            finally { server.Kill(); }
        }

        [Fact]
        public void EditSourceOpensWidgetSourceForEditing()
        {
            App.NewProject();
            App.Run(() =>
            {
                string file = "../work/com/text.cc";
                // The raw bytes are kept so that finally can restore the file exactly, whatever
                // its encoding.
                byte[] source = File.ReadAllBytes(file);
                comtool tool = new comtool();
                tool.Show();
                try
                {
                    DataGridView dg = Find<DataGridView>(tool, "dg1");
                    int row = dg.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "text").Index;
                    MethodInfo click = typeof(comtool).GetMethod("dg1_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance);
                    // The column headers name no widget.
                    foreach (string col in new[] { "editsource", "compilecom" })
                        click.Invoke(tool, new object[] { dg, new DataGridViewCellEventArgs(dg.Columns[col].Index, -1) });
                    // Header clicks carry row index -1 and must leave comtool open.
                    Assert.False(tool.IsDisposed);
                    // A click in the editsource column of text's row opens the editor, switches
                    // tabs and disposes comtool.
                    click.Invoke(tool, new object[] { dg, new DataGridViewCellEventArgs(dg.Columns["editsource"].Index, row) });
                    Assert.True(tool.IsDisposed);
                    Assert.Equal("text", App.Main.comcodeform.comname);
                    Assert.Equal("控件代码", App.Main.tabControl1.SelectedTab.Text);
                    // The editor text must equal the file decoded as GBK.
                    Assert.Equal(Encoding.GetEncoding("GBK").GetString(source), App.Main.comcodeform.cedit.Text);

                    // the source is not held open: the editor saves it back
                    App.Main.comcodeform.cedit.Text += "// edited\r\n";
                    App.Main.comcodeform.SaveCom();
                    // ReadAllText decodes as UTF-8, which is enough to check this ASCII suffix.
                    Assert.EndsWith("// edited\r\n", File.ReadAllText(file));
                }
                finally
                {
                    tool.Close();
                    File.WriteAllBytes(file, source);
                    // Reloading text after the byte restore puts the original source back in the
                    // editor.
                    App.Main.comcodeform.LoadCom("text");
                }
            });
        }
    }
}
