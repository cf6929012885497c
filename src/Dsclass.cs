/*
 * Holds one open HMI project as a JSON tree in ds, with sections "pic", "font", "ini" and "app",
 * and keeps that tree, the widget class list and the build output in step. Project files are read
 * into ds by Loadformfile, patched by RepairJson and ClearU000Json, and written back by Saveini
 * through Savetofile; initmodel, which needs ser and an "ini" section already in ds, sets the
 * screen size, memory size and codes from the chosen model. Pages and their widgets live under
 * ds["app"]["page"], and class definitions under ds["app"]["comlist"] are rebuilt by
 * ReLoadCOMsFromDisk from binary .ini files. CompileAllCom and CompileAPP run compile.exe,
 * CompileRunImage runs run.exe, and ReadValByScrout copies widget rectangles back from the layout
 * file that run produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Security.Cryptography;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Shared project state plus the helpers that edit it; several methods reach the project
    /// through DS.getds.ds rather than this.ds, so they act on whatever object that returns.
    /// </summary>
    public class Dsclass
    {
        /// <summary>
        /// Project tree; Initds shows its full shape, while the constructor leaves it as an empty
        /// object with no "ini", "app" or "pic" section until a file is loaded or Initds runs.
        /// </summary>
        public JObject ds;
        /// <summary>
        /// Default 2097152 equals 2 * 1024 * 1024, the same value initmodel yields for an unknown
        /// memory label; initmodel overwrites it with tg * 1024 * 1024.
        /// </summary>
        public int MemSize = 2097152;
        /// <summary>
        /// Unrotated size saved at the end of initmodel; lcddr restores or swaps from these, so
        /// they must be set before any rotation.
        /// </summary>
        public int sLCD_W, sLCD_H; //初始横屏尺寸
        /// <summary>
        /// Current drawing size, possibly swapped by lcddr; rebuildX2Y2 derives the bottom-right
        /// corner of each page from these.
        /// </summary>
        public int LCD_W, LCD_H;
        /// <summary>
        /// Third '|' field of the model description, set in initmodel.
        /// </summary>
        public string gjwb = "";
        /// <summary>
        /// Resolution code picked in initmodel and passed as the first argument to run.exe by
        /// CompileRunImage.
        /// </summary>
        public string fbjwb = "2";
        public Form1 mainform;
        public comcode comcodeform;
        public help cm;
        /// <summary>
        /// helpkey does nothing while this is false, even after the assistant window exists.
        /// </summary>
        public bool helpcmisopen=false;
        public JObject prjinfo;
        /// <summary>
        /// Makes the "open the syntax assistant first" message appear only once per run.
        /// </summary>
        public bool isFirstAttMsg = false;
        /// <summary>
        /// ChkNet treats every value other than 1 as offline.
        /// </summary>
        public int online = 0;
        public string hostname = "http://updates.example/shmictrl/";
        /// <summary>
        /// Written into ds["ini"]["ispicmake"] by Saveini and read back by Loadini, so it survives
        /// a save and reload.
        /// </summary>
        public int ispicmake = 0;
        public int ispicadded = 0;
        /// <summary>
        /// initmodel ends the process when this is null; its "mlist" section maps model names to
        /// descriptions and "mphd" maps them to phd codes.
        /// </summary>
        public JObject ser;//存放从服务器下载下来的最新配置参数
        /// <summary>
        /// Reset by RepairJson on every load: 196608 normally, 0 when the phd code starts with "P".
        /// </summary>
        public int flashPROROMstart = 196608;
        /// <summary>
        /// Set together with flashPROROMstart by RepairJson: 0 normally, 1 for phd codes starting
        /// with "P".
        /// </summary>
        public int famode = 0;
        /// <summary>
        /// Replaced as a whole by LoadComJson when comlist.lst exists; left unchanged otherwise.
        /// </summary>
        public JObject comicon;
        /// <summary>
        /// Keeps lock.ini open with FileShare.None from openlockfile until closelockfile, so a
        /// second openlockfile on the same file fails while it is held.
        /// </summary>
        public StreamReader lockfile = null;
        public cmds cmds;
        public qsearch qs;
        /// <summary>
        /// Starts at 480x320 with an empty ds; prjinfo comes from prjinfo.ini when present, which
        /// is the same file saveprjpath and setzipfile write.
        /// </summary>
        public Dsclass()
        {
            qs = new qsearch();
            ds = new JObject();
            LCD_H = 320; LCD_W = 480;
            cmds = new cmds();
            prjinfo = new JObject();
            if (File.Exists("prjinfo.ini"))
            {
                String json = File.ReadAllText("prjinfo.ini");
                prjinfo = JsonConvert.DeserializeObject<JObject>(json);
            }
            comicon = new JObject();
            LoadComJson();
        }
        /// <summary>
        /// Returns true to mean "blocked": it shows the offline message and callers should stop;
        /// false means online.
        /// </summary>
        public bool ChkNet()
        {
            if (online != 1)
            {
                MessageBox.Show("离线模式下无法下载，联网后请重新启动本程序才能退出离线模式。");
                return true;
            }
            return false;
        }
        /// <summary>
        /// A missing list file keeps the previous comicon instead of clearing it.
        /// </summary>
        public void LoadComJson()
        {
            string filepath = "../work/com/comlist.lst";
            if (File.Exists(filepath))
            {
                String json = File.ReadAllText(filepath);
                comicon = JsonConvert.DeserializeObject<JObject>(json);
            }
        }
        /// <summary>
        /// Only guarantees the project has at least one page.
        /// </summary>
        public void DSinit()
        {
            ChkAppIsCreate();
        }
        /// <summary>
        /// Reads a description of the form "WIDTHXHEIGHT|MEM|code|" for the model, e.g.
        /// "800X480|16M|3|" gives 800x480, fbjwb "4", MemSize 16 * 1024 * 1024 = 16777216 and gjwb
        /// "3". With no "mlist" it returns before changing anything.
        /// </summary>
        public void initmodel(string model)
        {
            if (ser == null)
            {
                System.Environment.Exit(0);
            }
            if (ser["mlist"]==null)
                return;
            string mk;
            if (ser["mlist"][model] != null)
            {
                mk = Convert.ToString(ser["mlist"][model]);
            }
            else
            {
                // Fallback when the model is unknown; it gives 480x320, 8 MB and gjwb "2".
                mk = "480X320|8M|2|";
            }

            // The description needs at least three '|' fields and an 'X' in the first, or the
            // indexing below throws; the trailing '|' only adds an empty fourth field.
            string[] kvv = mk.Split('|');
            string[] kvv1 = kvv[0].Split('X');
            LCD_W = Convert.ToInt16(kvv1[0]);
            LCD_H = Convert.ToInt16(kvv1[1]);
            // Widths 320, 400, 854, 800 and 160 are matched on width alone, 480 needs the height
            // too; any other size, e.g. 1024x600, keeps the previous fbjwb.
            if (LCD_W == 320)
            {
                fbjwb = "0";
            }
            else if (LCD_W == 400)
            {
                fbjwb = "1";
            }
            else if (LCD_W == 480 && LCD_H == 320) {
                fbjwb = "2";
            }
            else if (LCD_W == 854)
            {
                fbjwb = "3";
            }
            else if (LCD_W == 800)
            {
                fbjwb = "4";
            }
            else if (LCD_W == 480 && LCD_H == 272)
            {
                fbjwb = "5";
            }
            else if (LCD_W == 480 && LCD_H == 480)
            {
                fbjwb = "6";
            }
            else if (LCD_W == 160)
            {
                fbjwb = "7";
            }
            // Unrecognised memory labels fall back to 2, i.e. 2 MB.
            int tg = 2;
            if (kvv[1] == "2M")
            {
                tg = 2;
            }
            else if (kvv[1] == "4M")
            {
                tg = 4;
            }
            else if (kvv[1] == "8M")
            {
                tg = 8;
            }
            else if (kvv[1] == "12M")
            {
                tg = 12;
            }
            else if (kvv[1] == "16M")
            {
                tg = 16;
            }
            MemSize = tg * 1024 * 1024;
            // The model must be stored before RepairModel, which reads it back from ds["ini"] to
            // look up the phd code.
            ds["ini"]["model"] = model;
            RepairModel();
            gjwb = "";
            if (kvv[2] != null)
                gjwb = kvv[2];
            // Saved last so lcddr can rotate from the parsed size.
            sLCD_W = LCD_W;
            sLCD_H = LCD_H;
        }
        /// <summary>
        /// fx 0 or 2 restores the unrotated size, any other value swaps it: 480x320 with fx 1
        /// becomes 320x480. Nothing changes when the design window does not exist.
        /// </summary>
        public void lcddr(byte fx){
            if (mainform.designform == null) return;
            if (fx == 0 || fx == 2)
            {
                LCD_W = sLCD_W;
                LCD_H = sLCD_H;
            }
            else {
                LCD_W = sLCD_H;
                LCD_H = sLCD_W;
            }
            mainform.designform.re_dr();
        }
        public void saveprjpath()
        {
            File.WriteAllText("prjinfo.ini", prjinfo.ToString());
        }
        /// <summary>
        /// Stores the path in prjinfo and writes the whole of prjinfo to prjinfo.ini at once.
        /// </summary>
        public void setzipfile(string file)
        {
            prjinfo["prjpath"] = file;
            File.WriteAllText("prjinfo.ini", prjinfo.ToString());
        }
        /// <summary>
        /// With forceopen the window is opened first, so cm is set before the lookup below.
        /// </summary>
        public void helpkey(string key, bool forceopen)
        {
            if (forceopen) openhelp();
            helpkey(key);
        }

        /// <summary>
        /// The first call with cm still null only shows the hint; later calls go to the second
        /// branch, which shows the entry for key, or the default page when key is empty.
        /// </summary>
        public void helpkey(string key)
        {
            if (cm == null & isFirstAttMsg == false)
            {
                MessageBox.Show("请先打开语法助手（菜单：帮助栏)");
                isFirstAttMsg = true;
            }
            else {
                if (helpcmisopen == false) return;
                isFirstAttMsg = true;
                if (key != "")
                {
                    cm.showkey(key);
                }
                else {
                    cm.showdefault();
                }
            }
        }
        /// <summary>
        /// Creates the window once and reuses it, then docks it to the right edge of mainform at
        /// one third of its width and full height; mainform must be set.
        /// </summary>
        public void openhelp()
        {
            if (cm == null)
            {
                cm = new help();
            }
            cm.Show();
            cm.Activate();
            cm.Focus();
            cm.Left = mainform.Right;
            cm.Top = mainform.Top;
            cm.Width = mainform.Width/3;
            cm.Height = mainform.Height;
            cm.setpos(cm.Left, cm.Top);
            cm.showdefault();
        }
        /// <summary>
        /// Fresh project: six fonts keyed "1" to "6", an "ini" section with only com1btl, and empty
        /// page and class tables; model and phd are added later by RepairJson, and ChkAppIsCreate
        /// adds the first page.
        /// </summary>
        public void Initds()
        {
            ds = new JObject
            {
                { "pic", new JObject() },
                { "font", new JObject
                  {
                      {"1", new JObject{
                               {"dotm", "" },
                               {"name", "矢量压缩字库" },
                               {"t", 4 },
                               {"fname", "矢量压缩字库"},
                               {"strings","" },
                               {"qzdk",0 },
                               {"hzjc",0 }
                            }
                      },
                      {"2", new JObject{
                               {"dotm", "24" },
                               {"name", "24" },
                               {"t", 0 },
                               {"fname", "Arial"},
                               {"strings","" },
                               {"qzdk",0 },
                               {"hzjc",0 }
                            }
                      },
                      {"3", new JObject{
                               {"dotm", "32" },
                               {"name", "32" },
                               {"t", 0 },
                               {"fname", "Arial"},
                               {"strings","" },
                               {"qzdk",0 },
                               {"hzjc",0 }
                            }
                      },
                      {"4", new JObject{
                               {"dotm", "48" },
                               {"name", "48" },
                               {"t", 0 },
                               {"fname", "Arial"},
                               {"strings","" },
                               {"qzdk",0 },
                               {"hzjc",0 }
                            }
                      },
                      {"5", new JObject{
                               {"dotm", "64" },
                               {"name", "64" },
                               {"t", 0 },
                               {"fname", "Arial"},
                               {"strings","" },
                               {"qzdk",0 },
                               {"hzjc",0 }
                            }
                      },
                      {"6", new JObject{
                               {"dotm", "16" },
                               {"name", "16点阵字库" },
                               {"t", 1 },
                               {"fname", "宋体"},
                               {"strings","" },
                               {"qzdk",0 },
                               {"hzjc",0 }
                            }
                      }
                  }
                },
                {"ini",new JObject{
                       {"com1btl", 115200 }
                    } 
                },
                {"app",new JObject{
                       {"page", new JObject() },
                       {"comlist", new JObject() }
                    } },
            };
        }

        /// <summary>
        /// Pins the bottom-right corner of each page's "app" and "page" widgets to the screen edge,
        /// e.g. 480x320 gives x2 = 479 and y2 = 319. Only attributes already present are changed,
        /// but every page must contain both widgets or the lookups throw.
        /// </summary>
        public void rebuildX2Y2()
        {
            JToken jlt = ds["app"]["page"];
            if (jlt.Count() == 0) return;
            foreach (var item in jlt)
            {
                var p1 = (JProperty)item;
                var j1 = jlt[p1.Name];
                if(j1["com"]["app"]["attr"]["x2"] != null)
                    j1["com"]["app"]["attr"]["x2"]["val"] = LCD_W-1;
                if (j1["com"]["app"]["attr"]["y2"] != null)
                    j1["com"]["app"]["attr"]["y2"]["val"] = LCD_H - 1;
                if (j1["com"]["page"]["attr"]["x2"] != null)
                    j1["com"]["page"]["attr"]["x2"]["val"] = LCD_W - 1;
                if (j1["com"]["page"]["attr"]["y2"] != null)
                    j1["com"]["page"]["attr"]["y2"]["val"] = LCD_H - 1;
            }
        }
        /// <summary>
        /// Copies the phd code for the current model from ser when the server lists one; otherwise
        /// the existing code stays. ser must not be null.
        /// </summary>
        public void RepairModel()
        {
            JToken ini = ds["ini"];
            string model = Convert.ToString(ini["model"]);
            if (ser["mphd"] != null)
            {
                if (ser["mphd"][model] != null)
                {
                    ini["phd"] = ser["mphd"][model];
                }
            }
        }
        /// <summary>
        /// True when the app has no "skin" entry or it is empty.
        /// </summary>
        public bool ChkSkin()
        {
            JToken app = ds["app"];
            if (app["skin"] == null) return true;
            app = app["skin"];
            if (app.Count() == 0) return true;
            return false;
        }
        /// <summary>
        /// Fills defaults in a loaded project: model, then phd from the built-in table or ser, then
        /// basedir and the flash settings. ds must have an "ini" section, and phd must end up
        /// non-empty or the Substring below throws.
        /// </summary>
        public void RepairJson()
        {
            JToken ini = ds["ini"];
            if (ini["model"] == null) ini["model"] = "sHMIctrl35APTP";
            if (ini["phd"] == null)
            {
                if (Convert.ToString(ini["model"]) == "sHMIctrl35APTP") ini["phd"] = "NA";
                if (Convert.ToString(ini["model"]) == "sHMIctrl36APTP") ini["phd"] = "NB";
                if (Convert.ToString(ini["model"]) == "sHMIctrl35AFTP") ini["phd"] = "NC";
                if (Convert.ToString(ini["model"]) == "sHMIctrl28AFTP") ini["phd"] = "ND";
            }
            // Reached only for models outside the built-in table; ser is read only here.
            if (ini["phd"] == null)
            {
                string model= Convert.ToString(ini["model"]);
                if (ser["mphd"] != null)
                {
                    if (ser["mphd"][model] != null)
                    {
                        ini["phd"] = ser["mphd"][model];
                    }
                }
            }
            if (ini["basedir"] == null)
            {
                ini["basedir"] = Directory.GetCurrentDirectory();
            }
            else
            {
                // The project opened from a different working folder: basedir is moved to it and
                // the remembered project path is cleared.
                if (ini["basedir"].ToString() != Directory.GetCurrentDirectory())
                {
                    ini["basedir"] = Directory.GetCurrentDirectory();
                    prjinfo["prjpath"] = "";
                }
            }
            flashPROROMstart = 196608;
            famode = 0;
            string phd= Convert.ToString(ini["phd"]);
            // A phd code starting with "P", e.g. "PA", selects flash start 0 and read-only mode 1;
            // any other code keeps 196608 and 0.
            if (phd.Substring(0, 1) == "P")
            {
                flashPROROMstart = 0;
                famode = 1; //flash来自程序flash，只读
            }
        }
        /// <summary>
        /// Only updates ds; the sizes reach disk with the next Saveini.
        /// </summary>
        public void SaveFont(float codesize,float comcodesize)
        {
            JToken ini = ds["ini"];
            ini["codesize"] = codesize;
            ini["comcodesize"] = comcodesize;
        }
        /// <summary>
        /// Walks nested objects and cuts every text value at its first NUL: "abc\0\0" becomes
        /// "abc", "\0xyz" becomes "". Values of one character are left as they are, and arrays are
        /// not descended into.
        /// </summary>
        public void ClearU000Json(JToken j)
        {
            foreach (var item in j)
            {
                JProperty p = (JProperty)item;
                Type tp = j[p.Name].GetType();
                // The type name is compared, so only JObject children are recursed; every other
                // token is treated as a value.
                if (tp.Name == "JObject")
                {
                    ClearU000Json(j[p.Name]);
                }
                else
                {
                    string str = Convert.ToString(j[p.Name]);
                    if (str.Length > 1)
                    {
                        if (str.Substring(0, 1) == "\0")
                        {
                            j[p.Name] = "";
                        }
                        else
                        {
                            if (str.IndexOf("\0") > 0)
                            {
                                str = str.Substring(0, str.IndexOf("\0"));
                                j[p.Name] = str;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns true when the file is missing, leaving ds as it was; on success ds is replaced
        /// by the file's content, then repaired and stripped of NUL padding, and false is returned.
        /// </summary>
        public Boolean Loadformfile(string file)  //加载工程文件
        {
            if (File.Exists(file))
            {
                String json = File.ReadAllText(file);
                ds = JsonConvert.DeserializeObject<JObject>(json);
            }
            else
            {
                return true;
            }
            RepairJson();
            ClearU000Json(ds);
            return false;
        }
        /// <summary>
        /// Writes nothing, and reports nothing, when ../work/ does not exist.
        /// </summary>
        public void Savetofile(string file)
        {
            if (ds == null) Initds();
            if (Directory.Exists("../work/"))
            {
                File.WriteAllText(file, ds.ToString());
            }
        }
        /// <summary>
        /// Even when the file is missing, ispicmake is still read from whatever ds holds; the
        /// result is Loadformfile's "missing" flag.
        /// </summary>
        public Boolean Loadini()       //加载工程配置文件
        {
            Boolean res = Loadformfile("../work/project.ini");
            if (ds["ini"] != null)
            {
                if (ds["ini"]["ispicmake"] != null)
                {
                    ispicmake = Convert.ToInt16(ds["ini"]["ispicmake"]);
                }
            }
            return res;
        }
        /// <summary>
        /// ispicmake is copied in first so the saved file carries it; ds must have an "ini"
        /// section.
        /// </summary>
        public void Saveini()        //保存工程配置文件
        {
            ds["ini"]["ispicmake"] = ispicmake;
            Savetofile("../work/project.ini");
        }
        public void ChkAndInitApp()
        {
        }
        /// <summary>
        /// Returns true when lock.ini cannot be opened exclusively, e.g. while another process
        /// holds it; on success the stream stays open in lockfile and the first line read is
        /// discarded.
        /// </summary>
        public Boolean openlockfile()
        {
            string filePath = "../work/lock.ini";
            try
            {
                FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                lockfile = new StreamReader(fs);
                string l1 = lockfile.ReadLine();
            }
            catch (Exception ex)
            {
                return true;
            }
            return false;
        }
        public void closelockfile()
        {
            if(lockfile!=null) lockfile.Close();
        }
        /// <summary>
        /// Linear search of the picture table for an exact filename; returns the picture key, or ""
        /// when none matches.
        /// </summary>
        public string Checkpic(string file) //查询图片是否已存在
        {
            foreach (var item in DS.getds.ds["pic"])
            {
                var node = (JProperty)item;
                var p = (JObject)DS.getds.ds["pic"][node.Name];
                if (
                    Convert.ToString(p["filename"]) == file
                    ) {
                    return node.Name;
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the smallest unused key from 1 up, e.g. keys "1", "2", "4" give 3; with 1 to
        /// 65535 all taken the loop ends and 65536 is returned.
        /// </summary>
        public int GetNullPicNum()   //得到一个可用的图片ID,前65536个图片是唯一的
        {
            int xx = 0;
            for (xx = 1; xx < 65536; xx++)
            {
                if (ds["pic"][Convert.ToString(xx)] == null)
                {
                    return xx;
                }
            }
            return xx;
        }
        /// <summary>
        /// Same search as Checkpic but on the "md5" text, compared exactly; getMDfile produces
        /// uppercase hex with no dashes.
        /// </summary>
        public string chkPicMD5Exists(string md5)  //检查图片是否已加载
        {
            foreach (var item in DS.getds.ds["pic"])
            {
                var node = (JProperty)item;
                var p = (JObject)DS.getds.ds["pic"][node.Name];
                if (
                    Convert.ToString(p["md5"]) == md5
                    )
                {
                    return node.Name;
                }
            }
            return "";
        }
        /// <summary>
        /// Keeps only ASCII letters, digits and '_', e.g. "my-btn 1" becomes "mybtn1"; the result
        /// can be empty.
        /// </summary>
        public string ReplaceBadChar(string str)       //剔除构成C程序的非法字符
        {
            string s1 = "";
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c == '_'))
                {
                    s1 += c;
                }
            }
            return s1;
        }
        /// <summary>
        /// Rotates the hash left by 5 bits and XORs in each GBK byte: "a" (0x61) gives 0x61, "ab"
        /// gives (0x61 &lt;&lt; 5) ^ 0x62 = 0xC42. ReadValByScrout matches widget names against
        /// these values, so the encoding and steps must stay the same.
        /// </summary>
        public UInt32 Hash_string(string s)              //计算哈希表的哈希值
        {
            UInt32 hash;
            UInt16 i;
            int len;
            byte line;
            byte[] asc = Encoding.GetEncoding("GBK").GetBytes(s);
            len = asc.Length;
            hash = 0;
            i = 0;
            while (i < len)
            {
                line = asc[i];
                hash = (hash << 5) ^ (hash >> 27) ^ (line);
                i++;
            }
            return (hash);
        }
        /// <summary>
        /// Parses "num:text;..." into text -&gt; num, e.g. "0:off;1:on" gives off -&gt; 0 and on
        /// -&gt; 1. Parts without ':' are skipped, a non-numeric number becomes 0, text after a
        /// second ':' is dropped, and a repeated text makes Add throw.
        /// </summary>
        public Dictionary<string, int> GetkvBystr(string fsv)   //根据list控件的数据项参数得到字典
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            string[] ss = fsv.Split(';');
            foreach (string s in ss)
            {
                if (s.IndexOf(':') < 0) continue;
                string[] p = s.Split(':');
                int v;
                int.TryParse(p[0], out v);
                dic.Add(p[1], v);
            }
            return dic;
        }
        /// <summary>
        /// Reverse of GetkvBystr: "0:off;1:on" gives 0 -&gt; off and 1 -&gt; on; a repeated number
        /// makes Add throw.
        /// </summary>
        public Dictionary<int, string> GetkvByNum(string fsv)   //根据list控件的数据项参数得到字典
        {
            Dictionary<int, string> dic = new Dictionary<int, string>();
            string[] ss = fsv.Split(';');
            foreach (string s in ss)
            {
                if (s.IndexOf(':') < 0) continue;
                string[] p = s.Split(':');
                int v;
                int.TryParse(p[0], out v);
                dic.Add(v, p[1]);
            }
            return dic;
        }
        public JObject ReLoadSerCOMsFromDisk()
        {
            JObject s = new JObject();
            if (!Directory.Exists("../sercom/")) return s;
            DirectoryInfo root = new DirectoryInfo("../sercom/");
            foreach (FileInfo f in root.GetFiles())
            {
                if (f.Extension == ".ini")
                {
                    ComAttribute ca = new ComAttribute();
                    string fullname = f.Name;
                    // f.Name has no folder part, so LastIndexOf("\\") is -1 and this yields the
                    // name before the last dot: "button.ini" gives "button".
                    string name = fullname.Substring(fullname.LastIndexOf("\\") + 1, fullname.LastIndexOf(".") - fullname.LastIndexOf("\\") - 1);
                    JObject ss = new JObject();
                    ca.OpenBinFile(f.FullName);
                    // Record count is file length over record length; Convert.ToInt16 throws for
                    // files over 32767 bytes.
                    int attrnum = Convert.ToInt16(f.Length) / ca.length;
                    for (int ii = 0; ii < attrnum; ii++)
                    {
                        var j = ca.GetObj(ii * ca.length);
                        string n1 = Convert.ToString(j["name"]);
                        ss[n1] = new JObject()
                        {
                            { "type", j["type"] },
                            { "fs", j ["fs"]},
                            { "fsv", j ["fsv"]},
                            { "sm", j ["sm"]}
                        };
                        byte t = Convert.ToByte(j["type"]);
                        // Type 0 attributes keep the numeric "val", all other types the text
                        // "valstr".
                        if (t == 0)
                        {
                            ss[n1]["val"] = j["val"];
                        }
                        else
                        {
                            ss[n1]["val"] = j["valstr"];
                        }
                    }
                    s[name] = new JObject()
                    {
                        {"attr", ss }
                    };
                    ca.CloseBinFile();
                }
            }
            return s;
        }
        /// <summary>
        /// Joins with '|': ("", "A") gives "A", ("A", "B") gives "A|B".
        /// </summary>
        public string Addstring(string s,string sub)
        {
            if (s != "")s += "|";
            s+=sub;
            return s;
        }
        /// <summary>
        /// Writes hardware.ini as one "MCU:..." line: ESP32 when the model name contains it
        /// (checked first), SHMICTRL otherwise when present, an empty list when neither; when
        /// menuisfunc is false both are always written.
        /// </summary>
        public void SaveHardwareini(bool menuisfunc)
        {
            string line="";
            string model = DS.getds.ds["ini"]["model"].ToString();
            if (model.ToUpper().IndexOf("ESP32") >= 0)
            {
                line = Addstring(line, "ESP32");
            }
            else if(model.ToUpper().IndexOf("SHMICTRL") >= 0)
            {
                line = Addstring(line, "SHMICTRL");
            }
            if (!menuisfunc) line = "SHMICTRL|ESP32";
            line = "MCU:" + line +"\r\n";
            File.WriteAllText("hardware.ini", line);
        }
        public void ReLoadCOMsFromDisk()
        {
            LoadComJson();
            DirectoryInfo root = new DirectoryInfo("../work/com/");
            JToken coms = DS.getds.ds["app"]["comlist"];
            JObject coo = (JObject)DS.getds.ds["app"]["comlist"];
            foreach(FileInfo f in root.GetFiles())
            {
                if (f.Extension==".ini")
                {
                    ComAttribute ca = new ComAttribute();
                    string fullname=f.Name;
                    string name = fullname.Substring(fullname.LastIndexOf("\\") + 1, fullname.LastIndexOf(".") - fullname.LastIndexOf("\\") - 1);
                    JObject ss = new JObject();
                    ca.OpenBinFile(f.FullName);
                    int attrnum = Convert.ToInt16(f.Length)/ca.length;
                    for (int ii=0; ii< attrnum; ii++)
                    {
                        var j = ca.GetObj(ii* ca.length);
                        string n1 = Convert.ToString(j["name"]);
                        ss[n1] = new JObject()
                        {
                            { "type", j["type"] },
                            { "fs", j ["fs"]},
                            { "fsv", j ["fsv"]},
                            { "sm", j ["sm"]}
                        };
                        byte t= Convert.ToByte(j["type"]);
                        // Type 4 attributes get fs forced to the event marker, which
                        // GetComDefaultEventName later looks for.
                        if (t == 4)
                        {
                            ss[n1]["fs"] = attrpanel.FS_EVENT;
                        }
                        if (t == 0)
                        {
                            ss[n1]["val"] = j["val"];
                        }
                        else
                        {
                            ss[n1]["val"] = j["valstr"];
                        }
                    }
                    if (coms[name]==null)
                        coms[name] = new JObject();
                    coms[name]["attr"] = ss;
                    ca.CloseBinFile();
                }
            }
            if (coms["appbase"] == null)
                coms["appbase"] = new JObject();
            if (coms["appbase"]["mode"] == null)
                coms["appbase"]["mode"] = new JObject();
            // The appbase entry and its mode section are created when absent so this flag can
            // always be set.
            coms["appbase"]["mode"]["autoupdate"] = 0;
            // Names are collected first and removed in a second loop, because removing properties
            // from coms while enumerating it would break the enumeration; appbase is removed too
            // when it has no .cc file.
            JObject cls = new JObject();
            foreach (var item in coms)
            {
                var node=(JProperty)item;
                if (!File.Exists("..\\work\\com\\" + node.Name + ".cc"))
                {
                    cls[node.Name] = 1;
                }
            }
            foreach (var item in cls.Properties())
            {
                var node = (JProperty)item;
                coo.Remove(node.Name);
            }
            if (mainform != null) mainform.Loadicons();
            DS.getds.Saveini();
        }
        /// <summary>
        /// Creates the first page only when the page table is empty; the table itself must exist.
        /// </summary>
        public void ChkAppIsCreate()
        {
            if (DS.getds.ds["app"]["page"].Count() != 0) return;
            CreatePage("开机界面");
        }
        /// <summary>
        /// Returns the lowest free page key from "0" to "127", or "255" as the "full" marker
        /// CreatePage checks.
        /// </summary>
        public string GetVoidNumPage()
        {
            for (int xx = 0; xx < 128; xx++)
            {
                if (ds["app"]["page"][Convert.ToString(xx)] == null)
                {
                    return Convert.ToString(xx);
                }
            }
            return "255";
        }
        /// <summary>
        /// Scans keys 254 down to 1 and returns the highest in use; page "0" is never returned, so
        /// a project with only page 0 gives "255".
        /// </summary>
        public string GetLastPage()
        {
            for (int xx = 254; xx > 0; xx--)
            {
                if (ds["app"]["page"][Convert.ToString(xx)] != null)
                {
                    return Convert.ToString(xx);
                }
            }
            return "255";
        }
        /// <summary>
        /// Unknown keys are ignored; the page's .sc script is deleted (File.Delete is silent for a
        /// missing file), the entry removed and the project saved.
        /// </summary>
        public void DelPage(string pagenn)
        {
            if (ds["app"]["page"][pagenn] == null) return;
            File.Delete("../work/app1/page" + pagenn + ".sc");
            JObject o = (JObject)ds["app"]["page"];
            o.Remove(pagenn);
            Saveini();
        }
        /// <summary>
        /// Each new page starts with an "app" widget of class appbase and a "page" widget of class
        /// page, both with empty attributes so class defaults apply; the project is not saved here.
        /// </summary>
        public void CreatePage(string name)
        {
            string nn = GetVoidNumPage();
            if (nn == "255")
            {
                MessageBox.Show("页面数量达到上限。");
            }
            else
            {
                ds["app"]["page"][nn] = new JObject()
                {
                    {"name", name},
                    {"comn", 0},
                    {"com",new JObject()}
                };
                PageAddCom(nn, "app", "appbase");
                PageAddCom(nn, "page", "page");
            }
        }
        /// <summary>
        /// Same as the named overload but also sets the page widget's pagename attribute to the
        /// placeholder name.
        /// </summary>
        public void CreatePage()
        {
            string nn = GetVoidNumPage();
            if (nn == "255")
            {
                MessageBox.Show("页面数量达到上限。");
            }
            else
            {
                ds["app"]["page"][nn] = new JObject()
                {
                    {"name", "未命名，page控件属性可改"},
                    {"comn", 0},
                    {"com",new JObject()}
                };
                PageAddCom(nn, "app", "appbase");
                PageAddCom(nn, "page", "page");
                ds["app"]["page"][nn]["com"]["page"]["attr"]["pagename"] = new JObject()
                {
                     { "val","未命名，page控件属性可改" }
                };
            }
        }

        /// <summary>
        /// Overwrites the page in place with a fresh two-widget page under the same key, deletes
        /// its script and selects it in the code window, so mainform.codeform must exist.
        /// </summary>
        public void ReinitPage(string nn)
        {
            ds["app"]["page"][nn] = new JObject()
            {
                {"name", "未命名，page控件属性可改"},
                {"comn", 0},
                {"com",new JObject()}
            };
            PageAddCom(nn, "app", "appbase");
            PageAddCom(nn, "page", "page");
            ds["app"]["page"][nn]["com"]["page"]["attr"]["pagename"] = new JObject()
            {
                 { "val","未命名，page控件属性可改" }
            };
            File.Delete("../work/app1/page" + nn + ".sc");
            mainform.codeform.selectpage(nn);
        }

        /// <summary>
        /// pagenn must exist or the indexing throws; the project is saved right away.
        /// </summary>
        public void SetPageName(string pagenn, string pagename)
        {
            ds["app"]["page"][pagenn]["name"] = pagename;
            Saveini();
        }
        /// <summary>
        /// Moves a widget to a new key and updates its comname; unknown pages or names are ignored,
        /// and an existing newname entry is overwritten. The old key is emptied and removed before
        /// jc is stored again, so the page keeps only the new key.
        /// </summary>
        public void SetComNameChange(string nn,string oldname,string newname)
        {
            if (ds["app"]["page"][nn] == null) return;
            JToken jt = ds["app"]["page"][nn]["com"];
            if (jt[oldname] == null) return;
            JToken jc = jt[oldname];
            jc["comname"] = newname;
            jt[oldname] = new JObject();
            JObject o=(JObject)jt;
            o.Remove(oldname);
            jt[newname] = jc;
            Saveini();
        }
        /// <summary>
        /// A page holds at most 64 widgets; at the limit nothing is added. An existing comname is
        /// replaced by a bare widget.
        /// </summary>
        public void PageAddCom(string pagenn, string comname, string classname)
        {
            JToken jt=ds["app"]["page"][pagenn]["com"];
            if (jt.Count() >= 64)
            {
                MessageBox.Show("页面最多只允许64个控件。");
            }
            else
            jt[comname] = new JObject()
            {
                {"comname", comname },   //控件名称
                {"comclass", classname },   //类名
                {"attr",new JObject() }   //属性集，使用控件的默认属性
            };
        }
        /// <summary>
        /// Adds a widget of the same class under a fresh name and gives it a copy of the source
        /// attributes.
        /// </summary>
        public void PageCopyCom(string pagenn,string comname)
        {
            JToken jt = ds["app"]["page"][pagenn]["com"];
            if (jt[comname] == null) return;
            string classname=Convert.ToString(jt[comname]["comclass"]);
            string newcomname = PageAddCom(pagenn, classname);
            // A full page creates no widget, so there is nothing to copy into.
            if (jt[newcomname] == null) return;
            // Serialising and parsing again yields an independent copy, so later edits to either
            // widget do not affect the other.
            jt[newcomname]["attr"] = JsonConvert.DeserializeObject<JObject>(jt[comname]["attr"].ToString());
        }
        /// <summary>
        /// Adds a widget of cc's class under a fresh name and copies cc's attributes; cc's own
        /// comname is not used, and cc must have an "attr" entry.
        /// </summary>
        public void PageAddComByJson(string pagenn, JObject cc)
        {
            if(cc["comname"] == null | cc["comclass"] == null) return;
            JToken jt = ds["app"]["page"][pagenn]["com"];
            string classname = cc["comclass"].ToString();
            string newcomname = PageAddCom(pagenn, classname);
            if (jt[newcomname] == null) return;
            jt[newcomname]["attr"] = JsonConvert.DeserializeObject<JObject>(cc["attr"].ToString());
        }
        /// <summary>
        /// Name is the lowercased first letter of the class plus the lowest free number from 1 to
        /// 254, e.g. class "Button" with b1 and b2 taken gives "b3"; 255 is used when all are
        /// taken. The name is returned even when the 64-widget limit stopped the add, so callers
        /// check that it exists.
        /// </summary>
        public string PageAddCom(string pagenn, string classname)
        {
            string head = classname.Substring(0, 1).ToLower();
            JToken jt = ds["app"]["page"][pagenn]["com"];
            int nn = 255;
            for (int xx = 1; xx < 255; xx++)
            {
                if (jt[head+Convert.ToString(xx)] == null)
                {
                    nn = xx;
                    break;
                }
            }
            PageAddCom(pagenn, head + Convert.ToString(nn), classname);
            return head + Convert.ToString(nn);
        }

        /// <summary>
        /// Returns name -&gt; val for every attribute the widget's class defines, using the
        /// widget's own value when set and the class default otherwise; attributes the class does
        /// not define are left out. Unknown widgets give an empty object, unknown classes a message
        /// and an empty object.
        /// </summary>
        public JToken GetComAttr(string pagenn, string comname)
        {
            JObject j = new JObject();
            JToken tj = ds["app"]["page"][pagenn]["com"];
            if (tj[comname] == null) return j;
            tj = tj[comname];
            string classname = Convert.ToString(tj["comclass"]);
            tj = tj["attr"];

            JToken tj1 = ds["app"]["comlist"];
            if (tj1[classname] == null)
            {
                MessageBox.Show("控件列表中未发现控件："+classname);
                return j;
            }
            tj1 = tj1[classname]["attr"];
            foreach (var item in tj1)
            {
                var p1 = (JProperty)item;
                if (tj[p1.Name] == null)
                {
                    j[p1.Name] = tj1[p1.Name]["val"];
                }
                else
                {
                    j[p1.Name] = tj[p1.Name]["val"];
                }
            }
            return j;
        }
        /// <summary>
        /// Reads the whole file and decodes it as GB18030, which also covers GBK text.
        /// </summary>
        public string ReadGBKFile(string filename)           //读取GGG编码的文件，用于读取先加工txt文件
        {
            BinaryReader br = new BinaryReader(File.OpenRead(filename));
            long len = br.BaseStream.Length;
            br.BaseStream.Seek(0, SeekOrigin.Begin);
            byte[] pf1 = br.ReadBytes(Convert.ToInt32(len));
            // Closed here so that the editor can save the file again (comcode.SaveCom).
            br.Close();
            return Encoding.GetEncoding("GB18030").GetString(pf1);
        }
        
        /// <summary>
        /// Builds the default page script: a "//key:name" line, one "class X=loadcom(Y);" line per
        /// widget, then start();. Page "0" named "main" gives //0:main, class
        /// app=loadcom(appbase);, class page=loadcom(page); and start();.
        /// </summary>
        public string GetDefaultPagePro(string pagenn)
        {
            JToken jt = ds["app"]["page"][pagenn];
            if (jt == null) return "";
            string str = "//" + pagenn + ":" + jt["name"]?.ToString()+"\r\n";
            jt = jt["com"];
            foreach (var item in jt)
            {
                var p = (JProperty)item;
                str += "class "+ jt[p.Name]["comname"]?.ToString()+"=loadcom("+ jt[p.Name]["comclass"]?.ToString() + ");\r\n";
            }
            str += "\r\n\r\nstart();\r\n";
            return str;
        }
        /// <summary>
        /// Returns the first attribute, in class order, that is of type 4, marked as an event and
        /// has a non-empty "sm" text; "" when there is none or the class is unknown.
        /// </summary>
        public string GetComDefaultEventName(string comclass)
        {
            JToken jt = ds["app"]["comlist"][comclass];
            if (jt == null) return "";
            jt = jt["attr"];
            foreach (var item in jt)
            {
                var p = (JProperty)item;
                if (Convert.ToByte(jt[p.Name]["type"]) == 4 && Convert.ToByte(jt[p.Name]["fs"]) == attrpanel.FS_EVENT &&
                    Convert.ToString(jt[p.Name]["sm"]) != "")
                {
                    return p.Name;
                }
            }
            return "";
        }
        /// <summary>
        /// Runs compile.exe from the current folder with no window and returns everything it
        /// printed; callers look for "ERROR:" in the result.
        /// </summary>
        public string CompileRunCmd(string para)
        {
                string pth = System.IO.Directory.GetCurrentDirectory();
                string proce = pth + "\\compile.exe";
                if (!File.Exists(proce))
                {
                    return "未找到compile.exe，无法编译";
                }
                Process p = new Process();
                p.StartInfo.UseShellExecute = false; //不重定向输入 
                p.StartInfo.RedirectStandardOutput = true; //重定向输出
                p.StartInfo.FileName = proce;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.Arguments = para;
                p.Start();  //启动进程
                // Output is read to the end before waiting, since waiting first can hang once the
                // child fills the output pipe.
                string output = p.StandardOutput.ReadToEnd(); //读取重定向的标准输出
                p.WaitForExit(); //等待进程的退出
                return output;
        }
        /// <summary>
        /// Only removes the entry from ds; the project is not saved here.
        /// </summary>
        public void PageRemoveCom(string pagenn, string comname)
        {
            if (comname=="page")
            {
                MessageBox.Show("页面必须有一个page控件，用于控制背景和页面初始化代码.不可删除！");
                return;
            }
            if (comname == "appbase")
            {
                MessageBox.Show("页面必须有一个appbase控件，用于处理通用消息事件代码.不可删除！");
                return;
            }
            JToken jt = ds["app"]["page"][pagenn];
            if (jt==null) return;
            JObject o = (JObject)jt["com"];
            o.Remove(comname);
        }

        /// <summary>
        /// Writes ../out/pageN.val for every page, holding each widget's set attribute values as
        /// typed by its class: type 0 as an integer, type 1 as text. Attributes of other types, or
        /// unknown to the class, are skipped, and a non-numeric type 0 value makes Convert.ToInt32
        /// throw.
        /// </summary>
        public void makepageval()
        {
            pagesetval psv;
            string cn;
            JToken tj;
            JToken tc;
            string innames, com1name;
            JToken jt = ds["app"]["page"];
            foreach (var item in jt)
            {
                var p = (JProperty)item;
                tc = jt[p.Name]["com"];
                psv = new pagesetval();
                foreach (var item1 in tc)
                {
                    var q = (JProperty)item1;
                    cn = q.Name;
                    com1name=Convert.ToString(tc[cn]["comclass"]);
                    foreach (var item2 in tc[cn]["attr"])
                    {
                        var r = (JProperty)item2;
                        innames = r.Name;
                        tj = ds["app"]["comlist"][com1name];
                        if (tj != null)
                        {
                            tj = tj["attr"];
                            if (tj[innames] != null)
                            {
                                byte type = Convert.ToByte(tj[innames]["type"]);
                                if (type == 0) {
                                    psv.addval(cn, innames, Convert.ToInt32(tc[cn]["attr"][innames]["val"]));
                                }
                                if(type == 1) {
                                    psv.addval(cn, innames, Convert.ToString(tc[cn]["attr"][innames]["val"]));
                                }
                            }
                        }
                    }
                }
                psv.SaveTofile("../out/page" + p.Name + ".val");
            }
        }
        /// <summary>
        /// Returns true, after one message, at the first missing build input: a font file for any
        /// font whose type is not 3, then pic.bin, then font0.bin.
        /// </summary>
        public bool ChkOutFile()
        {
            JToken jt = ds["font"];
            foreach (var item in jt)
            {
                var p = (JProperty)item;
                string pp = p.Name;
                if (Convert.ToByte(jt[pp]["t"]) != 3) //如果类型TTF就不管了
                {
                    if (!File.Exists("..\\out\\font" + pp + ".bin"))
                    {
                        MessageBox.Show("请先生成汉字库点阵：主界面点击字库标签，然后点击'生成全部字库'");
                        return true;
                    }
                }
            }
            if (!File.Exists("..\\out\\pic.bin"))
            {
                MessageBox.Show("请先生成图库点阵：主界面点击图库标签，然后点击'生成'");
                return true;
            }
            if (!File.Exists("..\\out\\font0.bin"))
            {
                MessageBox.Show("由于系统升级支持12点阵汉字，系统需要重新生成字库，请主界面点击字库标签，然后点击'生成全部字库'");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compiles each distinct widget class used on any page, once, in a single compile.exe
        /// call, e.g. classes button and page give "/c  button page". Classes without a .cc file
        /// are left out; when none remain nothing runs and true is returned.
        /// </summary>
        public Boolean CompileAllCom(Form1 fff)
        {
            JObject j = new JObject();
            JToken jt = ds["app"]["page"];
            string f;
            string coml = "";
            foreach (var item in jt)
            {
                var p = (JProperty)item;
                string nn = p.Name;
                JToken t1 = jt[nn]["com"];
                foreach (var item1 in t1)
                {
                    var q = (JProperty)item1;
                    f = Convert.ToString(t1[q.Name]["comclass"]);
                    // j serves only as a set of classes already seen.
                    if(j[f] == null)
                    {
                        j[f] = "1";
                        if (File.Exists("../work/com/" + f + ".cc"))
                        {
                            coml = coml + " " + f;
                        }
                    }
                }
            }
            if(coml != "")
            {
                string output = CompileRunCmd("/c "+coml);
                fff.designform.showlog(output, false);
                // Lets the log window repaint before a message box can block the UI.
                Application.DoEvents();
                if (output.IndexOf("ERROR:") >= 0)
                {
                    MessageBox.Show("控件编译有错误，请根据错误日志检测源程序.");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Full build: check inputs, delete the old rom.bin, write page values, compile the app for
        /// N pages with "/a app1 N", build the font table with "/l", then copy ini values into the
        /// new ROM. Any "ERROR:" in output stops with false.
        /// </summary>
        public Boolean CompileAPP(Form1 fff)
        {
            if (ChkOutFile()) return false;
            // Removing the old image first means SaveIniValToROM only acts when this build
            // produced a new rom.bin.
            File.Delete("..\\out\\rom.bin");
            makepageval();
            string com = " /a app1 ";
            JToken jt = ds["app"]["page"];
            com += jt.Count().ToString();
            string output = CompileRunCmd(com);
            fff.designform.showlog(output, true);
            if (output.IndexOf("ERROR:") >= 0)
            {
                MessageBox.Show("编译有错误，请根据错误日志检测源程序.");
                return false;
            }
            com = " /l ";
            com += " 0,1,0,ascbase ";
            jt = ds["font"];
            foreach (var item in jt)
            {
                var p = (JProperty)item;
                string pp = p.Name;
                int t = Convert.ToInt16(jt[pp]["t"]);
                int ddm = 0;
                if (Convert.ToString(jt[pp]["dotm"]) != "")
                {
                    ddm = Convert.ToInt16(jt[pp]["dotm"]);
                }
                string name = Convert.ToString(jt[pp]["name"]);
                // Type byte is the font type in the high nibble and the dot size over 8 in the low
                // part: t 0 with dotm 24 gives 3, t 1 with dotm 16 gives 18, and the vector font
                // (t 4, empty dotm) gives 64.
                int type = (t & 0xf) * 16 + (ddm / 8);
                if (t != 3)  //2021 10 3修改以便烧写TTF文件
                {
                    com = com + " " +  pp + ",1," + type.ToString() + "," + name;
                }
            }
            output = CompileRunCmd(com);
            fff.designform.showlog(output, false);
            if (output.IndexOf("ERROR:") >= 0)
            {
                MessageBox.Show("编译有错误，请根据错误日志检测源程序.");
                return false;
            }
            SaveIniValToROM();
            return true;
        }
        /// <summary>
        /// Does nothing without rom.bin; otherwise opens, processes and closes in that order.
        /// </summary>
        public void SaveIniValToROM()
        {
            if (!File.Exists("..\\out\\rom.bin")) return;
            inisetup isv = new inisetup();
            isv.openfile();
            isv.work();
            isv.close();
        }
        /// <summary>
        /// Runs run.exe with the resolution code and page key and returns its output; with no
        /// run.exe present Process.Start throws.
        /// </summary>
        public string CompileRunImage(string pagenn)
        {
            string pth = System.IO.Directory.GetCurrentDirectory();
            string proce = pth + "\\run.exe";
            Process p = new Process();
            p.StartInfo.UseShellExecute = false; //不重定向输入 
            p.StartInfo.RedirectStandardOutput = true; //重定向输出
            p.StartInfo.FileName = proce;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.Arguments = " " + DS.getds.fbjwb + " " + pagenn;
            p.Start();  //启动进程
            string output = p.StandardOutput.ReadToEnd(); //读取重定向的标准输出
            p.WaitForExit(); //等待进程的退出
            return output;
        }

        /// <summary>
        /// Reads ../out/scr.out: the first 256 bytes are 64 little-endian 32-bit name hashes, and
        /// slot i has a 256-byte block at 256 + 256 * i holding x1, y1, x2, y2 as 16-bit values at
        /// offsets 0, 4, 8 and 12. A non-empty file must be at least 256 bytes long.
        /// </summary>
        public void ReadValByScrout(string pagenn)
        {
            uint co;
            uint r;
            JToken jt = ds["app"]["page"][pagenn];
            if (jt == null) return;
            jt = jt["com"];
            byte[] buff = File.ReadAllBytes("../out/scr.out");
            int xx = 0;
            int e = buff.Count();
            if (e == 0) return;
            foreach (var item in jt)
            {
                var p = (JProperty)item;
                var e1 = jt[p.Name]["attr"];
                co=Hash_string(p.Name);
                xx = 255;
                // Finds the widget's slot by comparing Hash_string of its name; xx stays 255 when
                // no slot matches.
                for (int ii = 0; ii < 64; ii++)
                {
                    r = (uint)(buff[ii * 4] + ((uint)buff[ii * 4+1] << 8) + ((uint)buff[ii * 4+2] << 16) + ((uint)buff[ii * 4+3] << 24));
                    if (co == r)
                    {
                        xx = ii;
                        break;
                    }
                }
                // Requires the y2 high byte at offset 13 to be inside the file, e.g. slot 2 needs
                // more than 781 bytes.
                if (256*xx+13+256 < e)
                {
                    if (xx != 255)
                    {
                        // Each coordinate attribute is replaced by a new object holding only val,
                        // e.g. slot 2 gives x1 = buff[768] + buff[769] * 256.
                        e1["x1"] = new JObject() { { "val", buff[256 * xx + 256] + buff[256 * xx + 257] *256 } };
                        e1["y1"] = new JObject() { { "val", buff[256 * xx + 256 + 4] + buff[256 * xx + 256 + 5] * 256 } };
                        e1["x2"] = new JObject() { { "val", buff[256 * xx + 256 + 8] + buff[256 * xx + 256 + 9] * 256 } };
                        e1["y2"] = new JObject() { { "val", buff[256 * xx + 256 + 12] + buff[256 * xx + 256 + 13] * 256 } };
                    }
                }
            }
        }
        public void Delay(int milliSecond)          //延时,延时采用这种方式，在延时过程中系统任然能接受触摸和执行其他过程
        {
            int start = Environment.TickCount;
            while (Math.Abs(Environment.TickCount - start) < milliSecond)
            {
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Seconds since the Unix epoch in UTC, as decimal text.
        /// </summary>
        public static string GetTimeStamp()   //计算时间戳unix格式，单位为秒
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }
        /// <summary>
        /// Same value as GetTimeStamp, as an unsigned 32-bit number.
        /// </summary>
        public static uint GetTimeStampInt()   //计算时间戳unix格式，单位为秒
        {
            return Convert.ToUInt32((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }
        /// <summary>
        /// Produces one "key:key-name;" entry per page, e.g. "0:0-main;1:1-set;", the format
        /// GetkvBystr and GetkvByNum parse.
        /// </summary>
        public string GetPageSelFsv()         //根据当前工程页面列表，返回数据项字段，格式 ：：ii;i的，如0:-全局页 1:1 进度条 2:2-自动变色 3:3-12点阵显示 4:40-英文字体库4
        {
            string j = "";
            foreach (var item in ds["app"]["page"])
            {
                var p = (JProperty)item;
                JObject jt = (JObject)ds["app"]["page"][p.Name];
                j = j + p.Name + ":" + p.Name + "-" + Convert.ToString(jt["name"]) + ";";
            }
            return j;
        }
        /// <summary>
        /// Returns the file's MD5 as 32 uppercase hex digits; any failure, such as a missing or
        /// locked file, gives "".
        /// </summary>
        public string getMDfile(string filename)//取文件的MD5做hash
        {
            string md = "";
            try
            {
                using (FileStream fs = File.OpenRead(filename))
                {
                    MD5 md5 = MD5.Create();
                    byte[] hsh = md5.ComputeHash(fs);
                    md = BitConverter.ToString(hsh).Replace("-", ""); //取hash值的16进制表示
                }
            }
            catch { }
            return md;
        }
    }
}
