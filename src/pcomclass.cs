/*
 * Models the controls placed on an LCD-sized design canvas, groups of selected controls, and the
 * script text of each page. Pcomclass holds one control's rectangle, clamped to DS.getds.LCD_W and
 * LCD_H. It draws the control from the image cached in a screen, hit-tests it, and moves or
 * resizes it by mouse or arrow keys, writing coordinates back into DS.getds.ds and calling
 * Saveini. pcomgroup keeps selected controls keyed by name, recomputes their bounding box and
 * shared JSON on every add or remove, and applies moves, alignment, sizing and spacing to each
 * member. Drags need SaveMdownPos before WorkMouse, because the new position is an offset from the
 * stored press point. Procode loads and saves a page's script file and rewrites control
 * declaration lines and event stubs in the editor text.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ICSharpCode.TextEditor;
using System.Windows.Forms;
using System.Text;

namespace WindowsFormsApp1
{

    public class Pcomclass
    {
        /// <summary>
        /// Control rectangle in screen pixels, with x2/y2 as the right and bottom edges; the
        /// constructor keeps each value inside the LCD bounds.
        /// </summary>
        public int x1; public int y1;
        public int x2; public int y2;
        public uint status;
        public uint status2;
        public string comname;
        public string comclass;
        public Image img = null;
        public JToken rv;
        /// <summary>
        /// Drag mode set by IsInComArea and read by WorkMouse: 0 moves the control, 1 drags the
        /// right edge, 2 drags the bottom edge.
        /// </summary>
        public int mvbstatus = 0;
        /// <summary>
        /// Snapshot of the rectangle (mx1..my2) and mouse press point (mx, my) used by WorkMouse;
        /// Samespacing also uses mx1/my1, and sets them to -1 once a control is placed.
        /// </summary>
        public int mx1, my1, mx2, my2, mx, my;
        /// <summary>
        /// comname:控件名称，comclass:控件类型，r:Jobject结构
        /// </summary>
        /// <param name="comname"></param>
        /// <param name="comclass"></param>
        /// <param name="r"></param>
        public Pcomclass(string comname, string comclass, JToken r)
        {
            // Each coordinate is clamped separately into 0..LCD_W-1 or 0..LCD_H-1, so with LCD_W
            // 480 an x2 of 500 becomes 479; x1 and x2 are not reordered.
            this.comname = comname; this.comclass = comclass; rv = r;
            x1 = Convert.ToInt32(r["x1"]);
            y1 = Convert.ToInt32(r["y1"]);
            x2 = Convert.ToInt32(r["x2"]);
            y2 = Convert.ToInt32(r["y2"]);
            if (x1 < 0) x1 = 0;
            if (x1 >= DS.getds.LCD_W) x1 = DS.getds.LCD_W - 1;

            if (x2 < 0) x2 = 0;
            if (x2 >= DS.getds.LCD_W) x2 = DS.getds.LCD_W - 1;

            if (y1 < 0) y1 = 0;
            if (y1 >= DS.getds.LCD_H) y1 = DS.getds.LCD_H - 1;

            if (y2 < 0) y2 = 0;
            if (y2 >= DS.getds.LCD_H) y2 = DS.getds.LCD_H - 1;
        }
        //**************selectbox 功能 ***********************
        //将当前控件的坐标备份到mx1-my2中
        public void backupXY()
        {
            mx1 = x1; mx2 = x2;
            my1 = y1; my2 = y2;
        }
        /// <summary>
        /// 画出控件形状和显示控件的内容
        /// </summary>
        /// <param name="g"></param>
        /// <param name="cn">控件名称</param>
        /// <param name="scn">当前缓存</param>
        /// <param name="pagenn">页面序号</param>
        /// <param name="mode">画选择框模式，0-不画，1-红框没有被选，2-红框被选中，3-粉红框没被选中</param>
        public void Drawcom(Graphics g, string cn, screen scn, string pagenn, int mode)
        {
            // The brushes are created for each call and disposed at the end, while Pens.Red is a
            // shared system pen and is not disposed.
            Color selectcolor = Color.Red;
            Pen selectpen = Pens.Red;
            SolidBrush selectbrush = new SolidBrush(selectcolor);
            SolidBrush selectbrush2 = new SolidBrush(Color.MediumVioletRed);
            // The control's image is drawn only when the screen holds one for this page and name;
            // the outline and name are drawn in any case.
            if (scn.pg.ContainsKey(pagenn))
            {
                if (scn.pg[pagenn].ContainsKey(comname))
                {
                    g.DrawImage(scn.pg[pagenn][comname], x1, y1);
                }
            }
            g.DrawRectangle(selectpen, x1, y1, x2 - x1, y2 - y1);

            // Modes 1 to 3 add four 8x8 handles just inside the corners, violet-red for mode 3 and
            // red otherwise.
            if (mode > 0)//与x1y1x2y2相关的选择框
            {
                SolidBrush mb = selectbrush;
                if (mode == 3) mb = selectbrush2;
                int vbsize = 8;
                g.FillRectangle(mb, x1, y1, vbsize, vbsize);
                g.FillRectangle(mb, x2 - vbsize, y1, vbsize, vbsize);
                g.FillRectangle(mb, x1, y2 - vbsize, vbsize, vbsize);
                g.FillRectangle(mb, x2 - vbsize, y2 - vbsize, vbsize, vbsize);
            }
            using (Font font = new Font("Arial", 16)) g.DrawString(comname, font, selectbrush, x1, y1);
            
            selectbrush.Dispose();
            selectbrush2.Dispose();
        }
        /// <summary>
        /// 判断鼠标点下当前控件时点在控件的四个角哪个角上
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool IsInComArea(int x,int y)
        {
            // The edge tests run only for points inside the rectangle, so x must be x2-1 or x2 for
            // mode 1; when a point is near both edges, the y test runs last and mode 2 wins.
            if (x >= x1 && x <= x2 && y >= y1 && y <= y2)
            {
                mvbstatus = 0;
                if (x > (x2 - 2) && x < (x2 + 2)) mvbstatus = 1;
                if (y > (y2 - 2) && y < (y2 + 2)) mvbstatus = 2;
                return true;
            }
            else return false;
        }
        /// <summary>
        /// 保存控件坐标直到当前选择页面
        /// </summary>
        /// <param name="pagenn"></param>
        public void SaveToJsonXY(string pagenn)
        {
            // The page and control entries must already exist in the document; each coordinate
            // replaces the old attr value with an object of the form {"val": n}, and Saveini then
            // persists the whole document.
            JToken p1 = DS.getds.ds["app"]["page"][pagenn]["com"][comname]["attr"];
            p1["x1"] = new JObject() { ["val"] = x1 };
            p1["y1"] = new JObject() { ["val"] = y1 };
            p1["x2"] = new JObject() { ["val"] = x2 };
            p1["y2"] = new JObject() { ["val"] = y2 };
            DS.getds.Saveini();
        }
        /// <summary>
        /// 得到当前控件的json格式，这个格式里面包含了还是一次jtoken
        /// </summary>
        /// <param name="pagenn">页面编号</param>
        /// <returns></returns>
        public JObject GetComJson(string pagenn)
        {
            // Returns the live node of the document, not a copy, so edits to the result change the
            // stored control.
            JToken t = DS.getds.ds["app"]["page"][pagenn]["com"][comname];
            return (JObject)t;
        }
        /// <summary>
        /// 做剪贴板专用的结构
        /// </summary>
        /// <param name="pagenn"></param>
        /// <returns></returns>
        public JObject GetClipComJson(string pagenn)
        {
            JObject jcom = new JObject();
            // The ini.page value is pagenn joined to itself with "|" (page "3" gives "3|3"), which
            // ClipAddCom checks before it accepts pasted text.
            jcom["ini"] = new JObject() { ["pagenn"] = pagenn, ["page"] = pagenn + "|" + pagenn };
            jcom["com"] = new JObject() { [comname] = GetComJson(pagenn) };
            return jcom;
        }
        /// <summary>
        /// 保存控件移动时鼠标坐标的值，用来计算新坐标
        /// </summary>
        /// <param name="mx"></param>
        /// <param name="my"></param>
        public void SaveMdownPos(int mx, int my)
        {
            // Records the rectangle and press point so that WorkMouse can move the control by the
            // mouse offset from this point.
            mx1 = x1; my1 = y1; mx2 = x2; my2 = y2;
            this.mx = mx;this.my = my;
        }
        /// <summary>
        /// 随鼠标移动移动当前控件，包括移动坐标，修改尺寸等
        /// </summary>
        /// <param name="x">鼠标当前x</param>
        /// <param name="y">鼠标当前y</param>
        public void WorkMouse(int x,int y)
        {
            // mvbstatus comes from the last IsInComArea call, so the hit test must run before the
            // drag starts.
            switch (mvbstatus)
            {
                case 1:
                    // Only the upper bound is clamped when dragging the right or bottom edge, and
                    // x1/y1 stay fixed.
                    x2 = x;if (x2 >= DS.getds.LCD_W) x2 = DS.getds.LCD_W - 1;
                    break;
                case 2:
                    y2 = y; if (y2 >= DS.getds.LCD_H) y2 = DS.getds.LCD_H - 1;
                    break;
                default:
                    int w = x2 - x1;
                    int h = y2 - y1;
                    // In move mode the size is kept: pressed at (100,50) with mx1=20 and my1=10, a
                    // mouse at (110,45) gives x1=30, y1=5. The clamps then keep the whole
                    // rectangle on screen.
                    if (w >= 0 && h >= 0)
                    {
                        x1 = x - mx + mx1;
                        if (x1 < 0) x1 = 0;
                        if (x1 + w >= DS.getds.LCD_W) x1 = DS.getds.LCD_W - 1 - w;
                        y1 = y - my + my1;
                        if (y1 < 0) y1 = 0;
                        if (y1 + h >= DS.getds.LCD_H) y1 = DS.getds.LCD_H - 1 - h;
                        x2 = x1 + w;
                        y2 = y1 + h;
                    }
                    break;
            }
        }
        /// <summary>
        /// 将控件移动移动一个偏移量
        /// </summary>
        /// <param name="px">x方向偏移量可正可负</param>
        /// <param name="py">y方向偏移量可正可负</param>
        public void move(int px,int py)
        {
            // Moves by an offset without changing size. With LCD_W 480, x1=459 and width 20, px=+1
            // gives 460+20>=480, so x1 returns to 459 and the control stays at the right edge.
            int w = x2 - x1;
            int h = y2 - y1;
            if (w >= 0 && h >= 0)
            {
                x1 = px + x1;
                if (x1 < 0) x1 = 0;
                if (x1 + w >= DS.getds.LCD_W) x1 = DS.getds.LCD_W - 1 - w;
                y1 = py + y1;
                if (y1 < 0) y1 = 0;
                if (y1 + h >= DS.getds.LCD_H) y1 = DS.getds.LCD_H - 1 - h;
                x2 = x1 + w;
                y2 = y1 + h;
            }
        }
        /// <summary>
        /// 将控件移动到某个坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void moveto(int x,int y)
        {
            // Unlike move, moveto does not clamp to the screen; callers pass positions computed
            // from other controls.
            int w = x2 - x1;
            int h = y2 - y1;
            if (w >= 0 && h >= 0)
            {
                x1 = x; y1 = y;
                x2 = x1 + w;
                y2 = y1 + h;
            }
        }
        /// <summary>
        /// 随键盘移动控件坐标
        /// </summary>
        /// <param name="KeyValue">键盘的方向键</param>
        /// <param name="selpage">选择的页面编号</param>
        /// <returns></returns>
        public bool KeyMove(int KeyValue,string selpage)
        {
            // Only the four arrow keys move the control one pixel, and only then are the
            // coordinates saved; the return value tells the caller whether the key was handled.
            bool b = false;
            switch (KeyValue)
            {
                case (int)System.Windows.Forms.Keys.Left:
                    move(-1, 0);
                    b = true;
                    break;
                case (int)System.Windows.Forms.Keys.Up:
                    move(0, -1);
                    b = true;
                    break;
                case (int)System.Windows.Forms.Keys.Right:
                    move(+1, 0);
                    b = true;
                    break;
                case (int)System.Windows.Forms.Keys.Down:
                    move(0, +1);
                    b = true;
                    break;
            }
            if(b)
            {
                SaveToJsonXY(selpage);
            }
            return b;
        }
    }
    public class pcomgroup
    {
        /// <summary>
        /// Either the members' bounding box, or the raw corners of a rubber-band drag, which may be
        /// inverted until autoxy sorts them.
        /// </summary>
        public int x1, y1;
        public int x2, y2;
        /// <summary>
        /// Members keyed by control name, so a name can appear only once.
        /// </summary>
        public Dictionary<string, Pcomclass> ht = new Dictionary<string, Pcomclass>();
        /// <summary>
        /// The JSON properties that all members share with equal values, rebuilt by RebuildData.
        /// </summary>
        public JObject rv;
        public int mx1, my1, mx2, my2, mx, my;
        public Bitmap img = null;
        /// <summary>
        /// Name of the first control added, used as the reference for alignment and sizing.
        /// </summary>
        public string maincomname = "";
        /// <summary>
        /// Rectangle of the reference control, cached by ChkGroupCom for alignment and samesize.
        /// </summary>
        private int xx1, xx2, yy1, yy2;
        public pcomgroup()
        {
            rv = new JObject();
            ht.Clear();
        }
        public void Clear()
        {
            // Only the box, the members and the reference name are reset; rv and img keep their
            // values.
            x1 = 0; y1 = 0; x2 = 0; y2 = 0;
            ht.Clear(); maincomname = "";
        }
        public bool IsInGroupArea(int x, int y)
        {
            if (x >= x1 && x <= x2 && y >= y1 && y <= y2)
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// 由组内的每个控件json重新生成新的group控件的JSON(相似的内容)
        /// </summary>
        public void RebuildData()
        {
            // The min/max search starts from the opposite screen extremes, so an empty group ends
            // with x1=LCD_W and x2=0. The move methods then skip that inverted box because its
            // width is negative.
            x1 = DS.getds.LCD_W; y1 = DS.getds.LCD_H;
            x2 = 0; y2 = 0;
            rv = new JObject();
            foreach (KeyValuePair<string, Pcomclass> j in ht)
            {
                if (x1 > j.Value.x1) x1 = j.Value.x1;
                if (y1 > j.Value.y1) y1 = j.Value.y1;
                if (x2 < j.Value.x2) x2 = j.Value.x2;
                if (y2 < j.Value.y2) y2 = j.Value.y2;
                // The first member's JSON is deep-cloned so that removing keys from rv leaves the
                // control's own JSON unchanged.
                if (rv.Count == 0)
                {
                    rv = (JObject)j.Value.rv.DeepClone();
                }
                else
                {
                    DS.getds.mainform.pg1vis(false);
                    // Only keys present in both are compared, and a key whose values differ is
                    // dropped. With {w:1,c:2} and {w:1,c:3}, rv ends as {w:1}.
                    foreach (JToken j1 in j.Value.rv)
                    {
                        JProperty p = (JProperty)j1;
                        if (rv[p.Name] != null)
                        {
                            if (JToken.DeepEquals(rv[p.Name], j.Value.rv[p.Name]))
                            {

                            }
                            else
                            {
                                rv.Remove(p.Name);
                            }
                        }
                    }
                }
            }
        }
        public void Add(Pcomclass com)
        {
            // The first control added becomes the reference. Dictionary.Add throws
            // ArgumentException if the name is already in the group.
            if (maincomname == "") maincomname = com.comname;
            ht.Add(com.comname, com);
            RebuildData();
        }
        public void Del(Pcomclass com)
        {
            if (ht.ContainsKey(com.comname))
            {
                ht.Remove(com.comname);
                RebuildData();
            }
        }
        /// <summary>
        /// Toggles membership, as used for shift-click selection.
        /// </summary>
        public void Select(Pcomclass com)
        {
            if (ht.ContainsKey(com.comname))
            {
                Del(com);
            }
            else
            {
                Add(com);
            }
        }
        public void Drawbox(Graphics g, screen scn)
        {
            Pen selectpen = Pens.Gray;
            // Draws the normalized rectangle whatever the drag direction, without changing the
            // stored corners.
            if (x2 > x1)
            {
                if (y2 >= y1) g.DrawRectangle(selectpen, x1, y1, x2 - x1, y2 - y1);
                if (y1 > y2) g.DrawRectangle(selectpen, x1, y2, x2 - x1, y1 - y2);
            }
            else
            {
                if (y2 >= y1) g.DrawRectangle(selectpen, x2, y1, x1 - x2, y2 - y1);
                if (y1 > y2) g.DrawRectangle(selectpen, x2, y2, x1 - x2, y1 - y2);
            }
        }
        public void autoxy()
        {
            // Swaps the corners so that x1<=x2 and y1<=y2, as SelComByArea's containment test
            // needs.
            if (x2 < x1)
            {
                int t = x1;
                x1 = x2; x2 = t;
            }
            if (y2 < y1)
            {
                int t = y1; y1 = y2; y2 = t;
            }
        }
        public void SelComByArea(Dictionary<string, Pcomclass> pght)
        {
            autoxy();
            // The band corners are copied first because Clear zeroes them; Add then resizes the
            // box to fit the members.
            int xa1 = x1;
            int xa2 = x2;
            int ya1 = y1;
            int ya2 = y2;
            Clear();
            foreach (KeyValuePair<string, Pcomclass> j in pght)
            {
                // Only controls fully inside the band are selected: with a band of
                // (10,10)-(100,100), a control at (20,20)-(120,40) is left out.
                if (xa1 <= j.Value.x1 && j.Value.x2 <= xa2 && ya1 <= j.Value.y1 && j.Value.y2 <= ya2)
                {
                    Add(j.Value);
                }
            }
        }
        public void SaveMdownPos(int mx, int my,Bitmap bp)
        {
            mx1 = x1; my1 = y1; mx2 = x2; my2 = y2;
            this.mx = mx; this.my = my;
            // Copies the group's pixels, edges included and hence w+1 by h+1, from bp into img;
            // the previous copy is disposed first.
            if (img != null) img.Dispose();
            img = new Bitmap(x2 - x1 + 1, y2 - y1 + 1);
            Graphics g = Graphics.FromImage(img);
            g.DrawImage(bp, 0, 0, new Rectangle(x1, y1, x2 - x1 + 1, y2 - y1 + 1), GraphicsUnit.Pixel);
            g.Dispose();
        }
        public void WorkMouse(int x, int y)
        {
            // Moves only the box from the press snapshot; members move only when SaveToJsonXY
            // applies the offset.
            int w = x2 - x1;
            int h = y2 - y1;
            if (w >= 0 && h >= 0)
            {
                x1 = x - mx + mx1;
                if (x1 < 0) x1 = 0;
                if (x1 + w >= DS.getds.LCD_W) x1 = DS.getds.LCD_W - 1 - w;
                y1 = y - my + my1;
                if (y1 < 0) y1 = 0;
                if (y1 + h >= DS.getds.LCD_H) y1 = DS.getds.LCD_H - 1 - h;
                x2 = x1 + w;
                y2 = y1 + h;
            }
        }
        // int px, int py 是x和y的偏移量
        public void SelectBoxMoveXY(int px, int py)
        {
            int w = x2 - x1;
            int h = y2 - y1;
            if (w >= 0 && h >= 0)
            {
                // Same clamping as Pcomclass.move, but applied to the group box.
                x1 += px;
                if (x1 < 0) x1 = 0;
                if (x1 + w >= DS.getds.LCD_W) x1 = DS.getds.LCD_W - 1 - w;
                y1 += py;
                if (y1 < 0) y1 = 0;
                if (y1 + h >= DS.getds.LCD_H) y1 = DS.getds.LCD_H - 1 - h;
                x2 = x1 + w;
                y2 = y1 + h;
            }
        }
        public bool KeyMove(int KeyValue, string pagenn)
        {
            // Unlike Pcomclass.KeyMove, only the box moves here and nothing is written to the
            // document.
            bool b = false;
            switch (KeyValue)
            {
                case (int)System.Windows.Forms.Keys.Left:
                    SelectBoxMoveXY(-1, 0);
                    b = true;
                    break;
                case (int)System.Windows.Forms.Keys.Up:
                    SelectBoxMoveXY(0, -1);
                    b = true;
                    break;
                case (int)System.Windows.Forms.Keys.Right:
                    SelectBoxMoveXY(+1, 0);
                    b = true;
                    break;
                case (int)System.Windows.Forms.Keys.Down:
                    SelectBoxMoveXY(0, +1);
                    b = true;
                    break;
            }
            return b;
        }

        public void SaveToJsonXY(string pagenn)
        {
            // The offset is measured from the box position stored by SaveMdownPos: a box moved
            // from (40,30) to (55,28) gives px=15 and py=-2.
            int px = x1 - mx1;
            int py = y1 - my1;
            SaveToJsonByPx(pagenn, px, py);
        }
        public void SaveToJsonByPx(string pagenn, int px,int py)
        {
            foreach (KeyValuePair<string, Pcomclass> j in ht)
            {
                // Each member is shifted and clamped on its own, so members near an edge can end
                // closer together than before.
                j.Value.move(px, py);
                j.Value.SaveToJsonXY(pagenn);
            }
        }
        public bool ChkGroupCom()
        {
            // Returns true to tell callers to abort, after showing the message, when fewer than
            // two controls are selected; otherwise it caches the reference rectangle.
            if (ht.Count < 2)
            {
                MessageBox.Show("请使用画框的方式或者shift+鼠标点击的方式选中需要处理的控件，四角有亮红标记的是主参考控件");
                return true;
            }
            xx1 = ht[maincomname].x1;
            xx2 = ht[maincomname].x2;
            yy1 = ht[maincomname].y1;
            yy2 = ht[maincomname].y2;
            return false;
        }
        /// <summary>
        /// 组内控件垂直左对齐，垂直居中，垂直右对齐
        /// </summary>
        public void alignment(string pagenn, int hv, int ali) //hv :0垂直对齐，其他水平对齐， ali 0 1 2对齐方向
        {
            if (ChkGroupCom()) return;
            // hv 0 changes only y (ali 0 tops, 1 centers, 2 bottoms against the reference); other
            // values change only x in the same way.
            if (hv == 0)
            {
                foreach (KeyValuePair<string, Pcomclass> j in ht)
                {
                    // The reference is skipped, except when centering, where the formula leaves it
                    // where it is.
                    if (j.Key != maincomname || ali==1)
                    {
                        switch (ali)
                        {
                            case 0:
                                j.Value.moveto(j.Value.x1, yy1);
                                j.Value.SaveToJsonXY(pagenn);
                                break;
                            case 1:
                                // With a reference spanning y 100..140 and a member 10 high, the
                                // new top is (40/2)+100-(10/2)=115.
                                j.Value.moveto(j.Value.x1, (yy2 - yy1) / 2 + yy1 - (j.Value.y2 - j.Value.y1) / 2);
                                j.Value.SaveToJsonXY(pagenn);
                                break;
                            case 2:
                                j.Value.moveto(j.Value.x1, (yy2) - (j.Value.y2 - j.Value.y1));
                                j.Value.SaveToJsonXY(pagenn);
                                break;
                        }
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, Pcomclass> j in ht)
                {
                    if (j.Key != maincomname || ali==1)
                    {
                        switch (ali)
                        {
                            case 0:
                                j.Value.moveto(xx1, j.Value.y1);
                                j.Value.SaveToJsonXY(pagenn);
                                break;
                            case 1:
                                j.Value.moveto((xx2 - xx1) / 2 + xx1 - (j.Value.x2 - j.Value.x1) / 2, j.Value.y1);
                                j.Value.SaveToJsonXY(pagenn);
                                break;
                            case 2:
                                j.Value.moveto(xx2 - (j.Value.x2 - j.Value.x1), j.Value.y1);
                                j.Value.SaveToJsonXY(pagenn);
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 组内控件一样宽，一样高，x和y一样宽高，x每个控件x一样宽，y每个控件y一样高
        /// </summary>
        /// <param name="pagenn"></param>
        /// <param name="ali"></param>
        public void samesize(string pagenn, int ali)
        {
            if (ChkGroupCom()) return;
            foreach (KeyValuePair<string, Pcomclass> j in ht)
            {
                if (j.Key != maincomname)
                {
                    // ali 0 copies the reference width, 1 its height and 2 both, keeping each
                    // member's x1/y1; the new edges are not clamped to the screen.
                    switch (ali)
                    {
                        case 0:
                            j.Value.x2 = j.Value.x1 +xx2-xx1;
                            break;
                        case 1:
                            j.Value.y2 = j.Value.y1 + yy2 - yy1;
                            break;
                        case 2:
                            j.Value.x2 = j.Value.x1 + xx2 - xx1;
                            j.Value.y2 = j.Value.y1 + yy2 - yy1;
                            break;
                    }
                    j.Value.SaveToJsonXY(pagenn);
                }
            }
        }
        public string GetNextXCom()
        {
            // Returns the member with the smallest backed-up left edge that is still unplaced
            // (mx1>=0); with equal values the later one wins through >=, and "" is returned when
            // all are placed.
            string t = "";
            int xx = DS.getds.LCD_W;
            foreach (KeyValuePair<string, Pcomclass> j in ht)
            {
                if (j.Value.mx1 >= 0)
                {
                    if (xx >= j.Value.mx1)
                    {
                        t = j.Key;
                        xx = j.Value.mx1;
                    }
                }
            }
            return t;
        }
        public string GetNextYCom()
        {
            string t = "";
            int xx = DS.getds.LCD_H;
            foreach (KeyValuePair<string, Pcomclass> j in ht)
            {
                if (j.Value.my1 >= 0)
                {
                    if (xx >= j.Value.my1)
                    {
                        t = j.Key;
                        xx = j.Value.my1;
                    }
                }
            }
            return t;
        }
        /// <summary>
        /// 水平垂直方向上等间距排列
        /// </summary>
        /// <param name="pagenn">总ini配置页面号</param>
        /// <param name="hv">水平方向0，垂直方向1</param>
        public void Samespacing(string pagenn,int hv)
        {
            if (ChkGroupCom()) return;
            if (hv == 0) //水平方向
            {
                // The free space is the box width minus the sum of member widths, split into
                // ht.Count-1 equal integer gaps; ChkGroupCom ensures at least two members.
                int space = x2 - x1;
                foreach (KeyValuePair<string, Pcomclass> j in ht)
                {
                    space -= j.Value.x2 - j.Value.x1;
                    j.Value.backupXY();
                }
                // Example: a box from 0 to 100 with three controls 20 wide gives space 40 and gap
                // 20, so the controls land at x 0, 40 and 80 in order of their old left edges.
                int gapspace = space / (ht.Count - 1);
                if (gapspace < 1)
                {
                    MessageBox.Show("水平方向长度不够，无法等距排列，请先确定左右边界控件位置，然后再试");
                }
                else
                {
                    int nx = x1;
                    for (int j1 = 0; j1 < ht.Count; j1++)
                    {
                        string t = GetNextXCom();
                        if (t == "")
                        {
                            break;
                        }
                        ht[t].moveto(nx, ht[t].y1);
                        // The next position uses the backed-up width, then mx1 is set to -1 so
                        // GetNextXCom skips this control.
                        nx = nx + ht[t].mx2 - ht[t].mx1 + gapspace;
                        ht[t].mx1 = -1;
                        ht[t].SaveToJsonXY(pagenn);
                    }
                }
            }
            else//垂直方向
            {
                // Same layout along y, using y edges, GetNextYCom and the my1 marker.
                int space = y2 - y1;
                foreach (KeyValuePair<string, Pcomclass> j in ht)
                {
                    space -= j.Value.y2 - j.Value.y1;
                    j.Value.backupXY();
                }
                int gapspace = space / (ht.Count - 1);
                if (gapspace < 1)
                {
                    MessageBox.Show("垂直方向高度不够，无法等距排列，请先确定上下边界控件位置，然后再试");
                }
                else
                {
                    int ny = y1;
                    for (int j1 = 0; j1 < ht.Count; j1++)
                    {
                        string t = GetNextYCom();
                        if (t == "")
                        {
                            break;
                        }
                        ht[t].moveto(ht[t].x1, ny);
                        ny = ny + ht[t].my2 - ht[t].my1 + gapspace;
                        ht[t].my1 = -1;
                        ht[t].SaveToJsonXY(pagenn);
                    }
                }
            }
        }
        public void DelAllSelectCom(string selpage)
        {
            // Removes each member from the page through DS; the group's own member list is not
            // changed.
            foreach(KeyValuePair<string, Pcomclass> j in ht)
            {
                DS.getds.PageRemoveCom(selpage,j.Value.comname);
            }
        }
        public void ClipAddCom(string selpage, string sjson)
        {
            JObject tx = (JObject)JsonConvert.DeserializeObject(sjson);
            if (tx == null) return;
            if (tx["ini"] == null) return;
            JToken ini = tx["ini"];
            if (ini["pagenn"] == null || ini["page"] == null) return;
            // The clipboard text is accepted only when ini.page equals pagenn + "|" + pagenn, the
            // marker written by the GetClipComJson methods.
            if (ini["page"].ToString() != ini["pagenn"]?.ToString() + "|" + ini["pagenn"]?.ToString()) return;
            // Each entry under com is added to the target page, which may differ from the page it
            // was copied from.
            foreach (JToken j in tx["com"])
            {
                JProperty japro = (JProperty)j;
                DS.getds.PageAddComByJson(selpage,(JObject)tx["com"][japro.Name]);
            }
        }
        //得到选择界面内的控件剪贴板格式
        public JObject GetClipComJson(string selpage)
        {
            // Same clipboard format as Pcomclass.GetClipComJson, but holding every member's live
            // control node.
            JObject jcom = new JObject();
            jcom["ini"] = new JObject() { ["pagenn"] = selpage, ["page"] = selpage + "|" + selpage };
            jcom["com"] = new JObject();
            foreach (KeyValuePair<string, Pcomclass> j in ht)
            {
                jcom["com"][j.Key] = j.Value.GetComJson(selpage);
            }
            return jcom;
        }
    }
    /// <summary>
    /// 代码处理
    /// </summary>
    public class Procode
    {
        /// <summary>
        /// Latest script text, refreshed from the editor by the methods that read it.
        /// </summary>
        public string pro = "";
        public  string pagenn;
        public TextEditorControl cedit;  //代码编辑器
        private string[] s;  // 代码编辑器拆成每行
        public string filename;  //代码对应的文件名sc
        //读出控件
        public void Loadpro()
        {
            // The path is relative to the working directory; an existing file is read whole and
            // decoded as GB18030, otherwise DS supplies a default script for the page.
            filename = "../work/app1/page" + pagenn + ".sc";
            if (File.Exists(filename))
            {
                BinaryReader br = new BinaryReader(File.OpenRead(filename));
                long length = br.BaseStream.Length;
                br.BaseStream.Seek(0, SeekOrigin.Begin);
                byte[] brdata = br.ReadBytes(Convert.ToInt32(length));
                pro = Encoding.GetEncoding("GB18030").GetString(brdata);
                br.Close();
            }
            else
            {
                pro = DS.getds.GetDefaultPagePro(pagenn);
            }
        }
        public void SavePro()
        {
            string fn = "../work/app1/page" + pagenn + ".sc";
            pro = cedit.Text;
            // The text is encoded as UTF-8 and then converted to GB2312, so characters GB2312
            // lacks are replaced by the encoding's fallback.
            Byte[] myByte = Encoding.GetEncoding("UTF-8").GetBytes(pro);
            myByte = Encoding.Convert(Encoding.GetEncoding("UTF-8"), Encoding.GetEncoding("GB2312"), myByte);
            System.IO.File.WriteAllBytes(fn, myByte);
        }
        /// <summary>
        /// 根据Json中控件的情况重构程序的控件部分
        /// </summary>
        public void RebuileLoadCom()
        {
            JToken ji;
            ji = DS.getds.ds["app"]["page"][pagenn];
            if (ji == null) return;

            // Builds one declaration per control, in document order: a control b1 of class button
            // gives "class b1=loadcom(button);".
            string t1 = "";
            ji = ji["com"];
            foreach (JToken j in ji)//控件类型
            {
                JProperty japro = (JProperty)j; //找到该类型下的控件
                t1 = t1 + "class " + ji[japro.Name]["comname"]?.ToString() + "=loadcom(" + ji[japro.Name]["comclass"]?.ToString() + ");\r\n";
            }

            pro = cedit.Text;
            s = pro.Split('\n');
            string s2 = "";
            int wj = 0;
            for (int j = 0; j < s.Length; j++)
            {
                // Lines holding both words and no double quote count as declarations; all of them
                // are dropped, and the new block goes where the first one was, so text without
                // such a line gets no declarations.
                if (s[j].IndexOf("class") != -1 && s[j].IndexOf("loadcom") != -1 && s[j].IndexOf('"') == -1)//安全定位控件
                {
                    if (wj == 0)
                    {
                        wj = 1;
                        s2 = s2 + t1;
                    }
                }
                else
                {
                    s2 = s2 + s[j] + "\n";
                }
            }
            cedit.Text = s2;
            pro = s2;
        }

        /// <summary>
        /// clickfind 设置当前光标在click代码的位置并返回行数
        /// </summary>
        /// <param name="comname">控件名称</param>
        /// <param name="eventname"></param>
        /// <returns></returns>
        public int clickfind(string comname,string eventname)//得到光标位置到控件的点击响应里面去
        {
            pro = cedit.Text;
            s = pro.Split('\n');
            for (int j = 0; j < s.Length; j++)
            {
                // If a handler line for comname.eventname already exists, its line index is
                // returned and the text is left as it is.
                if (s[j].IndexOf("void") != -1 && s[j].IndexOf(comname +"."+ eventname) != -1 && s[j].IndexOf('"') == -1)//安全定位控件
                {
                    return j;
                }
            }

            int v1 = 0;
            string s2 = "";
            string s3;
            //如果有start()字符串并且不是在文字里面的
            for (int j = 0; j < s.Length; j++)
            {
                s3 = "";
                for (int j1 = 0; j1 < s[j].Length; j1++)
                {
                    // Only spaces are removed before matching, so "start ()" is also found, but
                    // tabs stay.
                    if (s[j][j1] != ' ') s3 = s3 + s[j][j1];
                }
                if (s3.IndexOf("start()") != -1 && s3.IndexOf('"') == -1)//安全定位控件
                {
                    int i1 = s3.IndexOf("start()");
                    int ok1 = 1;
                    // A start() preceded by a dot is a member call, not the entry function, so no
                    // stub is inserted there.
                    if(i1>0)
                    {
                        if(s3[i1-1]=='.'
                            )
                        {
                            ok1 = 0;
                        }
                    }
                    if(ok1==1)s2 = s2 + "void " +comname+"."+ eventname + "()\r\n{\r\n\r\n}\n";
                    // The index of the last matching line is returned, even where no stub was
                    // inserted; with no match the result is 0.
                    v1 = j;
                }
                s2 = s2 + s[j] + "\n";
            }
            pro = s2;
            cedit.Text = s2;
            return v1;
        }
    }
}
