/*
 * Shows the project's image entries and lets the user edit them. The entries are the integer-keyed
 * nodes of the shared "pic" JSON section in DS.getds, backed by files in ../work/pic relative to
 * the working directory. initpicbyjosn rebuilds the thumbnail ImageList and the ListView from that
 * section; every add, delete, reorder or save edits the JSON, calls Saveini and usually reloads
 * the list. Selecting an item copies its node into p1, which is bound to the PropertyGrid, and
 * stores the node name in picedit.Tag, so save, delete and video trim depend on a prior selection.
 * The ispicmake flag is set by edits and cleared after the library is generated; ispicadded
 * requests a reload on the next paint.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    // 展示并管理 pic 的图片资料。
    // 这个窗体负责把工程里的图片目录同步到界面，并让用户编辑图片属性、删除图片、生成图库。
    public partial class pic : Form
    {
        /// <summary>
        /// Editable copy of the selected image's fields, shown in propertyGrid1; idx holds the list
        /// position that the reorder buttons use.
        /// </summary>
        public picdata p1;
        // 工程运行时使用的图片目录，构建和运行阶段都会读取这里的资源。
        private const string PicTargetDirectory = "../work/pic/";
        //使用相对路径
        private const string InternalPicDirectory = @"work\pic\";

        /// <summary>
        /// InitializeComponent must run first so propertyGrid1 exists; p1 is created and bound
        /// before the list is filled from the project data.
        /// </summary>
        public pic()
        {
            //窗体初始化
            InitializeComponent();
            //初始属性
            p1 = new picdata();
            //绑定picdata属性窗口
            propertyGrid1.SelectedObject = p1;
            //根据工程资料初始化
            initpicbyjosn();
        }

        // 清理 pic 当前正在展示的工程资料。
        public void clearpic()
        {
            // A new object means the grid's old reference goes stale, so it is rebound right
            // after.
            p1 = new picdata();
            //绑定picdata属性窗口
            propertyGrid1.SelectedObject = p1;

            imageList1.Images.Clear();
            piclist.Items.Clear();
        }

        //读取资料中图片信息
        // 根据项目数据中的 pic 段重新读取图片源文件、缩略图和展示列表。
        // pic 列表展示的是已经入库到工程里的资源；重新读取后，属性显示和后续生成图库才会保持一致。
        public void initpicbyjosn()
        {
            // Only nodes whose key parses as an integer and whose value is an object are listed;
            // other nodes are skipped silently.
            Dsclass getds = DS.getds;
            //根据模式标记显示或隐藏添加视频按钮
            vvideo();

            // Both collections are cleared together so that thumbnail index and list position stay
            // equal through position.
            imageList1.Images.Clear();
            piclist.Items.Clear();
            bool picListChanged = false;
            // Counts only the entries actually shown, so a list index can differ from the node
            // key; the key is kept in the item's Tag instead.
            int position = 0;//设置图片的位置
            foreach (JToken item in getds.ds["pic"])
            {
                var property = (JProperty)item;
                if (!int.TryParse(property.Name, out int i))
                    continue;

                var picToken = property.Value as JObject;
                if (picToken == null)
                    continue;

                // A missing filename gives an empty name, which resolves to the directory itself
                // and fails File.Exists, so the entry is skipped.
                string picPath = Path.Combine("..", "work", "pic", picToken["filename"]?.ToString() ?? string.Empty);
                if (!File.Exists(picPath))
                    continue;

                try
                {
                    // The stored hash is looked up case-insensitively; a missing or differing
                    // value is overwritten with the current file hash, and the project is saved
                    // once after the loop.
                    string filemd5 = getds.getMDfile(picPath);
                    string storedMd5 = picToken.TryGetValue("md5", StringComparison.OrdinalIgnoreCase, out JToken md5Token)
                        ? md5Token.ToString()
                        : string.Empty;
                    if (!string.Equals(filemd5, storedMd5, StringComparison.Ordinal))
                    {
                        picToken["md5"] = filemd5;
                        picListChanged = true;
                    }

                    // The thumbnail is a cloned copy, so disposing the source releases the handle
                    // Image.FromFile keeps on the file, which would otherwise block the delete and
                    // copy done elsewhere.
                    using (Image source = Image.FromFile(picPath))
                    {
                        using (Bitmap thumbnail = new Bitmap(source))
                        {
                            imageList1.Images.Add((Image)thumbnail.Clone());
                        }
                    }

                    // Item text is "key=filename", for example "5=a.jpg", and its image index is
                    // the current position.
                    piclist.Items.Add(string.Format("{0}={1}", property.Name, picToken["filename"]), position);
                    piclist.Items[position].Tag = property.Name;
                    position++;
                }
                catch (Exception)
                {

                }
            }
            if (picListChanged)
            {
                getds.Saveini();
            }
            piclist.Refresh();
            // Clears the reload request so pic_Paint does not rebuild the list on every repaint.
            getds.ispicadded = 0;
        }

        //添加图片按钮功能，使用filedialog 添加文件
        private void skinButton1_Click(object sender, EventArgs e)
        {
            // The project's pic directory is taken as a sibling of the working directory; for a
            // working directory X\bin this gives X\work\pic, matching the relative ../work/pic/.
            string workDir = Directory.GetCurrentDirectory();
            int slashIndex = workDir.LastIndexOf(Path.DirectorySeparatorChar);
            string parentDir = slashIndex >= 0 ? workDir.Substring(0, slashIndex) : workDir;
            string protectedPicPath = Path.Combine(parentDir, "work", "pic");

            using (OpenFileDialog picFile = new OpenFileDialog())
            {
                picFile.Title = "请选择要插入的图片";
                picFile.Filter = "JPG图片|*.jpg|BMP图片|*.bmp";
                picFile.CheckFileExists = true;
                picFile.CheckPathExists = true;
                picFile.Multiselect = true;
                if (picFile.ShowDialog() == DialogResult.OK)
                {
                    string selectedPath = picFile.FileNames[0];
                    // The project-directory check is made on the first selected file only.
                    if (selectedPath.StartsWith(protectedPicPath, StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show("图片源文件不能选择工程内图片文件，即目录work/pic/下的文件。");
                        return;
                    }

                    foreach (string sourceFile in picFile.FileNames)
                    {
                        try
                        {
                            string fileName = Path.GetFileName(sourceFile);
                            //检查是否和已存在的图片文件名重复，排除重复文件
                            //已存在，跳过
                            if (DS.getds.Checkpic(fileName) != "")
                                continue;

                            // The free slot number becomes the JSON key, and the key decides the
                            // slot's position in the generated library.
                            int pictureIndex = DS.getds.GetNullPicNum();

                            using (Image img = Image.FromFile(sourceFile))
                            {
                                //在pic.jso中添加文件信息
                                JObject picDir = (JObject)DS.getds.ds["pic"];
                                // New entries start as type 0 with tc 65535; the width and height
                                // come from the loaded image.
                                JObject picInfo = new JObject
                                {
                                    ["filename"] = fileName,
                                    ["t"] = 0,
                                    ["w"] = img.Width,
                                    ["h"] = img.Height,
                                    ["tc"] = 65535
                                };

                                //如果是视频文件，则图片类型标记上3
                                if (string.Equals(Path.GetExtension(fileName), ".jpg", StringComparison.OrdinalIgnoreCase))
                                {
                                    // A .jpg with a same-named .mvd beside it is treated as a
                                    // video: type becomes 3 and the .mvd is copied into the
                                    // project directory under the same base name.
                                    string mvdFile = Path.Combine(Path.GetDirectoryName(sourceFile), Path.GetFileNameWithoutExtension(sourceFile) + ".mvd");

                                    if (File.Exists(mvdFile))
                                    {
                                        picInfo["t"] = 3;
                                        string fileMvdName = Path.Combine(PicTargetDirectory, Path.GetFileNameWithoutExtension(fileName) + ".mvd");
                                        File.Copy(mvdFile, fileMvdName, true);
                                    }
                                }
                                picDir.Add(new JProperty(Convert.ToString(pictureIndex), picInfo));
                            }

                            //生成复制图片文件的工程文件名
                            string targetPicFile = Path.Combine(PicTargetDirectory, fileName);
                            //文件复制到work/pic目录
                            File.Copy(sourceFile, targetPicFile, true);

                            //设置图片存储是否修改标记
                            DS.getds.ispicmake = 1;
                        }
                        catch (Exception ex)
                        {
                            // An error is reported per file, and the loop goes on with the
                            // remaining files.
                            MessageBox.Show("处理文件 " + sourceFile + " 时发生错误：" + ex.Message);
                        }
                    }
                    // Saving and reloading happen once after all selected files, including when
                    // some of them failed.
                    DS.getds.Saveini();
                    initpicbyjosn();
                }
            }

        }

        //根据famode 判断是否显示视频添加
        public void vvideo()
        {
            // The add-video button is visible only when famode is 1.
            skinButton6.Visible = false;
            if (DS.getds.famode == 1)
            {
                skinButton6.Visible = true;
            }
        }
        //单击picture事件　联动编辑框
        // 选中单个图片时把对应属性载入右侧编辑区，供后续编辑和删除使用。
        // 这里是界面到数据层的入口：列表 tag 对应 pic 节点名，编辑区 Tag 保存的是这个节点名。
        private void piclist_Click(object sender, EventArgs e)
        {
            vvideo();
            int itemcount = piclist.SelectedItems.Count;
            // Runs only for exactly one selected item; with hover selection a click can arrive
            // with nothing selected.
            if (itemcount == 1)
            {
                //获取选择的顺序
                int n = piclist.SelectedItems[0].Index;
                //更新详细信息
                Reloaddetial(n);
                //显示picedit
                picedit.Visible = true;
            }
        }

        //更新详细信息
        // 把工程 JSON 里当前选中图片的字段复制到属性面板对象。
        // 这一步只加载数据，不修改工程；真正写回发生在保存按钮里。
        private void Reloaddetial(int seln)
        {
            //获取图片详细
            string detailname = Convert.ToString(piclist.Items[seln].Tag);
            //保存seln
            picedit.Tag = detailname;
            // The node is found through the list item's Tag, not its index, because hidden or
            // failed entries shift the positions.
            JObject pdir = (JObject)DS.getds.ds["pic"][detailname];
            p1.filename = Convert.ToString(pdir["filename"]);
            p1.w = Convert.ToInt16(pdir["w"]);
            p1.h = Convert.ToInt16(pdir["h"]);
            p1.tc = Convert.ToInt32(pdir["tc"]);
            //早期文件里 isk 可能缺省
            if (pdir["isk"] != null)
            {
                // A missing isk defaults to 0; a missing or empty t leaves mode at 0.
                p1.isk = Convert.ToInt16(pdir["isk"]);
            }
            else
            {
                p1.isk = 0;
            }
            p1.mode = 0;
            if (pdir["t"] != null)
            {
                if (Convert.ToString(pdir["t"]) != "")
                {
                    p1.mode = Convert.ToByte(pdir["t"]);
                }
            }
            skinButton8.Visible = false;
            // The trim button shows only when both low bits are set: mode 3 or 7 passes, mode 1 or
            // 2 does not.
            if ((p1.mode & 3) == 3)
            {//视频按钮显示
                skinButton8.Visible = true;
            }
            // Keeping the list position lets the reorder buttons find the neighbouring items.
            p1.idx = seln;
            propertyGrid1.Refresh();
        }

        //保存按钮
        // 把编辑区里的临时值写回项目数据，并标记生成图库流程需要重新执行。
        private void skinButton2_Click(object sender, EventArgs e)
        {
            //获取itiplist 当前项目的tag（picdata_id）
            string picdata_id = Convert.ToString(picedit.Tag);
            // Only tc, t and isk are written back; changes to filename, w or h in the grid do not
            // reach the project data.
            JObject pdir = (JObject)DS.getds.ds["pic"][picdata_id];
            pdir["tc"] = Convert.ToInt32(p1.tc);
            pdir["t"] = Convert.ToInt32(p1.mode);
            pdir["isk"] = Convert.ToInt16(p1.isk);

            picedit.Visible = false;
            DS.getds.Saveini();
            DS.getds.ispicmake = 1;
        }

        //向前调整
        // 调整图片顺序时要同时更新 ImageList 和 pic JSON 中对应节点，否则界面顺序会和图库索引错位。
        private void skinButton4_Click(object sender, EventArgs e)
        {
            // The first item cannot move up.
            if (p1.idx < 1)
                return;

            string name1;
            string name2;
            // Checks both neighbouring nodes, then swaps their contents while the keys stay in
            // place, so the images trade slots and list positions.
            name2 = Convert.ToString(piclist.Items[p1.idx - 1].Tag);
            name1 = Convert.ToString(piclist.Items[p1.idx].Tag);
            if (DS.getds.ds["pic"][name2] == null)
                return;
            if (DS.getds.ds["pic"][name1] == null)
                return;
            JObject po = (JObject)DS.getds.ds["pic"][name2];
            DS.getds.ds["pic"][name2] = DS.getds.ds["pic"][name1];
            DS.getds.ds["pic"][name1] = po;

            // After reloading, the moved image is selected at its new position; Reloaddetial also
            // updates p1.idx, so idx 3 becomes 2 and repeated clicks keep moving the same image.
            initpicbyjosn();
            piclist.SelectedItems.Clear();
            piclist.Items[p1.idx - 1].Selected = true;
            Reloaddetial(p1.idx - 1);
            DS.getds.Saveini();
            DS.getds.ispicmake = 1;
        }

        //执行完工程操作
        public void runworkok()
        {
            // Shared finishing step after a change: hides the editor and clears the selection so
            // no stale node name is used, then rebuilds, saves and marks the library for
            // regeneration.
            picedit.Visible = false;
            piclist.SelectedItems.Clear();
            initpicbyjosn();
            DS.getds.Saveini();
            DS.getds.ispicmake = 1;
        }

        //删除图片
        // 从工程目录和 pic JSON 中移除图片及关联视频文件。
        // 删除只改工程资料，不触碰原始素材文件；素材仍留在原目录便于重新导入。
        private void skinButton3_Click(object sender, EventArgs e)
        {
            string delPic;
            string delVideo;
            // The node name comes from the last selection; the project copy and its .mvd are
            // removed, for example a.jpg and a.mvd, and File.Delete does not throw when a file is
            // absent.
            string picdata_id = Convert.ToString(picedit.Tag);
            JObject y = (JObject)DS.getds.ds["pic"];

            //删除工程pic中的图片
            delPic = PicTargetDirectory + Convert.ToString(y[picdata_id]["filename"]);
            delVideo = Path.ChangeExtension(delPic, ".mvd");
            File.Delete(delPic);
            File.Delete(delVideo);
            // The node is removed after the files, and runworkok then saves the change.
            y.Remove(picdata_id);
            runworkok();

        }

        //向后调整
        private void skinButton5_Click(object sender, EventArgs e)
        {
            // The last item cannot move down; otherwise it mirrors the move-up handler with the
            // next item.
            if (p1.idx >= piclist.Items.Count - 1)
                return;

            string name1;
            string name2;
            name2 = Convert.ToString(piclist.Items[p1.idx + 1].Tag);
            name1 = Convert.ToString(piclist.Items[p1.idx].Tag);
            if (DS.getds.ds["pic"][name2] == null)
                return;
            if (DS.getds.ds["pic"][name1] == null)
                return;
            JObject po = (JObject)DS.getds.ds["pic"][name2];
            DS.getds.ds["pic"][name2] = DS.getds.ds["pic"][name1];
            DS.getds.ds["pic"][name1] = po;

            initpicbyjosn();
            piclist.SelectedItems.Clear();
            piclist.Items[p1.idx + 1].Selected = true;
            Reloaddetial(p1.idx + 1);
            DS.getds.Saveini();
            DS.getds.ispicmake = 1;
        }

        //生成图库文件
        // 把工程 pic 目录里的素材依次载入，空位用空图填充，再生成索引并保存。
        private void skinButton7_Click(object sender, EventArgs e)
        {
            // Walks all 256 slot keys "0" to "255" in order, filling an empty key with a blank
            // picture so each image keeps its slot number; keys 0 and 2 present give a blank slot
            // 1.
            makepic makep = new makepic();
            for (int i = 0; i < 256; i++)
            {
                if (DS.getds.ds["pic"][Convert.ToString(i)] != null)
                { makep.LoadPic(Convert.ToString(i)); }
                else
                {
                    makep.LoadNullPic();
                }
            }
            // The index is built after every slot is loaded, then written out; clearing ispicmake
            // records that the library matches the project data.
            makep.MakeIdx();
            makep.Savebin();
            MessageBox.Show("图库生成完成。");
            DS.getds.ispicmake = 0;
        }

        //有新增图片标记时重新加载列表
        private void pic_Paint(object sender, PaintEventArgs e)
        {
            // Other code sets ispicadded to request a reload; initpicbyjosn resets it.
            if (DS.getds.ispicadded == 1)
                initpicbyjosn();
        }

        //mjpeg视频添加方法
        private void skinButton6_Click(object sender, EventArgs e)
        {
            Image img = null;
            using (FolderBrowserDialog picFilePath = new FolderBrowserDialog())
            {
                picFilePath.Description = "请选择一个目录";
                picFilePath.RootFolder = System.Environment.SpecialFolder.MyComputer;
                if (picFilePath.ShowDialog() == DialogResult.OK)
                {
                    //得到原始路径
                    string sourcePath;
                    sourcePath = picFilePath.SelectedPath;
                    //首帧文件
                    string firstFramePath = Path.Combine(sourcePath, "Image1.jpg");
                    string picDir = Directory.GetCurrentDirectory();
                    int idx = picDir.LastIndexOf(Path.DirectorySeparatorChar);
                    // Builds the project pic directory with a trailing separator; the prefix check
                    // is case-insensitive and only applied when the path is long enough.
                    picDir = picDir.Substring(0, idx) + Path.DirectorySeparatorChar + InternalPicDirectory.Replace('\\', Path.DirectorySeparatorChar);

                    if (firstFramePath.Length >= picDir.Length)
                    {
                        if (firstFramePath.Substring(0, picDir.Length).ToUpper() == picDir.ToUpper())//如果是图片文件夹下的，则返回
                        {
                            MessageBox.Show("图片源文件不能选择工程内图片文件，即目录work/pic/下的文件。");
                            return;
                        }
                    }
                    string filename = firstFramePath;
                    if (!File.Exists(firstFramePath))
                    {
                        MessageBox.Show("未发现视频目录，该视频目录可由“格式工厂”将视频转换成n帧jpg文件，详细参见说明书。");
                        return;
                    }

                    if (DS.getds.Checkpic(filename) == "")
                    {
                        //注意这里的文件名必须唯一

                        //在pic.jso中添加文件信息
                        int pic_num = DS.getds.GetNullPicNum();
                        mjpegclass mjclass = new mjpegclass();
                        // The whole frame folder is read before the node is created; savefile
                        // later writes the collected data as the .mvd.
                        mjclass.loadmjpegdir(sourcePath);

                        img = Image.FromFile(filename);
                        //创建pic节点
                        JObject y = (JObject)DS.getds.ds["pic"];

                        //添加pic节点
                        y.Add(new JProperty(Convert.ToString(pic_num), new JObject()));

                        y = (JObject)y[Convert.ToString(pic_num)];
                        //添加属性参数

                        y["filename"] = "mving" + pic_num.ToString() + ".jpg";
                        //视频类型标记为3
                        y["t"] = 3;
                        y["w"] = img.Width;
                        y["h"] = img.Height;
                        y["tc"] = 65535;

                        //释放图片文件
                        img.Dispose();
                        File.Copy(filename, "../work/pic/" + "mving" + pic_num.ToString() + ".jpg", true);

                        mjclass.savefile("../work/pic/" + "mving" + pic_num.ToString() + ".mvd");
                        //设置图片存储是否修改标记
                        DS.getds.ispicmake = 1;
                    }
                    // Saving and reloading run even when Checkpic reported a duplicate and nothing
                    // was added.
                    DS.getds.Saveini();
                    initpicbyjosn();
                }
            }

        }

        //视频剪辑功能
        private void skinButton8_Click(object sender, EventArgs e)
        {
            //仅当当前pic.t 属性为3 时，该功能生效
            if ((p1.mode & 3) != 3)
                return;

            // The .mvd name follows the image name, so mving7.jpg pairs with mving7.mvd.
            string mvdfilepath = Path.ChangeExtension(p1.filename, ".mvd");

            // The node name, file names and this form are passed to the trim window, which opens
            // without blocking this one.
            cvideo form = new cvideo(this.picedit.Tag.ToString(), p1.filename, mvdfilepath, this);
            form.Show();
        }
    }
}
