/*
 * Moves a page between this project and a portable JSON document p with four parts. ini holds the
 * page's entry from the app page table, and pro holds the page's .sc file as base64. pic holds the
 * records and base64 file contents of the page's pictures, and piccom holds which picture number
 * each component attribute uses. Export is exportpage then savejson. Import is LoadJson or
 * DownloadJson, then chkcom, then savepic, which maps each imported picture number to a local one
 * in picwork, and finally inppage, which needs that map.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    class pageimp
    {
        public JObject p;
        public pageimp()
        {
            p = new JObject
            {
                ["ini"] = new JObject(),
                ["pro"] = new JObject(),
                ["pic"] = new JObject(),
                ["piccom"] = new JObject()
            };
        }

        public void exportpage(string pgname)//导出为在线配置文件
        {
            // An unknown page name returns early and leaves p unchanged.
            if (DS.getds.ds["app"]["page"][pgname] == null) return;
            p["ini"] = DS.getds.ds["app"]["page"][pgname];
            string path = @"../work/app1/page" + pgname + ".sc";
            byte[] p_pro = File.ReadAllBytes(path);
            //最新页面相关的参数
            p["pro"] = Convert.ToBase64String(p_pro);
            //导出相关的图片
            foreach (JToken jt in p["ini"]["com"])
            {
                // For every component, each attribute that its class defines as a picture
                // attribute adds a picture. The number used is the class default val, overridden
                // by the page's own value for that attribute when it has one.
                JProperty jp = (JProperty)jt;
                string comclass = Convert.ToString(p["ini"]["com"][jp.Name]["comclass"]);
                JToken at = DS.getds.ds["app"]["comlist"][comclass]["attr"];
                foreach (JToken jt2 in at)
                {
                    JProperty jp2 = (JProperty)jt2;
                    if (Convert.ToInt16(at[jp2.Name]["fs"]) == attrpanel.FS_PIC)//value中包含图片信息，判断是否图片
                    {
                        int picnum = Convert.ToInt16(at[jp2.Name]["val"]);//图片ID
                        if (p["ini"]["com"][jp.Name]["attr"][jp2.Name] != null)
                        {
                            picnum = Convert.ToInt16(p["ini"]["com"][jp.Name]["attr"][jp2.Name]["val"]);
                        }
                        addpic(jp.Name, jp2.Name, picnum);//添加图片
                    }
                }
            }
        }
        public void addpic(string com, string field, int pid)//往po文件里添加图片
        {
            // The piccom entry is recorded even when the number is missing from the picture table,
            // in which case no pic record is added.
            if (pid == 0) return;//不使用图片
            if (p["piccom"][com] == null) p["piccom"][com] = new JObject();//建立图片文件索引
            p["piccom"][com][field] = pid;
            JToken wp = DS.getds.ds["pic"][pid + ""];
            if (wp == null) return;//如果图片不在图片管理里面，则说明还未保存，需要返回。    
            string logpic_name = @"..\work\pic\" + Convert.ToString(wp["filename"]);
            string logpic_str = "";
            // raw stays an empty string when the picture file is missing.
            if (File.Exists(logpic_name))
            {
                byte[] logpic_byte = File.ReadAllBytes(logpic_name);
                logpic_str = Convert.ToBase64String(logpic_byte);   //转64型字符写入p['pic'] 
            }
            p["pic"][pid + ""] = new JObject
            {
                ["filename"] = wp["filename"],
                ["mode"] =   wp["mode"],
                ["w"] = wp["w"],
                ["h"] = wp["h"],
                ["tc"] = wp["tc"],
                ["t"] = wp["t"],
                ["raw"] = logpic_str
            };
        }


        public void savejson(string filename)//保存po文件
        {
            File.WriteAllText(filename, p.ToString());
        }
        public void DownloadJson(string url)
        {
            HttpDldFile http = new HttpDldFile();
            string s = http.wget(url);
            // Replaces the whole document with the downloaded one, as LoadJson does when its file
            // exists.
            p = (JObject)JsonConvert.DeserializeObject(s);
        }
        public void LoadJson(string filename)//从po文件导入
        {
            if (!File.Exists(filename)) return;
            string content = File.ReadAllText(filename);
            p = (JObject)JsonConvert.DeserializeObject(content);
        }
        /// <summary>
        /// Returns one line per component whose class is not in the local component list; an empty
        /// string means every class was found.
        /// </summary>
        public string chkcom()                      //检查控件是否存在
        {
            string error = "";
            if (p["ini"]["com"] == null) return "导入的page文件不存在或格式有误。";
            JToken tk = p["ini"]["com"];
            foreach (JToken jt in tk)
            {
                JProperty jp = (JProperty)jt;
                string comclass = Convert.ToString(tk[jp.Name]["comclass"]);
                if (DS.getds.ds["app"]["comlist"][comclass] == null)
                {
                    error += "控件：" + comclass + "未找到!" + "\r\n";
                }
            }
            return error;
        }

        /// <summary>
        /// Fills picwork, keyed by imported picture number, with the local number to use. A picture
        /// whose name resolves outside the pic folder is skipped. One whose file name is not known
        /// locally is written and given a new number. One whose local file has identical bytes
        /// reuses the local number. Otherwise the data is written under a free numbered name and
        /// given a new number.
        /// </summary>
        public void savepic()//保存图片
        {
            JToken tk = p["pic"];
            p["picwork"] = new JObject();//用于保存转换图片使用的号码
            foreach (JToken t in tk)
            {
                JProperty jp = (JProperty)t;
                int num = Convert.ToInt16(jp.Name);
                string filename = Convert.ToString(tk[jp.Name]["filename"]);//在PC内存储的文件名称
                string logpic_name = @"..\work\pic\" + filename;//本地原有的图片文件名称    
                if (!IsInPicDir(logpic_name)) continue;
                string picnum = DS.getds.Checkpic(filename);
                if (picnum == "")//本地没有图片，直接保存服务器代传过来的图片数据
                {
                    byte[] logpic_byte= Convert.FromBase64String(Convert.ToString(tk[jp.Name]["raw"]));   //base64转图片
                    File.WriteAllBytes(logpic_name, logpic_byte);                                          //保存到本地
                    int newpicnum=DS.getds.GetNullPicNum();
                    JToken wp = tk[jp.Name];
                    DS.getds.ds["pic"][newpicnum + ""] = new JObject
                    {
                        ["filename"] = wp["filename"],//保存到ds的pic集合里
                       ["mode"] = wp["mode"],
                        ["w"] = wp["w"],
                        ["h"] = wp["h"],
                        ["tc"] = wp["tc"],
                        ["t"] = wp["t"],
                    };
                    p["picwork"][jp.Name] = newpicnum;                                                       //记录servernumber+服务器序号，对应pc序号                    
                }
                else//本地有图片，文件名重复时获取服务器图片的raw值与本地raw值进行比对
                {
                    // If the local record's file is missing, no picwork entry is made for this
                    // picture.
                    string logpic_name2 = @"..\work\pic\" + Convert.ToString(DS.getds.ds["pic"][picnum]["filename"]);
                    if (File.Exists(logpic_name2))
                    {
                        byte[] logpic_var2_byt = File.ReadAllBytes(logpic_name2);
                        string logpic_var2 = Convert.ToBase64String(logpic_var2_byt);
                        // Contents are compared as base64 strings, which match only when the bytes
                        // match.
                        if (logpic_var2 == Convert.ToString(tk[jp.Name]["raw"]))//如果文件内容与文件名都一样，则不需要保存图片，并且将本地图片PC序号在piccom里记录下来
                        {
                            p["picwork"][jp.Name] = Convert.ToInt16(picnum);//记录servernumber+服务器序号，对应pc序号
                        }
                        else//内容不一样，则按照文件名+1的形式保存一个文件，并且在piccom里记录下来
                        {
                            int NewNameStart = 1;
                            string filenamenopf = Path.GetFileNameWithoutExtension(filename);
                            //用于分隔文件名和扩展名  
                            string filenameext = Path.GetExtension(filename);
                            //循环判断是否有重复的名字，不重复退出
                            while (System.IO.File.Exists(@"..\work\pic\" + filenamenopf + "(" + NewNameStart + ")" + filenameext))
                            {
                                NewNameStart++;
                            }
                            logpic_name = @"..\work\pic\" + filenamenopf + "(" + NewNameStart + ")" + filenameext;
                            //保存最终的图片
                            byte[] logpic_byte2 = Convert.FromBase64String(Convert.ToString(tk[jp.Name]["raw"]));   //base64转图片
                            File.WriteAllBytes(logpic_name, logpic_byte2);                                          //保存到本地
                            int newpicnum = DS.getds.GetNullPicNum();
                            JToken wp = tk[jp.Name];
                            DS.getds.ds["pic"][newpicnum + ""] = new JObject
                            {
                                ["filename"] = filenamenopf + "(" + NewNameStart + ")" + filenameext,//保存到ds的pic集合里
                               ["mode"] = wp["mode"],
                                ["w"] = wp["w"],
                                ["h"] = wp["h"],
                                ["tc"] = wp["tc"],
                                ["t"] = wp["t"],
                            };
                            p["picwork"][jp.Name] = newpicnum;                                                       //记录servernumber+服务器序号，对应pc序号 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the path resolves strictly inside the pic folder. The base path ends with
        /// a separator, so a sibling folder whose name merely starts the same fails. The folder
        /// itself also fails, as do names that climb out with .. and paths that GetFullPath
        /// rejects.
        /// </summary>
        private static bool IsInPicDir(string path)
        {
            try
            {
                string baseDir = Path.GetFullPath(@"..\work\pic\");
                string full = Path.GetFullPath(path);
                return full.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && full.Length > baseDir.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void inppage(string pgname) //导入页面
        {
            // An empty name takes a free page number from the project, and a result of 255 stops
            // the import before anything is written.
            if (pgname == "") pgname = DS.getds.GetVoidNumPage();
            if (pgname == "255") return;//最大页面号码为255
            byte[] p_pro = Convert.FromBase64String(Convert.ToString(p["pro"]));//生成最终页面数据
            // The page's .sc file is recreated from pro, overwriting any page already stored under
            // that number.
            File.WriteAllBytes(@"..\work\app1\page" + pgname + ".sc", p_pro);
            DS.getds.ds["app"]["page"][pgname] = p["ini"];

            JToken picword = p["piccom"];
            foreach (JToken t in picword)
            {
                JProperty jp = (JProperty)t;
                foreach (JToken t2 in picword[jp.Name])
                {
                    JProperty jp2= (JProperty)t2;
                    //如果完整的，则直接是加上两个元素，不需要后面重新修复编辑
                    int oldvar=Convert.ToInt16(picword[jp.Name][jp2.Name]);
                    int newvar=Convert.ToInt16(p["picwork"][oldvar+""]);                   
                    DS.getds.ds["app"]["page"][pgname]["com"][jp.Name]["attr"][jp2.Name] = new JObject
                    {
                        ["val"] = newvar
                    };
                }                
            }
        }
    }
}
