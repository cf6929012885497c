/*
 * Drives the picture library tab and its video cut window by calling their private handlers
 * through reflection. It then checks the results in the project's pic object, in the copies under
 * work/pic, in the list view and in out/pic.bin. Each test first calls Fresh, which starts a new
 * project with empty folders and writes small source pictures and a three-frame .mvd into picsrc;
 * Dispose afterwards goes back to a new project on the first tab. When a handler opens a file or
 * folder dialog, the timer in Dialog answers it, and Add and AddVideo are built on that. Select
 * stands in for a click on a list row, which fills the property grid that the editing test uses.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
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
    /// The picture library tab (pic) and its video cut window (cvideo), through their own handlers.
    /// A timer answers Mono's file and folder dialogs: it fills in the name and presses OK.
    /// </summary>
    public class PictureTests : IDisposable
    {
        /// <summary>
        /// Source folder that Fresh fills; names given to Add are taken relative to it.
        /// </summary>
        static string Src => Path.Combine(App.Root, "picsrc");
        /// <summary>
        /// The project's picture folder: added files are copied here, and the tests compare those
        /// copies byte for byte.
        /// </summary>
        static string WorkPic => Path.Combine(App.Root, "work", "pic");
        static pic P => App.Main.picform;
        /// <summary>
        /// Live project data with one property per slot, named "1", "2", … in list order, each
        /// holding filename, t, w and h. Tests read it and sometimes write to it directly.
        /// </summary>
        static JObject Pics => (JObject)DS.getds.ds["pic"];

        /// <summary>
        /// Walks from the runtime type up through its base types until one of them declares the
        /// field. This also finds private fields that Mono's dialog classes inherit. The loop ends
        /// only by returning.
        /// </summary>
        static object F(object o, string name)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null) return f.GetValue(o);
            }
        }

        static void Click(object o, string handler) => App.Call(o, handler, null, EventArgs.Empty);

        /// <summary>
        /// Builds pictureBox1_MouseDown, _MouseMove or _MouseUp from the suffix and passes a
        /// left-button event at x, y.
        /// </summary>
        static void Mouse(object c, string handler, int x, int y) =>
            App.Call(c, "pictureBox1_Mouse" + handler, null, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));

        /// <summary>Runs a handler while a timer answers the dialog it opens.</summary>
        static void Dialog(string handler, Action<CommonDialog> answer)
        {
            // A Windows Forms timer ticks on the UI thread, so it keeps firing inside the modal
            // loop of the dialog that the Click below opens. That Click does not return until the
            // dialog is closed.
            Timer t = new Timer { Interval = 100 };
            // Counts ticks while the dialog is visible; the tenth such tick, about 1000 ms at the
            // 100 ms interval, gives the answer.
            int shown = 0;
            t.Tick += (s, e) =>
            {
                // Answered a second after it shows: closing it sooner deadlocks Mono's dialog with
                // its own thumbnail thread.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "DialogForm");
                // Because of the short-circuit, shown grows only on ticks where the dialog form
                // exists and is visible.
                if (f == null || !f.Visible || ++shown < 10) return;
                // Disposed before answering, so each Dialog call answers exactly one dialog and no
                // later tick touches another.
                t.Dispose();
                // The dialog form keeps the CommonDialog that opened it in its private owner
                // field; answer fills in that object.
                answer((CommonDialog)F(f, "owner"));
            };
            t.Start();
            Click(P, handler);
        }

        /// <summary>
        /// Presses the add button and enters all the files at once as space-separated quoted paths,
        /// as a multi-select name box takes them. Path.Combine returns a rooted second part
        /// unchanged, so Add(Path.Combine(WorkPic, "x.jpg")) picks a file inside the project.
        /// </summary>
        static void Add(params string[] files) => Dialog("skinButton1_Click", d =>
        {
            ((ComboBox)F(d, "fileNameComboBox")).Text = string.Join(" ", files.Select(x => "\"" + Path.Combine(Src, x) + "\""));
            // Invoking the private open/save button handler confirms the dialog as its OK button
            // would.
            typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { null, EventArgs.Empty });
        });

        /// <summary>
        /// Works like Add, but for the video folder button: it sets the chosen folder, then invokes
        /// the private OK handler.
        /// </summary>
        static void AddVideo(string dir) => Dialog("skinButton6_Click", d =>
        {
            ((FolderBrowserDialog)d).SelectedPath = dir;
            typeof(FolderBrowserDialog).GetMethod("OnClickOKButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { null, EventArgs.Empty });
        });

        /// <summary>
        /// Row is zero-based, so Select(1) picks the second row, which is slot "2".
        /// </summary>
        static void Select(int row)
        {
            ListView list = (ListView)F(P, "piclist");
            // Cleared first so that the chosen row is the only selected item when the handler
            // reads SelectedItems.
            list.SelectedItems.Clear();
            list.Items[row].Selected = true;
            Click(P, "piclist_Click");
        }

        static byte[] Read(string dir, string file) => File.ReadAllBytes(Path.Combine(dir, file));

        static Size SizeOf(byte[] jpg)
        {
            using (Image i = Image.FromStream(new MemoryStream(jpg))) return i.Size;
        }

        /// <summary>
        /// A new project with empty work/pic and out, the 图库 tab shown, and in picsrc: a.jpg,
        /// b.bmp (2 red and 2 white columns), frames/Image1..3.jpg and v.jpg with v.mvd made of them.
        /// </summary>
        static void Fresh()
        {
            App.NewProject();
            App.Run(() =>
            {
                // Emptied so that file listings start from nothing; out is emptied too, so any
                // pic.bin or jpg3.bin found later comes from the current test.
                foreach (string d in Directory.GetDirectories(WorkPic)) Directory.Delete(d, true);
                foreach (string f in Directory.GetFiles(WorkPic).Concat(Directory.GetFiles(Path.Combine(App.Root, "out")))) File.Delete(f);
                P.initpicbyjosn();
                App.Main.tabControl1.SelectedTab = (TabPage)P.Parent;  // the 图库 tab
                App.Pump();
                Directory.CreateDirectory(Path.Combine(Src, "frames"));
                string[] files = { "a.jpg", "b.bmp", "frames/Image1.jpg", "frames/Image2.jpg", "frames/Image3.jpg" };
                // Index 0 gives a.jpg at 64×48, index 1 gives b.bmp at 4×2, and the three frames
                // are 120×80 each.
                for (int i = 0; i < files.Length; i++)
                    using (Bitmap b = i == 1 ? new Bitmap(4, 2) : new Bitmap(i == 0 ? 64 : 120, i == 0 ? 48 : 80))
                    using (Graphics g = Graphics.FromImage(b))
                    {
                        g.Clear(Color.White);
                        // In the 4×2 bitmap the 2×2 red square fills columns 0 and 1, and the text
                        // at (10, 10) falls outside it. That leaves b.bmp as exactly two red and
                        // two white columns. In the larger images the text differs by index, so
                        // the frames differ.
                        g.FillRectangle(Brushes.Red, 0, 0, 2, 2);
                        g.DrawString("frame " + i, SystemFonts.DefaultFont, Brushes.Blue, 10, 10);
                        // Only b.bmp is saved as BMP, so its pixels stay exact for the RGB565
                        // bytes expected in the Make test.
                        b.Save(Path.Combine(Src, files[i]), i == 1 ? ImageFormat.Bmp : ImageFormat.Jpeg);
                    }
                // v.jpg equals the first frame, just as the preview the program makes for mving1
                // does in the video test.
                File.Copy(Path.Combine(Src, files[2]), Path.Combine(Src, "v.jpg"), true);
                byte[][] frames = files.Skip(2).Select(f => Read(Src, f)).ToArray();
                // Container layout: a ushort frame count, then 14 zero bytes up to offset 16, then
                // one uint32 per frame giving the absolute offset where that frame ends, then the
                // frames back to back.
                using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Src, "v.mvd"))))
                {
                    w.Write((ushort)3);
                    w.Write(new byte[14]);
                    // Data begins after the 16-byte header and the three 4-byte offsets, at 28.
                    // With frame lengths 1000, 1100 and 1200 the entries would be 1028, 2128 and
                    // 3328.
                    uint end = 16 + 3 * 4;
                    foreach (byte[] f in frames) w.Write(end += (uint)f.Length);
                    foreach (byte[] f in frames) w.Write(f);
                }
            });
        }

        /// <summary>Leaves a new project (the default model) with the first tab shown.</summary>
        public void Dispose()
        {
            App.NewProject();
            App.Run(() => App.Main.tabControl1.SelectedIndex = 0);
        }

        [Fact]
        public void AddCopiesAndListsPicturesSkipsListedOnesAndTakesVideos()
        {
            Fresh();
            App.Run(() =>
            {
                // v.jpg is listed with t 3 because v.mvd lies beside it in picsrc, and both files
                // are copied.
                Add("a.jpg", "b.bmp", "v.jpg");
                // A file already in the library is skipped, leaving still three entries and no
                // message.
                Add("a.jpg");
                Assert.Equal(new[] { "a.jpg,0,64,48", "b.bmp,0,4,2", "v.jpg,3,120,80" },
                    Pics.Properties().Select(p => string.Join(",", p.Value["filename"], p.Value["t"], p.Value["w"], p.Value["h"])));
                foreach (string f in new[] { "a.jpg", "b.bmp", "v.jpg", "v.mvd" }) Assert.Equal(Read(Src, f), Read(WorkPic, f));
                Assert.Equal(new[] { "1=a.jpg", "2=b.bmp", "3=v.jpg" }, ((ListView)F(P, "piclist")).Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal(3, ((ImageList)F(P, "imageList1")).Images.Count);
                Assert.Equal(1, DS.getds.ispicmake);
                Assert.Empty(App.Messages);

                // A file already inside work/pic is refused with a message, and nothing is added.
                File.Copy(Path.Combine(Src, "a.jpg"), Path.Combine(WorkPic, "x.jpg"));
                Add(Path.Combine(WorkPic, "x.jpg"));
                Assert.Contains("不能选择工程内图片文件", App.Messages.Single());
                Assert.Equal(3, Pics.Count);
            });
        }

        [Fact]
        public void SelectShowsPropertiesSaveWritesBackAndMovesSwapNeighbours()
        {
            Fresh();
            App.Run(() =>
            {
                Add("a.jpg", "b.bmp");
                // Cleared so that the later check shows the save sets it again.
                DS.getds.ispicmake = 0;
                Select(1);
                picdata p = (picdata)((PropertyGrid)F(P, "propertyGrid1")).SelectedObject;
                // idx is the zero-based row, and 65535 is the tc a new picture starts with.
                Assert.Equal("b.bmp,4,2,65535,1", string.Join(",", p.filename, p.w, p.h, p.tc, p.idx));
                // mode is saved under t. w is changed as well, yet the saved w must stay 4, so the
                // save does not write w back.
                p.tc = 0x1234; p.mode = 128; p.isk = 1; p.w = 99;
                Click(P, "skinButton2_Click");
                // Read from disk rather than memory, so the assertion shows the file was written;
                // slot "2" is b.bmp.
                JToken saved = JObject.Parse(File.ReadAllText(Path.Combine(App.Root, "work", "project.ini")))["pic"]["2"];
                Assert.Equal("4660,128,1,4", string.Join(",", saved["tc"], saved["t"], saved["isk"], saved["w"]));
                Assert.Equal(1, DS.getds.ispicmake);

                // Filenames in JSON property order, which is slot order; the moves reorder the
                // slots.
                Func<string> order = () => string.Join(",", Pics.Properties().Select(x => x.Value["filename"]));
                Select(1);
                Click(P, "skinButton5_Click");  // 后移 on the last row: nothing to swap with
                Assert.Equal("a.jpg,b.bmp", order());
                Click(P, "skinButton4_Click");  // 前移
                Assert.Equal("b.bmp,a.jpg", order());
                // The grid's picdata now has idx 0: it follows the moved picture, and the
                // selection checked below does the same.
                Assert.Equal(0, p.idx);
                Click(P, "skinButton4_Click");  // 前移 on the first row
                Click(P, "skinButton5_Click");  // 后移
                Assert.Equal("a.jpg,b.bmp", order());
                Assert.Equal("2=b.bmp", ((ListView)F(P, "piclist")).SelectedItems[0].Text);
            });
        }

        [Fact]
        public void DeleteRemovesPictureAndItsVideoFromFolderAndProject()
        {
            Fresh();
            App.Run(() =>
            {
                Add("a.jpg", "v.jpg");
                Select(1);
                Click(P, "skinButton3_Click");
                // Deleting the video slot removes both v.jpg and v.mvd, leaving only a.jpg.
                Assert.Equal(new[] { "a.jpg" }, Directory.GetFiles(WorkPic).Select(Path.GetFileName));
                Assert.Equal("1", Pics.Properties().Single().Name);
                Assert.Single(((ListView)F(P, "piclist")).Items);
            });
        }

        [Fact]
        public void MakeWritesOneIndexEntryPerSlotAndTheDataOfEachType()
        {
            Fresh();
            App.Run(() =>
            {
                // Slots 1 to 5 in this order: b.bmp, Image2.jpg, a.jpg, v.jpg, Image3.jpg.
                Add("b.bmp", "frames/Image2.jpg", "a.jpg", "v.jpg", "frames/Image3.jpg");
                // a.jpg is switched to t 2, whose data is the JPEG file itself.
                Pics["3"]["t"] = 2;
                Select(1);
                Click(P, "skinButton3_Click");  // slot 2 is left empty
                File.WriteAllText(Path.Combine(WorkPic, "Image3.jpg"), "no picture");  // slot 5 fails: a blank entry
                // Builds out/pic.bin; the expected 0 afterwards shows the flag set by adding is
                // cleared.
                Click(P, "skinButton7_Click");
                Assert.Equal(0, DS.getds.ispicmake);
                Assert.Equal(2, App.Messages.Count);
                Assert.StartsWith("图片 Image3.jpg 处理失败", App.Messages[0]);
                Assert.Equal("图库生成完成。", App.Messages[1]);

                // Layout the assertions below expect: a 256-entry uint32 name-hash table at 0,
                // then 8-byte slot entries from 0x800 (w and h as ushorts, t at byte 4, a 24-bit
                // data address at bytes 5 to 7), then data from 0x1000 packed in slot order.
                byte[] bin = Read(App.Root, "out/pic.bin"), jpg = Read(WorkPic, "a.jpg");
                // Null entries mark slots without data: slot 0, the deleted slot 2 and the failed
                // slot 5 all expect hash 0, zero size and t 0.
                var want = new (string file, int w, int h, int t, byte[] data)[256];
                // Two bytes per pixel, little-endian RGB565: red 0xF800 is written 00 F8 and white
                // 0xF7DE is written DE F7. A 4-pixel row is therefore 8 bytes and the 4×2 picture
                // 16 bytes.
                byte[] row = { 0, 0xF8, 0, 0xF8, 0xDE, 0xF7, 0xDE, 0xF7 };  // red, and white kept off 0xFFFF
                want[1] = ("b.bmp", 4, 2, 0, row.Concat(row).ToArray());
                // With t 2, w and h hold the JPEG's byte length: a 70000-byte file would give w
                // 4464 (70000 & 0xFFFF) and h 1 (70000 >> 16).
                want[3] = ("a.jpg", jpg.Length & 0xffff, jpg.Length >> 16, 2, jpg);
                want[4] = ("v.jpg", 120, 80, 3, Read(Src, "v.mvd"));
                int addr = 0x1000;
                for (int i = 0; i < 256; i++)
                {
                    // Slot i's entry. A slot without data still records the current address, which
                    // is where the next slot's data starts.
                    int e = 0x800 + i * 8;
                    Assert.Equal(addr, bin[e + 5] | bin[e + 6] << 8 | bin[e + 7] << 16);  // the 4th byte is the next entry's
                    var w = want[i];
                    Assert.Equal((w.file == null ? 0 : DS.getds.Hash_string(w.file), w.w, w.h, w.t),
                        (BitConverter.ToUInt32(bin, i * 4), (int)BitConverter.ToUInt16(bin, e), (int)BitConverter.ToUInt16(bin, e + 2), (int)bin[e + 4]));
                    if (w.data == null) continue;
                    Assert.Equal(w.data, bin.Skip(addr).Take(w.data.Length));
                    addr += w.data.Length;
                }
                // The file ends right after the last slot's data.
                Assert.Equal(addr, bin.Length);
                Assert.True(File.Exists(Path.Combine(App.Root, "out", "jpg3.bin")));
            });
        }

        [Fact]
        public void AddVideoAfterChoosingTheWifiModelMakesMvingFiles()
        {
            Fresh();
            App.Run(() =>
            {
                // The video folder button appears only after the model below is chosen.
                Assert.False(((Control)F(P, "skinButton6")).Visible);
                App.Main.SetModel("sHMIctrlESP32W70");
                Assert.True(((Control)F(P, "skinButton6")).Visible);

                AddVideo(Path.Combine(Src, "frames"));
                // The program names the folder's video mving1 and puts it in slot 1 with t 3 and
                // the 120×80 frame size.
                Assert.Equal("mving1.jpg,3,120,80", string.Join(",", Pics["1"]["filename"], Pics["1"]["t"], Pics["1"]["w"], Pics["1"]["h"]));
                // Same bytes as the hand-made v.jpg and v.mvd: the first frame as preview, and the
                // container layout that Fresh writes.
                Assert.Equal(Read(Src, "v.jpg"), Read(WorkPic, "mving1.jpg"));
                Assert.Equal(Read(Src, "v.mvd"), Read(WorkPic, "mving1.mvd"));
                Assert.Empty(App.Messages);

                // A folder inside work/pic is refused like a project picture. picsrc itself has no
                // Image1.jpg, so it is not taken as a video folder.
                Directory.CreateDirectory(Path.Combine(WorkPic, "fr"));
                File.Copy(Path.Combine(Src, "v.jpg"), Path.Combine(WorkPic, "fr", "Image1.jpg"));
                AddVideo(Path.Combine(WorkPic, "fr"));
                AddVideo(Src);  // no Image1.jpg
                Assert.Equal(2, App.Messages.Count);
                Assert.Contains("不能选择工程内图片文件", App.Messages[0]);
                Assert.Contains("未发现视频目录", App.Messages[1]);
                Assert.Single(Pics.Properties());
            });
        }

        [Fact]
        public void CutCropsEveryFrameToTheDraggedRectangle()
        {
            Fresh();
            App.Run(() =>
            {
                Add("a.jpg", "v.jpg");
                Select(1);
                Click(P, "skinButton8_Click");
                cvideo c = Application.OpenForms.OfType<cvideo>().Single();
                ((TrackBar)F(c, "trackBar1")).Value = 2;
                Assert.StartsWith("第 3/3 帧", ((Label)F(c, "label1")).Text);
                // Dragged from bottom right to top left. The expected 60×40 crop equals 70−10 by
                // 45−5, so the corners count in either order and the move in between leaves the
                // rectangle as is.
                Mouse(c, "Down", 70, 45);
                Mouse(c, "Move", 30, 20);
                Mouse(c, "Up", 10, 5);
                Click(c, "skinButton1_Click");

                Assert.True(c.IsDisposed);
                byte[] mvd = Read(WorkPic, "v.mvd");
                // Frames start after the 16-byte header and n 4-byte end offsets; each offset ends
                // one frame and starts the next.
                int n = BitConverter.ToUInt16(mvd, 0), start = 16 + n * 4;
                Assert.Equal(3, n);
                for (int i = 0; i < n; i++)
                {
                    int end = (int)BitConverter.ToUInt32(mvd, 16 + i * 4);
                    Assert.Equal(new Size(60, 40), SizeOf(mvd.Skip(start).Take(end - start).ToArray()));
                    start = end;
                }
                Assert.Equal(new Size(60, 40), SizeOf(Read(WorkPic, "v.jpg")));
                // Slot 2 takes the new size, while a.jpg in slot 1 keeps 64×48.
                Assert.Equal("60,40,64,48", string.Join(",", Pics["2"]["w"], Pics["2"]["h"], Pics["1"]["w"], Pics["1"]["h"]));
                Assert.Empty(App.Messages);
            });
        }

        [Fact]
        public void CutShowsWhyItCannotWork()
        {
            Fresh();
            App.Run(() =>
            {
                Add("v.jpg");
                // Built directly from slot "1", its picture, its video file and the tab.
                using (cvideo c = new cvideo("1", "v.jpg", "v.mvd", P))
                {
                    c.Show();
                    // Down and up at the same point give an empty rectangle, so the cut is refused
                    // with a message and the window stays open.
                    Mouse(c, "Down", 30, 30);
                    Mouse(c, "Up", 30, 30);
                    Click(c, "skinButton1_Click");
                    Assert.False(c.IsDisposed);
                }
                // A missing .mvd is reported by the constructor itself.
                new cvideo("1", "v.jpg", "none.mvd", P).Dispose();
                Assert.Equal(2, App.Messages.Count);
                Assert.Contains("拖出剪辑区域", App.Messages[0]);
                Assert.Contains("none.mvd 文件不存在", App.Messages[1]);
                // Neither refusal changed the video in work/pic.
                Assert.Equal(Read(Src, "v.mvd"), Read(WorkPic, "v.mvd"));
            });
        }
    }
}
