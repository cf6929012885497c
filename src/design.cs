/*
 * Runs an editor canvas for one page of an LCD screen layout stored in the JSON tree DS.getds.ds:
 * every widget of the selected page is drawn onto a bitmap of LCD_W by LCD_H pixels and kept in ht
 * for hit-testing. Mouse and keyboard input select one widget (selcomname, mc) or a group (pcomg),
 * then move, delete, copy or paste them, write positions back to the JSON and ask the owning form
 * to refresh. mstatus ties the mouse handlers together: MouseDown sets the gesture, MouseMove
 * repaints over the snapshot scn.bp, and MouseUp commits and returns it to 0. The image tool saves
 * and compiles the project, renders a screenshot and crops a picture per widget into scn for
 * RedrawPic to paint. fatherForm must be assigned before the form loads, since Load and
 * ReflushData call into it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    public class design : Form
    {

        /// <summary>
        /// Owning form; it stays null until the owner assigns it, and Load, ReflushData, showlog
        /// and the tool handlers all dereference it.
        /// </summary>
        public Form1 fatherForm = null;

        /// <summary>
        /// Key under ds["app"]["page"] of the page being edited; most handlers index the JSON with
        /// it and so expect PageListSelect to have run first.
        /// </summary>
        public String selpage;
        /// <summary>
        /// Pointer position at the last MouseDown, the start point of every drag; group arrow-key
        /// moves also pass mx and my to SaveMdownPos.
        /// </summary>
        public int mx = 0;
        public int my = 0;

        /// <summary>
        /// Single selected widget that drags, arrow keys and Ctrl+C act on; it is taken from ht,
        /// which RedrawPic rebuilds with new objects.
        /// </summary>
        public Pcomclass mc = null;           
        /// <summary>
        /// Drawing surface over pb1.Image: g draws into it, bp holds the snapshot repainted during
        /// drags, and pg caches cropped images per page and widget name.
        /// </summary>
        public screen scn;

        /// <summary>
        /// Multi-selection: ht holds the selected widgets, x1..y2 the selection box, and img the
        /// picture moved while dragging the group.
        /// </summary>
        public pcomgroup pcomg;

        /// <summary>
        /// The canvas bitmap is sized from the DS singleton's LCD dimensions, and screen wraps that
        /// same image so its drawing shows in pb1.
        /// </summary>
        public design()
        {

            InitializeComponent();

            pb1.Image = new Bitmap(DS.getds.LCD_W, DS.getds.LCD_H);
            scn = new screen(pb1.Image);

            pcomg = new pcomgroup();

        }

        /// <summary>
        /// Drops both single and group selection before refreshing; comclass and mc keep their old
        /// values.
        /// </summary>
        public void Clear()
        {

            selcomname = "";

            pcomg.Clear();
            ReflushData();

        }

        /// <summary>
        /// After the LCD size changes, a new bitmap replaces pb1.Image and scn is pointed at it;
        /// pb1 is resized to match so mouse coordinates stay equal to LCD pixels.
        /// </summary>
        public void re_dr()
        {

            pb1.Image = new Bitmap(DS.getds.LCD_W, DS.getds.LCD_H);  
            scn.re_screen(pb1.Image);

            pb1.Width = DS.getds.LCD_W;
            pb1.Height = DS.getds.LCD_H;

            ReflushData();

        }

        /// <summary>
        /// Sizes the picture box to the LCD so one control pixel is one screen pixel.
        /// </summary>
        private void design_Load(object sender, EventArgs e)
        {

            fatherForm.ReflushData();
            pb1.Width = DS.getds.LCD_W;
            pb1.Height = DS.getds.LCD_H;

        }

        public void ReflushData()
        {

            fatherForm.designreflushdata();

        }
        
        /// <summary>
        /// Switches the edited page and applies its direction setting; selpage is set even when the
        /// page or its "page" entry is missing, in which case the method returns with the selection
        /// untouched.
        /// </summary>
        public void PageListSelect(String nn)
        {

            selpage = nn;

            if (DS.getds.ds["app"]["page"][nn] == null) return;

            var v = DS.getds.ds["app"]["page"][nn];

            if (v["com"]["page"] == null) return;

            // The direction comes from attr.dr.val and defaults to 0 when absent; e.g. a val of
            // "1" gives lcddr(1), while a value outside 0..255 makes Convert.ToByte throw.
            v = v["com"]["page"]["attr"];
            byte dr = 0;
            if (v["dr"] != null)
            {

                dr = Convert.ToByte(v["dr"]["val"]);

            }

            DS.getds.lcddr(dr);

            selcomname = "";
            pcomg.Clear();
            ReflushData();

        }

        /// <summary>
        /// With isclear the log text is replaced; otherwise log is appended to the owner's current
        /// logtext.
        /// </summary>
        internal void showlog(string log, bool isclear)
        {

            if (isclear)
            {

                fatherForm.setlogtext(log);

            }
            else fatherForm.setlogtext(fatherForm.logtext + log);



        }

        /// <summary>
        /// PageAddCom returns the name it gave the new widget of class classname on selpage.
        /// </summary>
        public void ComListSelect(String  classname)
        {

            selcomname = DS.getds.PageAddCom(selpage, classname);
            // A full page adds no widget, and then nothing is selected.
            if (DS.getds.ds["app"]["page"][selpage]["com"][selcomname] == null) selcomname = "";

            ReflushData();
            // The new widget becomes the current one, as a click on it makes it, so the arrow
            // keys and copy reach it.
            if (ht.TryGetValue(selcomname, out mc)) comclass = classname;
        }

        /// <summary>
        /// 界面重绘
        /// </summary> 
        public void RedrawPic()
        {

            // Each property under the page's "com" object is a widget, except "app" and "page",
            // which are handled apart.
            var v = DS.getds.ds["app"]["page"][selpage]["com"];

            // ht is rebuilt from scratch on every redraw so hit-testing always matches what was
            // just drawn.
            ht.Clear();

            scn.cls();

          
            //过程，先清空界面，把页面上每一个控件绘制一遍，然后 判断是否选中，或者多选
            foreach (JToken i in v)
            {

                JProperty ja = (JProperty)i;

                if (ja.Name != "app" & ja.Name != "page")
                {

                    string nn = ja.Name;

                    string nclass = Convert.ToString(v[ja.Name]["comclass"]);

                    var atr = DS.getds.GetComAttr(selpage, nn);

                    Pcomclass pc = new Pcomclass( nn, nclass ,atr);
                    ht.Add(nn, pc);

                    // Highlight code passed to Drawcom, first match wins: 1 the single selection,
                    // 2 the group's main widget, 3 any other group member, 0 none.
                    int ana = 0;

                    if (selcomname == nn) ana = 1;

                    if (ana == 0) if (nn == pcomg.maincomname) ana = 2;

                    if (ana == 0) if (pcomg.ht.ContainsKey(nn)) ana = 3;



                    pc.Drawcom(scn.g, selcomname, scn ,  selpage , ana);

                }

                // The page itself is not drawn with Drawcom; only its cached picture from scn.pg
                // is painted, and only once pgtool_image has produced one.
                if (ja.Name == "page")
                {

                    string nn = ja.Name;

                    string nclass = Convert.ToString(v[ja.Name]["comclass"]);

                    var atr = DS.getds.GetComAttr(selpage, nn);

                    Pcomclass pc = new Pcomclass(nn, nclass, atr);

                    if (scn.pg.ContainsKey(selpage))
                    {

                        if (scn.pg[selpage].ContainsKey(nn))
                        {

                            scn.g.DrawImage(scn.pg[selpage][nn], pc.x1, pc.y1);

                        }

                    }


                }

            }

            pb1.Refresh();


        }

        //通过坐标寻找控件
        public  Pcomclass  GetComNameByXY(int x, int y)
        {

            // Where widgets overlap, the last match in ht order wins, which is the one RedrawPic
            // drew last, on top; null means no widget under the point.
            Pcomclass re = null;

            foreach(KeyValuePair<string, Pcomclass> kv in ht)
            {

                if (kv.Value.IsInComArea(x, y))
                {

                    // A widget whose mvbstatus is above zero (pointer on a resize edge, per the
                    // cursor choice in MouseMove) is returned at once.
                    if (kv.Value.mvbstatus > 0) return kv.Value; //如果是在改变控件大小,窗口状态中，那么直接返回，否则移动窗口大小的时候会出问题

                    re = kv.Value;

                }

            }

            return re;

        }
        /// <summary>
        /// Opens the code of the selected widget class's default event; nothing happens without a
        /// selection or when the class has no default event.
        /// </summary>
        private void pb1_DoubleClick(object sender, EventArgs e)
        {

            if (comclass == "" | selcomname == "") return;

            string ee = DS.getds.GetComDefaultEventName(comclass);

            if (ee == "") return;

            fatherForm.Clickcodeevent(selpage, selcomname, ee);


        }


        public void pgtool_image_Click(object sender, EventArgs e)
        {

            // The warning does not stop the build; it goes on with the stale image library.
            if (DS.getds.ispicmake == 1)
            {

                MessageBox.Show("图库发生变更，变更后没有点击图片生成，没有生成的图库会导致图片显示与设置不符。");

            }

            ///清空图片
            try
            {
                // File.Delete does not throw for a missing file, so only a real failure such as a
                // lock aborts here.
                File.Delete("dataval.bin");
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除 dataval.bin 失败: " + ex.Message);

                return;
            }
         

            DS.getds.SaveHardwareini(fatherForm.getmenuchked(0));
            showlog("", true);

            /// 编译当前的控件文件，如果编译失败直接跳出
            /// 
            var scomname = DS.getds.comcodeform.comname;
            // When the widget code editor has a widget open, it is saved and compiled first, and
            // any "ERROR:" in the output aborts the whole refresh.
            if (!String.IsNullOrEmpty(scomname))
            {

                DS.getds.comcodeform.SaveCom();

                string s1 = DS.getds.CompileRunCmd( "/c "+ scomname);
                showlog(s1, false);
                if (s1.IndexOf("ERROR:") >= 0)
                {

                    MessageBox.Show("控件：" + scomname + "编译有错误，请根据错误日志检测源程序.");
                    return;

                }



            }


            /// 等待scr.png删除成功
            bool bb = true;
            // Retries every 300 ms until the old screenshot is gone, with no retry limit, so any
            // scr.png found later was written by this run.
            while (bb)
            {
                bb = false;
                try
                {
                    if (File.Exists("../out/scr.png")) File.Delete("../out/scr.png");
                

                }catch (IOException) {

                    bb = true;
                    DS.getds.Delay(300);

                }


            }


            DS.getds.Saveini();

            ///编译全局应用程序
            ///
     
            fatherForm.Setedit(false);
            fatherForm.codeform.p.SavePro();
            DS.getds.CompileAPP(fatherForm);
            
            // A missing rom.bin means the application build produced nothing; the method stops
            // without a message.
            if (!File.Exists("..\\out\\rom.bin")) return;

            
            DS.getds.CompileRunImage(selpage);
            // Called after the page render and before any addimg calls for this page.
            scn.initpageimage(selpage);

            // img stays null when the screenshot is missing or fails to load; then no crops are
            // added, but widget values are still read and the view refreshed.
            Image img = null;
            try
            {
                if (File.Exists("../out/scr.png"))
                {
                    img = Image.FromFile("../out/scr.png");

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载图像失败: " + ex.Message);
            }
              

            var v = DS.getds.ds["app"]["page"][selpage]["com"];


            //过程，把页面上每一个控件的图片从生成的界面图中截取出来
            foreach (JToken i in v)
            {

                JProperty ja = (JProperty)i;

                if (ja.Name != "app" & ja.Name != "page")
                {

                    string nn = ja.Name;

                    var atr = DS.getds.GetComAttr(selpage, nn);

                    if (img != null) scn.addimg(img, selpage, nn, atr);

                }

                if (ja.Name == "page")
                {

                    string nn = ja.Name;

                    // The page crop is the whole screen in inclusive corners; for a 480 by 272 LCD
                    // that is 0,0 to 479,271.
                    JObject re = new JObject()
                    {

                        {"x1",0},
                        {"y1",0},
                        {"x2",DS.getds.LCD_W -1},
                        {"y2",DS.getds.LCD_H -1}

                    };

                    if (img != null) scn.addimg(img, selpage, nn, re);


                }




            }

            // Image.FromFile keeps the file locked until disposed, and the next run must be able
            // to delete scr.png.
            if (img != null)  img.Dispose();

            //初始化所有控件的值
            DS.getds.ReadValByScrout(selpage);

            ReflushData();


        }


       

        /// <summary>
        /// Removes the selected widget without the confirmation the Delete key asks for, then
        /// clears the selection, reloads the widget list and saves.
        /// </summary>
        public void pgtool_delcom_Click(object sender, EventArgs e)
        {

            if (selcomname == "") return;

            DS.getds.PageRemoveCom(selpage, selcomname);
            selcomname = "";
            comclass = "";
            fatherForm.codeform.p.RebuileLoadCom();
            ReflushData();
            DS.getds.Saveini();

        }

        /// <summary>
        /// Copies the selected widget within the same page; the selection stays on the original.
        /// </summary>
        public void pgtool_copycom_Click(object sender, EventArgs e)
        {

            if (selcomname == "") return;

            DS.getds.PageCopyCom(selpage, selcomname);
            
            fatherForm.codeform.p.RebuileLoadCom();
            ReflushData();

            DS.getds.Saveini();

        }

        /// <summary>
        /// A press during an unfinished gesture is ignored. Without Shift, a press inside the group
        /// box starts a group drag (mstatus 3) from a snapshot of the canvas.
        /// </summary>
        private void pb1_MouseDown(object sender, MouseEventArgs e)
        {

            if (mstatus > 0) return;

            if ((ModifierKeys & Keys.Shift) != Keys.Shift)
            {

                if (pcomg.IsInGroupArea(e.X, e.Y))
                {

                    mx = e.X;
                    my = e.Y;

                    mstatus = 3;  //移动窗口

                    scn.bp = (Bitmap)(pb1.Image.Clone());
                    pcomg.SaveMdownPos(mx, my, scn.bp);
                    pcomg.Drawbox(scn.g , scn);
                    pb1.Refresh();


                    return; // 在区域中

                }

            }

            ///
            /// 根据坐标，获取控件
            /// 
            Pcomclass pc = GetComNameByXY(e.X, e.Y);

            if (pc != null)
            {

                // Shift-click turns an existing single selection into a group first, then passes
                // the clicked widget to pcomg.Select.
                if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                {

                    if (this.selcomname != "")
                    {

                        this.pcomg.Clear();
                        this.pcomg.Add(this.ht[selcomname]);

                    }

                    this.selcomname = ""; //先单选换成多选

                    this.pcomg.Select(pc);

                    this.RedrawPic();

                }
                else
                {

                    //界面重绘，然后新位置，画个框 when mouse move
                    selcomname = pc.comname;
                    // A plain click makes the widget the single selection and starts a drag
                    // (mstatus 1); the snapshot lets MouseMove repaint the background under the
                    // moving widget.
                    comclass = pc.comclass;

                    if (DS.getds.helpcmisopen) DS.getds.helpkey("com_" + comclass);

                    ReflushData();
                    mx = e.X;
                    my = e.Y;
                    mstatus = 1;
                    mc = pc;

                    pc.SaveMdownPos(mx, my);

                    scn.bp = (Bitmap)(pb1.Image.Clone());

                    // Keeps focus inside this form; with KeyPreview set, design_KeyDown receives
                    // the keys first.
                    textBox1.Focus();

                }


            }
            else
            {

                // A press on empty canvas clears everything and starts a selection box of zero
                // size at the press point (mstatus 2).
                this.Clear();
                /// 
                /// 准备向下框选，然后多选
                /// 

                mx = e.X;
                pcomg.x1 = pcomg.x2 = mx;
                my = e.Y;
                pcomg.y1 = pcomg.y2 = my;


                this.mstatus = 2;

                scn.bp = (Bitmap)(pb1.Image.Clone());

            }

        }

        private void pb1_MouseUp(object sender, MouseEventArgs e)
        {

            // Each branch resets mstatus to 0 first, so only one of the three blocks runs per
            // release.
            if (this.mstatus == 1)
            {

                pcomg.Clear();  //将组操作清理，这非常重要

                mstatus = 0;
                // The release point fixes the final position before it is written to the page JSON
                // and the project is marked edited.
                mc.WorkMouse(e.X, e.Y);
                mc.SaveToJsonXY(selpage);
                fatherForm.Setedit(true);
                ReflushData();

            }

            //////////////////////////////////
            //框选控件
            ////////////////////////////////
            if (mstatus == 2)
            {

                mstatus = 0;

                this.selcomname = ""; //解除单选

                // Selects the widgets of ht that the dragged box covers.
                pcomg.SelComByArea(ht);  //在区域内选择

                this.RedrawPic();

                // The box is drawn after the redraw, which would otherwise paint over it.
                pcomg.Drawbox(scn.g, scn);

                pb1.Refresh();


            }

            /////////////////////////////
            //移动窗口
            ////////////////////////////
            if (mstatus == 3)
            {

                mstatus = 0;

                // Applies the final offset to all group members and saves their positions; the box
                // is redrawn around them.
                pcomg.WorkMouse(e.X, e.Y);

                //保存更新数据
                pcomg.SaveToJsonXY(selpage);
                fatherForm.Setedit(true);
                ReflushData();

                this.pcomg.Drawbox(this.scn.g,this. scn);

                pb1.Refresh();

            }




        }

        //判断当前是选中单控件和 多控件，
        public void design_KeyDown(object sender, KeyEventArgs e)
        {

            // Set when anything changed; at the end it marks the project edited and refreshes
            // once.
            bool bb = false;

            // KeyCode, not KeyValue: on Mono KeyValue carries the modifier bits too, so Ctrl+C
            // and Ctrl+V would match no case.
            switch (e.KeyCode)
            {

                case Keys.V:
                    if (e.Control)
                    {


                        /// 粘贴
                        /// 
                        /// 粘贴内容为和Json对象，首先解析coms
                        /// 然后分别将单个控件替换
                        /// 替换页面名称， 重新分别加入 ， 也就是说整个页面要重新排序，所以在加入顺序的时候不排序
                        /// 分别排序一次，
                        /// 
                        String s1 = Clipboard.GetText();

                        // Paste works with or without a selection and runs before the selection
                        // checks below.
                        pcomg.ClipAddCom(selpage,s1);

                        fatherForm.codeform.p.RebuileLoadCom();
                        ReflushData();

                        DS.getds.Saveini();



                    }

                    break;


            }


            /// 单控件操作
            /// 
            if (this.selcomname != "" & pcomg.ht.Count == 0)
            {

                // Single-widget keys apply only while no group exists; a group takes the branch
                // below.
                switch (e.KeyCode)
                {


                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:

                        // KeyMove receives the raw key value and returns whether the widget moved.
                        bb = this.mc.KeyMove(e.KeyValue, this.selpage);
                        break;


                    case Keys.Delete:

                        DialogResult result = MessageBox.Show("确认删除当前选中控件：" + this.selcomname + "[" + this.comclass + "]?", "控件删除",
                                      MessageBoxButtons.YesNo,
                                      MessageBoxIcon.Question);

                        if (result == DialogResult.Yes)
                        {

                            DS.getds.PageRemoveCom(selpage, selcomname);
                            // After a delete nothing is selected, so keys, copy and double-click
                            // no longer reach the removed control.
                            selcomname = "";
                            comclass = "";
                            fatherForm.codeform.p.RebuileLoadCom();
                            DS.getds.Saveini();
                            bb = true;

                        }

                        break;

                    case Keys.C: //Ctrl-C
                        if (e.Control)
                        {

                            JObject js = this.mc.GetClipComJson(this.selpage);

                            Clipboard.SetText(js.ToString());
                            
                            //把单个控件复制到 剪切板

                        }

                        break;

                }

            }
            else if (pcomg.ht.Count > 0)
            {

                switch (e.KeyCode)
                {


                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:


                        // A fresh snapshot is taken before every step so the group picture is cut
                        // from the current canvas.
                        scn.bp = (Bitmap)(pb1.Image.Clone());
                        pcomg.SaveMdownPos(mx, my, scn.bp);

                        bb = pcomg.KeyMove(e.KeyValue, selpage);
                        if (bb)
                        {

                            this.pcomg.Drawbox(this.scn.g, this.scn);
                            // Positions are saved only when KeyMove reports a move.
                            this.pcomg.SaveToJsonXY(this.selpage);

                        }
                        break;


                    case Keys.Delete:

                        DialogResult result = MessageBox.Show("确认删除当前选中的 "+pcomg.ht.Count.ToString()+" 个控件？", "控件删除",
                                      MessageBoxButtons.YesNo,
                                      MessageBoxIcon.Question);

                        if (result == DialogResult.Yes)
                        {

                            pcomg.DelAllSelectCom(selpage);
                            pcomg.Clear();
                            selcomname = "";
                            comclass = "";
                            fatherForm.codeform.p.RebuileLoadCom();
                            DS.getds.Saveini();
                            bb = true;

                        }

                        break;

                    case Keys.C: //Ctrl-C
                        if (e.Control)
                        {

                            JObject js = this.pcomg.GetClipComJson(this.selpage);

                            Clipboard.SetText(js.ToString());

                            //把选中的多个控件复制到 剪切板

                        }
                        break;

                }

            }

            if (bb)
            {

                fatherForm.Setedit(true);
                ReflushData();
            }
        }

        private void pb1_MouseMove(object sender, MouseEventArgs e)
        {

            // Idle (0) only sets the cursor; 1, 2 and 3 repaint the snapshot and draw the dragged
            // widget, the growing box or the moved group.
            switch (mstatus)
            {

                case 0: //Control.DefaultCursor
                    Pcomclass pc = GetComNameByXY(e.X, e.Y);

                    if (pc == null)
                    {

                        if (pcomg.IsInGroupArea(e.X, e.Y))
                        {

                            this.Cursor = Cursors.SizeAll;
                            break;

                        }

                        this.Cursor = Cursors.Default;

                        break;

                    }

                    // Cursor follows the widget's edge state: 1 resizes width, 2 height, anything
                    // else moves.
                    switch (pc.mvbstatus)
                    {

                        case 1: //宽度改变，修改左右边
                            this.Cursor = Cursors.SizeWE;
                            break;

                        case 2://高度改变，修改上下边
                            this.Cursor = Cursors.SizeNS;
                            break;

                        default: //移动位置

                            this.Cursor = Cursors.SizeAll;
                            break;
                    }


                    break;

                case 1:  //控件移动
                    mc.WorkMouse(e.X, e.Y);
                    // Restoring the snapshot first erases the widget's previous position before it
                    // is drawn at the new one without highlight.
                    scn.g.DrawImage(scn.bp, 0, 0);
                    mc.Drawcom(scn.g, mc.comname, scn, this.selpage, 0);
                    pb1.Refresh();

                    break;

                case 2:  //改变box 点选
                    scn.g.DrawImage(scn.bp, 0, 0);
                    pcomg.x2 = e.X;
                    pcomg.y2 = e.Y;
                    pcomg.Drawbox(scn.g, scn);
                    pb1.Refresh();


                    break;


                case 3: //移动box
                    pcomg.WorkMouse(e.X, e.Y);
                    scn.g.DrawImage(scn.bp, 0, 0);
                    scn.g.DrawImage(pcomg.img, pcomg.x1, pcomg.y1);
                    pb1.Refresh();
                    break;


            }
        }


        private void design_SizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Enables copy when a widget or group is selected. Paste is enabled only when the
        /// clipboard holds a JSON object whose ini.page equals ini.pagenn joined to itself with
        /// "|"; e.g. pagenn "p1" needs page "p1|p1".
        /// </summary>
        public void ChangeCtrlCVStatus()
        {

            bool bCtrlC = false;
            bool bCtrlV = false;

            if (fatherForm.tabControl1.SelectedTab.Tag.ToString() == "design")
            {

                if (this.selcomname != "" & this.pcomg.ht.Count == 0) bCtrlC = true;
                if (this.pcomg.ht.Count > 0) bCtrlC = true;

                String s1 = Clipboard.GetText();

                // Clipboard text that is not a JSON object throws, and that simply leaves paste
                // disabled.
                try {

                    JObject js = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(s1);

                    if (js != null)
                    {

                        if (js["ini"] != null)
                        {

                            var sv = js["ini"];
                            if (sv["pagenn"] != null & sv["page"] != null)
                            {

                                if (sv["page"].ToString() == sv["pagenn"]?.ToString() + "|" + sv["pagenn"]?.ToString())
                                {

                                    bCtrlV = true;

                                }

                                

                            }

                        }

                    }

                }
                catch { }

            }

            fatherForm.ctrlCMenuItem.Enabled = bCtrlC;
            fatherForm.ctrlVMenuItem.Enabled = bCtrlV;

        }

        /// <summary>
        /// Disposes the designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: pb1 sits in a scrolling panel under the tool strip, and KeyPreview
        /// routes keys to design_KeyDown before any child control.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(design));
            this.skinToolStrip1 = new CCWin.SkinControl.SkinToolStrip();
            this.pgtool_delcom = new System.Windows.Forms.ToolStripButton();
            this.pgtool_image = new System.Windows.Forms.ToolStripButton();
            this.pgtool_copycom = new System.Windows.Forms.ToolStripButton();
            this.pb1 = new System.Windows.Forms.PictureBox();
            this.miniToolStrip = new CCWin.SkinControl.SkinToolStrip();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.skinToolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // skinToolStrip1
            // 
            this.skinToolStrip1.Arrow = System.Drawing.Color.Black;
            this.skinToolStrip1.Back = System.Drawing.Color.White;
            this.skinToolStrip1.BackRadius = 4;
            this.skinToolStrip1.BackRectangle = new System.Drawing.Rectangle(10, 10, 10, 10);
            this.skinToolStrip1.Base = System.Drawing.Color.FromArgb(105, 200, 254);
            this.skinToolStrip1.BaseFore = System.Drawing.Color.Black;
            this.skinToolStrip1.BaseForeAnamorphosis = false;
            this.skinToolStrip1.BaseForeAnamorphosisBorder = 4;
            this.skinToolStrip1.BaseForeAnamorphosisColor = System.Drawing.Color.White;
            this.skinToolStrip1.BaseForeOffset = new System.Drawing.Point(0, 0);
            this.skinToolStrip1.BaseHoverFore = System.Drawing.Color.White;
            this.skinToolStrip1.BaseItemAnamorphosis = true;
            this.skinToolStrip1.BaseItemBorder = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.BaseItemBorderShow = true;
            this.skinToolStrip1.BaseItemDown = ((System.Drawing.Image)(resources.GetObject("skinToolStrip1.BaseItemDown")));
            this.skinToolStrip1.BaseItemHover = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.BaseItemMouse = ((System.Drawing.Image)(resources.GetObject("skinToolStrip1.BaseItemMouse")));
            this.skinToolStrip1.BaseItemNorml = null;
            this.skinToolStrip1.BaseItemPressed = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.BaseItemRadius = 4;
            this.skinToolStrip1.BaseItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip1.BaseItemSplitter = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.BindTabControl = null;
            this.skinToolStrip1.DropDownImageSeparator = System.Drawing.Color.FromArgb(197, 197, 197);
            this.skinToolStrip1.Fore = System.Drawing.Color.Black;
            this.skinToolStrip1.GripMargin = new System.Windows.Forms.Padding(2, 2, 4, 2);
            this.skinToolStrip1.HoverFore = System.Drawing.Color.White;
            this.skinToolStrip1.ItemAnamorphosis = true;
            this.skinToolStrip1.ItemBorder = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.ItemBorderShow = true;
            this.skinToolStrip1.ItemHover = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.ItemPressed = System.Drawing.Color.FromArgb(60, 148, 212);
            this.skinToolStrip1.ItemRadius = 4;
            this.skinToolStrip1.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pgtool_delcom,
            this.pgtool_image,
            this.pgtool_copycom});
            this.skinToolStrip1.Location = new System.Drawing.Point(0, 0);
            this.skinToolStrip1.Name = "skinToolStrip1";
            this.skinToolStrip1.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip1.Size = new System.Drawing.Size(402, 25);
            this.skinToolStrip1.SkinAllColor = true;
            this.skinToolStrip1.TabIndex = 1;
            this.skinToolStrip1.Text = "skinToolStrip1";
            this.skinToolStrip1.TitleAnamorphosis = true;
            this.skinToolStrip1.TitleColor = System.Drawing.Color.FromArgb(209, 228, 236);
            this.skinToolStrip1.TitleRadius = 4;
            this.skinToolStrip1.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // pgtool_delcom
            // 
            this.pgtool_delcom.Image = global::ralrelor.Properties.Resources.未标题_2;
            this.pgtool_delcom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pgtool_delcom.Name = "pgtool_delcom";
            this.pgtool_delcom.Size = new System.Drawing.Size(127, 22);
            this.pgtool_delcom.Text = "删除选中控件(Del)";
            this.pgtool_delcom.Click += new System.EventHandler(this.pgtool_delcom_Click);
            // 
            // pgtool_image
            // 
            this.pgtool_image.Image = global::ralrelor.Properties.Resources.刷新__2_;
            this.pgtool_image.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pgtool_image.Name = "pgtool_image";
            this.pgtool_image.Size = new System.Drawing.Size(76, 22);
            this.pgtool_image.Text = "刷新效果";
            this.pgtool_image.Click += new System.EventHandler(this.pgtool_image_Click);
            // 
            // pgtool_copycom
            // 
            this.pgtool_copycom.Image = global::ralrelor.Properties.Resources.copy;
            this.pgtool_copycom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pgtool_copycom.Name = "pgtool_copycom";
            this.pgtool_copycom.Size = new System.Drawing.Size(100, 22);
            this.pgtool_copycom.Text = "复制当前控件";
            this.pgtool_copycom.Click += new System.EventHandler(this.pgtool_copycom_Click);
            // 
            // pb1
            // 
            this.pb1.BackColor = System.Drawing.Color.Transparent;
            this.pb1.Location = new System.Drawing.Point(0, 0);
            this.pb1.Name = "pb1";
            this.pb1.Size = new System.Drawing.Size(249, 335);
            this.pb1.TabIndex = 0;
            this.pb1.TabStop = false;
            this.pb1.DoubleClick += new System.EventHandler(this.pb1_DoubleClick);
            this.pb1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb1_MouseDown);
            this.pb1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb1_MouseMove);
            this.pb1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb1_MouseUp);
            // 
            // miniToolStrip
            // 
            this.miniToolStrip.AccessibleName = "新项选择";
            this.miniToolStrip.AccessibleRole = System.Windows.Forms.AccessibleRole.ButtonDropDown;
            this.miniToolStrip.Arrow = System.Drawing.Color.Black;
            this.miniToolStrip.AutoSize = false;
            this.miniToolStrip.Back = System.Drawing.Color.White;
            this.miniToolStrip.BackRadius = 4;
            this.miniToolStrip.BackRectangle = new System.Drawing.Rectangle(10, 10, 10, 10);
            this.miniToolStrip.Base = System.Drawing.Color.FromArgb(105, 200, 254);
            this.miniToolStrip.BaseFore = System.Drawing.Color.Black;
            this.miniToolStrip.BaseForeAnamorphosis = false;
            this.miniToolStrip.BaseForeAnamorphosisBorder = 4;
            this.miniToolStrip.BaseForeAnamorphosisColor = System.Drawing.Color.White;
            this.miniToolStrip.BaseForeOffset = new System.Drawing.Point(0, 0);
            this.miniToolStrip.BaseHoverFore = System.Drawing.Color.White;
            this.miniToolStrip.BaseItemAnamorphosis = true;
            this.miniToolStrip.BaseItemBorder = System.Drawing.Color.FromArgb(60, 148, 212);
            this.miniToolStrip.BaseItemBorderShow = true;
            this.miniToolStrip.BaseItemDown = ((System.Drawing.Image)(resources.GetObject("miniToolStrip.BaseItemDown")));
            this.miniToolStrip.BaseItemHover = System.Drawing.Color.FromArgb(60, 148, 212);
            this.miniToolStrip.BaseItemMouse = ((System.Drawing.Image)(resources.GetObject("miniToolStrip.BaseItemMouse")));
            this.miniToolStrip.BaseItemNorml = null;
            this.miniToolStrip.BaseItemPressed = System.Drawing.Color.FromArgb(60, 148, 212);
            this.miniToolStrip.BaseItemRadius = 4;
            this.miniToolStrip.BaseItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.miniToolStrip.BaseItemSplitter = System.Drawing.Color.FromArgb(60, 148, 212);
            this.miniToolStrip.BindTabControl = null;
            this.miniToolStrip.CanOverflow = false;
            this.miniToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.miniToolStrip.DropDownImageSeparator = System.Drawing.Color.FromArgb(197, 197, 197);
            this.miniToolStrip.Fore = System.Drawing.Color.Black;
            this.miniToolStrip.GripMargin = new System.Windows.Forms.Padding(2, 2, 4, 2);
            this.miniToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.miniToolStrip.HoverFore = System.Drawing.Color.White;
            this.miniToolStrip.ItemAnamorphosis = true;
            this.miniToolStrip.ItemBorder = System.Drawing.Color.FromArgb(60, 148, 212);
            this.miniToolStrip.ItemBorderShow = true;
            this.miniToolStrip.ItemHover = System.Drawing.Color.FromArgb(60, 148, 212);
            this.miniToolStrip.ItemPressed = System.Drawing.Color.FromArgb(60, 148, 212);
            this.miniToolStrip.ItemRadius = 4;
            this.miniToolStrip.ItemRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.miniToolStrip.Location = new System.Drawing.Point(155, 3);
            this.miniToolStrip.Name = "miniToolStrip";
            this.miniToolStrip.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.miniToolStrip.Size = new System.Drawing.Size(235, 25);
            this.miniToolStrip.SkinAllColor = true;
            this.miniToolStrip.TabIndex = 0;
            this.miniToolStrip.TitleAnamorphosis = true;
            this.miniToolStrip.TitleColor = System.Drawing.Color.FromArgb(209, 228, 236);
            this.miniToolStrip.TitleRadius = 4;
            this.miniToolStrip.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(617, 6);
            this.textBox1.Name = "textBox1";
            // Mono's TextBox copies its empty selection on Ctrl+C after KeyDown has put the
            // widget on the clipboard; the key belongs to design_KeyDown.
            this.textBox1.ShortcutsEnabled = false;
            this.textBox1.Size = new System.Drawing.Size(0, 21);
            this.textBox1.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.pb1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(402, 425);
            this.panel1.TabIndex = 3;
            // 
            // design
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(402, 450);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.skinToolStrip1);
            this.KeyPreview = true;
            this.Name = "design";
            this.Text = "design";
            this.Load += new System.EventHandler(this.design_Load);
            this.SizeChanged += new System.EventHandler(this.design_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.design_KeyDown);
            this.skinToolStrip1.ResumeLayout(false);
            this.skinToolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private CCWin.SkinControl.SkinToolStrip miniToolStrip;
        private PictureBox pb1;
        private CCWin.SkinControl.SkinToolStrip skinToolStrip1;
        private System.Windows.Forms.ToolStripButton pgtool_delcom;
        private ToolStripButton pgtool_image;
        private TextBox textBox1;
        /// <summary>
        /// Empty string means no single selection; otherwise a key of ht.
        /// </summary>
        public string selcomname = "";
        /// <summary>
        /// Class of the selected widget, used for help, the default event and the delete prompt.
        /// </summary>
        public string comclass = "";
        /// <summary>
        /// Widgets of the current page by name, rebuilt by every RedrawPic, and used for
        /// hit-testing and box selection.
        /// </summary>
        public Dictionary<string, Pcomclass> ht = new Dictionary<string, Pcomclass>();
        private System.Windows.Forms.ToolStripButton pgtool_copycom;
        private Panel panel1;
        /// <summary>
        /// Mouse gesture state: 0 idle, 1 dragging one widget, 2 drawing a selection box, 3
        /// dragging the group.
        /// </summary>
        public int mstatus = 0;

      
    }
}
