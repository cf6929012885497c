/*
 * Keeps a fixed table of script command keywords, each mapped to a short Chinese description, and
 * provides static helpers that read and write JObject files and fetch JSON or text over HTTP. cmds
 * fills its table in the constructor, so every instance owns a separate JObject. The tool methods
 * share no state and can be called in any order. Each download helper creates its own HttpDldFile
 * and takes the string its wget call returns; the JSON variant also parses that string into an
 * object.
 */
using System.IO;
using System.Windows.Forms;



//需要引用 Newtonsoft.Json 的库
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace WindowsFormsApp1
{
	//指令汇总
	public class cmds
	{

		/// <summary>
		/// Public and writable, so callers can add, replace or remove entries after construction.
		/// Keys are the command names and values are description strings, so cmd["echo"] yields a
		/// JValue holding the text, and an unknown key yields null rather than an exception.
		/// </summary>
		public JObject cmd;
		/// <summary>
		/// Each call rebuilds the whole table, so separate instances never share or see each
		/// other's edits.
		/// </summary>
		public cmds()
		{
			// The initializer assigns through the indexer rather than Add, so a repeated key would
			// silently replace the earlier description instead of throwing. Keys are
			// case-sensitive, and enumeration follows the order written here.
			cmd = new JObject
			{
				["let"]="变量赋值",
				["flet"]="函数内变量赋值",
				["if"]="条件语句",
				["for"]="for循环",
				["while"]="while循环",
				["inc"]="变量加一",
				["dec"]="变量减一",
				["echo"]="显示输出",
				["max"]="取最大值",
				["return"]="函数返回",
				["start"]="开始显示UI界面",
				["gopage"]="跳转到指定页面",
				["sysinfo"]="显示系统信息",
				["bind"]="数据绑定",
				["godialog"]="调用一个dialog页面",
				["dialogreturn"]="退出dialog页面",
				["getretstr"]="获取返回字符串",
				["getretval"]="获取返回数值",
				["getsn"]="获取序列号",
				["reboot"]="重启",
				["setcom"]="设置串口的新波特率",
				["clearcom"]="清除com的缓冲区",
				["selectfont"]="选择一个字体",
				["setcomadv"]="设置串口，高级模式",
				["rtucopy"]="获取modbus的RTU数据包",
				["modbus_send"]="发送一个modbus RTU数据包",
				["debugmode"]="打开调试模式",
				["eval"]="执行一个语句字符串，同串口传入cmd",
				["async_run"]="异步函数执行，用于异步通信方案",
				["savewifi"]="保存wifi参数,让屏幕开机连网",

				["strlen"]="获取字符串长度",
				["idxof"]="获取字符串的某一位的asc码",
				["itos"]="数字转成字符串",
				["explode_num"]="分解一个字符串并转成数字",
				["explode_str"]="分解一个字符串并转成字符串",
				["stoi"]="字符串转整数",
				["strpos"]="获取字符串位置",
				["chr"]="asc码转字符串",
				["strreplace"]="字符串查找替换",
				["strtolower"]="字符串转小写",
				["strtoupper"]="字符串转大写",
				["hex2dec"]="16进制转10进制",
				["int2hex"]="10进制转16进制",
				["trim"]="截取两边非显示字符串",
				["asc"]="获取字符串的asc码",
				["explode_set"]="分解一个字符串并修改某个子项",
				["explode_fint"]="分解一个浮点数字符串并转成数字",
				["explode_float"]="分解一个浮点数字符串并转成浮点数",
				["stof"]="字符串转浮点数",
				["ftos"]="浮点数转字符串",
				["explode_count"]="获取分解字符串的分解数量",
				["strlist_new"]="新建一个字符串列表",
				["strlist_creat"]="创建一个字符串列表",
				["strlist_add"]="添加stringlist的一个子项",
				["strlist_get"]="获取stringlist的一个子项",
				["strlist_set"]="修改stringlist的一个子项",
				["strlist_del"]="删除stringlist的一个子项",
				["strlist_ins"]="插入stringlist的一个子项",
				["strlist_count"]="获取stringlist的项数",
				["substr"]="截取一个子串",
				["rand"]="随机数",
				["abs"]="获取绝对值",
				["range"]="设置变量的范围",
				["invbit"]="取反",
				["md5"]="获取字符串的MD5值",
				["base64_encode"]="将psram中的bin数据转成base64字符串",
				["base64_decode"]="将base64字符串转成bin数据存储到psram中",
				["getchar"]="获取字符串中的一个字符",
				["setchar"]="直接更换字符串中的一个字符",

				["wifi_scan"]="扫描wifi热点的ssid名称",
				["wifi_connect"]="连接WIFI热点",
				["wifi_getinfo"]="获取wifi交换数据",
				["wifi_httpget"]="通过http下载一个字符串",
				["wifi_httpdnbin"]="通过http下载一个bin文件到flash或内存中",
				["wifi_sntp"]="通过SNTP网络同步时间",
				["wifi_httpser"]="打开或关闭http server",
				["wifi_setinfo"]="设置wifi交换数据的参数",
				["wifiup_clear"]="上传post数据区清空",
				["wifiup_addstr"]="post数据区添加一个字符串数据",
				["wifiup_addbin"]="post数据区添加一个psram数据区的二进制数据",
				["rom_work"]="rom升级执行程序",
				["wifi_stop"]="停止正在执行的语句",

				["blight"]="设置背光",
				["gpio_out"]="设置n号扩展口的电平输出",
				["gpio_inp"]="获取n号扩展口的电平输入",
				["gpio_mode"]="设置端口模式",
				["que_create"]="建立通信处理队列",
				["que_set"]="通信状态存储",
				["que_do"]="通信队列控制语句",
				["que_get"]="读取通信状态",
				["que_go"]="跳转到队列的某一步开始执行",
				["que_close"]="队列执行结束",
				["usend"]="串口发送字符串",
				["urecv"]="串口接收一个字符串",
				["urecvbin"]="设置串口开始接收一段二进制数据",
				["que_next"]="自动跳转到下一步",
				["que_debug"]="队列开启调试",
				["setrecvmode"]="设置串口的接收模式",
				["setrecvbin"]="串口接收结束符自定义设置",
				["getrecvlen"]="获取串口接收结束后的长度",
				["getsysval"]="获取一些系统内部的字符串",
				["setsysval"]="设置一些系统内部字符串",
				["gpio_ad"]="获取n号扩展口的ad值",
				["gpio_key"]="设置键盘模式",
				["sleep"]="休眠",
				["gpio_pwmdef"]="定义PWM模式",
				["gpio_pwmset"]="设置PWM占空比",
				["usendbin"]="串口发送二进制",
				["getrecvbin"]="串口一获取bin数据",

				["showbutton"]="button控件专用",
				["showboxstring"]="boxstring控件专用",
				["tkb_func"]="拼音输入法控件专用",
				["getmemoline"]="获取memo的总行数",
				["showmemo"]="显示一个memo文本",

				["setlanguage"]="切换语种",
				["hook_add"]="添加一个hook到对应事件中",
				["hook_run"]="回调挂上的对应hook",
				["hook_set"]="设置id号hook一个参数",
				["hook_get"]="获取hook的n号参数值",
				["callappbase"]="在其他控件内调用appbase的全局方法",			
				["newbin"]="创建一个二进制字符串",
				["setbin"]="修改二进制字符串的某个字节值",
				["getbin"]="读取二进制字符串的某个字节值",
				["bind_set"]="修改bind全局变量值",
				["bind_get"]="获取某个bind全局变量值",
				["memsave"]="固化数据存储到flush",
				["memaddkey"]="固化数据动态添加一个变量",
				["setbin2"]="修改二进制字符串的某个u16字节值",
				["getbin2"]="读取二进制字符串的某个u16值",
				["getmax2"]="获取二进制字符串的最大u16值",
				["bind_writebin"]="将bind全局区二进制数据写到页面数据变量区",
				["bind_readbin"]="从页面数据读取二进制数据到bind全局区",
				["bind_getbinlen"]="获取全局bind区对应key变量的二进制数据长度",
				["defbin"]="初始化一个二进制字符串",
				["getvalbyad"]="非线性传感器值逆计算",
				["getadbyval"]="非线性传感器值计算",
				["freestr"]="释放字符串空间",
				["getv"]="从二进制字符串中读取一个数值",
				["setv"]="向二进制字符串中写一个数值",
				["getbinstr"]="从bin中获取一个字符串",
				["setbinstr"]="将一个字符串写入二进制数据中",
				["bind_del"]="删除一个全局数据变量",
				["getbininfo"]="获取bin字符串信息",
				["cls"]="清屏",
				["ps"]="画点",
				["pl"]="画线",
				["box"]="绘制方框",
				["boxf"]="绘制实心方框",
				["ds"]="显示字符串",
				["sxy"]="模块组合",
				["pic"]="绘制图片",
				["makelayer"]="图层显示模式",
				["sbc"]="设置背景色",
				["label"]="绘制标签",
				["drawgrid"]="绘制方格(曲线背景)",
				["drawcurve"]="绘制标准曲线",
				["cpic"]="图片裁剪显示",
				["icon"]="显示图标",
				["tranmode"]="调整显示模式",
				["automode"]="自动调整显示模式",
				["addhotarea"]="添加一个热区",
				["hotbox"]="根据热区绘制一个点击方框",
				["getpicwidth"]="获取图片的宽度",
				["getpicheigth"]="获取图片的高度",

				["settimer"]="控件定时器设置",
				["restcolor"]="恢复预设颜色",
				["scc"]="设置颜色",
				["gradcolor"]="计算过渡色",
				["bpic"]="设置背景图",
				["bcls"]="背景清屏",
				["bgrad"]="设置背景为过渡色方案",
				["tpsetup"]="触摸屏校准",
				["drawmeter"]="绘制仪表盘表针",
				["circle"]="画空心圆",
				["circlefill"]="画实心圆",
				["cirbox"]="画空心圆角方框",
				["cirboxfill"]="画实心圆角方框",
				["gradbasecolor"]="设置8级灰度色到颜色表",
				["setgradcolor"]="设置颜色过渡色",
				["gradlineh"]="绘制过渡色横线",
				["gradlinev"]="绘制过渡竖线",
				["showqr"]="绘制一个二维码",
				["dbox"]="绘制粗框方框",
				["direction"]="设置屏幕的显示方向",
				["drawcurve2"]="绘制高级曲线",
				["boxsbc"]="设置叠加背景色",
				["maketranlayer"]="半透明图层显示模式",
				["tpen"]="海龟绘图",
				["pipe_start"]="创建一个管道绘图",
				["pipe_set"]="设置管道路线",
				["pipe_draw"]="绘制管道图",
				["pipe_mode"]="设置管道路线状态",
				["selskin"]="选择一个skin",
				["drawskin"]="绘制一个皮肤库部件",
				["getskinval"]="获取皮肤库部件属性",
				["getcolorval"]="获取颜色号对应的颜色值",
				["getstrpix"]="获取str实际显示的点阵宽度",
				["savebmp"]="存储屏幕到文件",
				["dsbig"]="显示放大字符串",
				["sp_ds"]="显示轮廓字符串",
				["sp_label"]="绘制轮廓汉字标签",
				["delhotarea"]="删除当前控件的热区",
				["getpicpixel"]="获取图片某个点的颜色"	,
				["pushimage"]="将当前界面存储起来",
				["popimage"]="恢复已经保存的界面",		
				["getpicinfo"]="获取图片基本信息",				
				["fontdot"]="设置汉字自定义点阵",				
				["jpg_decode"]="在内存中解码JPG",				
				["mlcd_sel"]="多屏模式下选择屏幕号,并完成io电平的更新",				
				["mlcd_setio"]="多屏模式下设置平对应的IO电平",	
				["mpic"]="播放视频图片",								

				["mqtt_init"]="初始化mqtt协议的配置文件",	
				["mqtt_setv"]="设置mqtt协议配置文件的某个参数",	
				["mqtt_connect"]="连接mqtt服务器",	
				["mqtt_pub"]="发布(发送)一条消息",	
				["mqtt_sub"]="订阅(接收)一条消息",	
				["mqtt_unsub"]="关闭订阅(接收)",	
				["mqtt_disconnect"]="关闭订阅(接收)",	
								
				["db_new"]="在PSRAM中构建一个db数据集",
				["db_creat"]="根据下载到的数据集重新构建数据集",
				["db_dfield"]="db添加一个字段",
				["db_clear"]="清除当前数据集",
				["db_getinfo"]="获取数据集数值",
				["db_newdata"]="在数据集中创建一条新数据",
				["db_sf"]="给数据集中的临时数据进行字段赋值",
				["db_gf"]="获取临时数据中字段对应的值",
				["db_ok"]="将临时数据提交到数据集",
				["db_del"]="删除一条数据",
				["db_get"]="获取一条数据",
				["db_drop"]="删除一个数据集",
				["dblist_sort"]="数据集按照某个字段值排序",
				["dblist_get"]="获取数据列表对应的id值",

				["i2c_init"]="初始化I2C口",
				["i2c_sendbyte"]="I2C发送一个数据",
				["i2c_recvbyte"]="I2C接收一个数据",
				["i2c_sendbin"]="I2C发送一组数据",
				["i2c_recvbin"]="I2C接收一组数据",

				["rtc_setdate"]="设置RTC的日期参数",
				["rtc_getstamp"]="获取当前时间戳",
				["rtc_getstr"]="获取时间字符串",
				["rtc_settime"]="设置RTC的时间参数",
				["rtc_getval"]="获取RTC时间数值",
				["tm_gettstr"]="获取shmi时间戳对应的日期字符串",		
				["tm_getsst"]="将时间字符串转成shmi时间戳",		
				["tm_sst2sstr"]="shmi时间戳转换成标准时间戳的字符串",		
				["tm_sstr2sst"]="标准时间戳字符串转成shmi时间戳返回",		
				

				

				["fd_alloc"]="申请一个数据存储分区",
				["fd_add"]="数据存储分区添加一条记录",
				["fd_clear"]="清空数据存储分区",
				["fd_get"]="读取一条记录",
				["fd_info"]="获取数据存储分区的信息",
				["fd_drawcurve"]="使用FlashData数据绘制曲线",
				["fd_min"]="获取FlashData数据集中数据最小值",
				["fd_max"]="获取FlashData数据集中数据最大值",
				["psram_gv"]="获取psram数据区的一个值",
				["psram_sv"]="设置psram数据区的一个值",
				["fd_psram"]="在psram区域中建立一个fd数据区",
				["psram_getstr"]="从psram存储区获取一个字符串",
				["psram_whex"]="将hex16进制字符串对应的数据写入psram",
				["psram_setstr"]="向psram中写入一个字符串",
				

				["getfilelist"]="获取一个目录下的文件或目录列表",
				["pathmerge"]="文件路径的合并",
				["readtxt"]="读取一个文本文件",
				["creatlogfile"]="创建日志文件规则",
				["log"]="添加一条日志记录",
				["remove"]="删除一个文件",
				["feof"]="判断文件是否到结尾",
				["fopen"]="打开一个文件",
				["fseek"]="跳转到文件的指定位置",
				["getfileinfo"]="获取文件的信息以及判断文件是否存在",
				["fgets"]="从文件中读取一行文本",
				["ftell"]="获取已打开文件的位置",
				["fclose"]="关闭文件",
				["fread"]="读取二进制字符串",
				["fwrite"]="写入二进制字符串",
				["psram_fread"]="从文件中读取二进制字符串到psram",
				["psram_fwrite"]="从psram中读取二进制字符串写入文件",
			};

		}

	}

	/// <summary>
	/// It has no access modifier, so it defaults to internal and is visible only inside this
	/// assembly.
	/// </summary>
	class tool
	{
        /// <summary>
        /// Returns the top-level JSON object stored in the file, or a new empty JObject when the
        /// file is not found. Callers can therefore treat a missing file like an empty
        /// configuration and index into the result without a null check.
        /// </summary>
        public static JObject LoadJsonFromFile(string filename)
		{			
			// File.Exists also returns false for a null or empty path and for paths the process
			// cannot access. Those cases fall through to the empty object instead of raising an
			// I/O error.
			if (File.Exists(filename))
			{
				// The whole file is read into memory at once. The encoding is taken from a byte
				// order mark if present and otherwise defaults to UTF-8.
				var data = File.ReadAllText(filename);
				// DeserializeObject returns a JArray or JValue when the top-level JSON is not an
				// object, and the cast then throws InvalidCastException. Malformed JSON makes the
				// parser throw before the cast is reached.
				return (JObject)JsonConvert.DeserializeObject(data);
			}
			else
				return new JObject();
		}
        /// <summary>
        /// This is the counterpart of LoadJsonFromFile. A file written here reads back as the same
        /// object, and an existing file at the path is overwritten, not appended to.
        /// </summary>
        public static void SaveJsonToFile(string filename, JObject json)
		{
			// JToken.ToString() writes indented JSON, so the saved file is human-readable rather
			// than compact.
			File.WriteAllText(filename, json.ToString());
		}

		//静默下载一个json
		public static JObject WgetJson(string url)
		{
			// A new downloader is created on every call, and nothing is kept or reused between
			// downloads.
			HttpDldFile hdl = new HttpDldFile();
			// The body fetched from the URL arrives as a single string, which is passed straight
			// to the JSON parser below.
			var data = hdl.wget(url);
			// Same cast rule as in LoadJsonFromFile: a response whose top level is an array or a
			// plain value throws InvalidCastException instead of returning a JObject.
			return (JObject)JsonConvert.DeserializeObject(data);
		}
		//静默下载一个文本
		public static string WgetTxt(string url)
		{
			// Like WgetJson, this creates a fresh downloader for each request and leaves no state
			// behind.
			HttpDldFile hdl = new HttpDldFile();
			var data = hdl.wget(url);
			// The downloaded text is returned as it is, with no parsing or trimming, so the caller
			// interprets the content.
			return data;
		}
	}
}
