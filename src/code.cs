/*
 * Shows and edits one page's program text in a TextEditorControl, with a toolbar label for the
 * file name. selectpage builds a fresh Procode for the requested page, loads it, puts its text in
 * the editor, updates the parent form, and then reads a "dr" value from the shared DS JSON tree to
 * pass to lcddr. code_Load sets up highlighting, folding, shortcut keys and selection help once
 * the form loads. fatherForm must be assigned before any page is loaded or any text is typed,
 * because those paths call into it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;
using ICSharpCode.TextEditor.Actions;
using Newtonsoft.Json;
using Newtonsoft;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    public class code : Form
    {
        /// <summary>
        /// Parent form, assigned from outside; clearnr, selectpage, Ctrl+S and TextChanged all call
        /// into it.
        /// </summary>
        public Form1 fatherForm;
        /// <summary>
        /// Replaced by a new instance on every selectpage or clearnr, so references to an older
        /// Procode go stale.
        /// </summary>
        public Procode p;
        /// <summary>
        /// Holds only the last find window opened; closefind closes only that one.
        /// </summary>
        public e_find efind;
        private ContextMenuStrip contextMenu;
        public TextEditorControl cedit;
        private ContextMenuStrip contextMenuStrip1;
        private CCWin.SkinControl.SkinToolStrip skinToolStrip1;
        private ToolStripLabel profile;
        private Panel panel1;
        private IContainer components = null;
        public code()
        {
            InitializeComponent();
        }
        public void openfind(int mode)
        {
            // Each call opens a new window without closing the previous one; mode is 0 for Ctrl+F
            // and 1 for Ctrl+H.
            efind = new e_find(cedit,mode); 
            efind.Show();
        }
        public void closefind()
        {
            if (efind != null) efind.Close();
        }
        public void clearnr()
        {
            p = new Procode();
            profile.Text = "";
            p.cedit = cedit;
            cedit.Text = p.pro;
            // The empty Procode above is replaced at once by the new project's start page "0".
            selectpage("0");
            fatherForm.ReflushData();
        }
        /// <summary>
        /// Order matters: pagenn is set before Loadpro, and the editor text is taken from p.pro
        /// only after loading.
        /// </summary>
        public void selectpage( string pagenn)
        {
            p = new Procode();

            p.pagenn = pagenn;
            p.Loadpro();
            profile.Text = "文件:" + p.filename;
            p.cedit = cedit;
            cedit.Text = p.pro;
            fatherForm.Setedit(false);
            fatherForm.ReflushData();
            // Each level is checked in turn, so a missing key ends the method before the next
            // index is read.
            if (DS.getds.ds["app"] == null) return;
            if (DS.getds.ds["app"]["page"] == null) return;
            if (DS.getds.ds["app"]["page"][pagenn] == null) return;
            if (DS.getds.ds["app"]["page"][pagenn]["com"] == null) return;
            if (DS.getds.ds["app"]["page"][pagenn]["com"]["page"] == null) return;
            if (DS.getds.ds["app"]["page"][pagenn]["com"]["page"]["attr"] == null) return;
            JToken attr = DS.getds.ds["app"]["page"][pagenn]["com"]["page"]["attr"];
            // If the page's own page attr has no "dr", the comlist page attr is used instead; the
            // ?. operators leave attr null when any comlist level is missing.
            if (attr["dr"] == null)
            {
                attr = DS.getds.ds["app"]["comlist"]?["page"]?["attr"];
            }
            if (attr?["dr"] == null) return;
            if (attr["dr"]["val"] == null) return;
            // Convert.ToByte throws for values outside 0–255, so a "val" of 300 raises
            // OverflowException here.
            DS.getds.lcddr(Convert.ToByte(attr["dr"]["val"]));

        }

        private void code_Load(object sender, EventArgs e)
        {
            InitializeContextMenu();
            cedit.Encoding = Encoding.GetEncoding("UTF-8");
            if (DS.getds.ds["ini"]["codesize"] != null)
            {
                // Only the size comes from ini codesize; the font family is kept. The float cast
                // throws if the value is not numeric.
                cedit.Font = new Font(cedit.Font.Name, (float)DS.getds.ds["ini"]["codesize"]);
            }
            // Without this folder no custom highlighting is loaded; "TORRAREN" must match a syntax
            // definition name inside it.
            string filename = System.Windows.Forms.Application.StartupPath + "\\HighLighting";
            if (System.IO.Directory.Exists(filename))
            {
                FileSyntaxModeProvider fsmProvider = new FileSyntaxModeProvider(filename); // Create new provider with directory
                HighlightingManager.Manager.AddSyntaxModeFileProvider(fsmProvider); // Attach to the text editor.
                cedit.SetHighlighting("TORRAREN"); // Activate the highlighting, use the name from the SyntaxDefinition node.
            }

            cedit.ActiveTextAreaControl.SelectionManager.SelectionChanged +=
                           new EventHandler(this.cedit_selChanged);
            cedit.ActiveTextAreaControl.TextArea.KeyDown += cedit_keyevent;
            cedit.TextEditorProperties.EnableFolding = true;
            //自定义折叠规则
            cedit.Document.FoldingManager.FoldingStrategy = new MingFolding();
            cedit.Document.DocumentChanged += Document_DocumentChanged;
            cedit.TextEditorProperties.ShowVerticalRuler = false;
        }

        private void Document_DocumentChanged(object sender, DocumentEventArgs e)
        { 
            // Folds are recomputed with MingFolding after every document change.
            cedit.Document.FoldingManager.UpdateFoldings(null, null);
        }

        public void cedit_keyevent(Object sender, System.Windows.Forms.KeyEventArgs ek)  
        {
            // Keys.Control | Keys.F renders as "F, Control"; with Shift also held the string
            // differs and no branch matches.
            if (Convert.ToString(ek.KeyData) == "F, Control")
            {
                openfind(0);

            }
            if (Convert.ToString(ek.KeyData) == "H, Control")
            {
                openfind(1);

            }
            if (Convert.ToString(ek.KeyData) == "S, Control")
            {
                // Saves the Procode held by the parent's codeform, not this form's p directly.
                fatherForm.codeform.p.SavePro();

            }
        }

        public void cedit_selChanged(object sender, EventArgs e)

        {
            // Selection help runs only when DS.getds.cm is set; an empty selection is ignored.
            if (DS.getds.cm == null) return;
            string sel = cedit.ActiveTextAreaControl.SelectionManager.SelectedText;
            if (sel != "") DS.getds.helpkey(sel);
        }
        /// <summary>
        /// 跳转到组件事件代码的方法
        /// </summary>
        public void Clickcodeevent(string pagenn, string comname, string eventname)
        {
            // clickfind returns 0 when nothing is found; the message says the page code must end
            // with the startup function strat();. Otherwise the caret jumps two past the returned
            // value, e.g. 40 goes to 42.
            int wa = p.clickfind(comname, eventname);
            if (wa == 0)
            {
                System.Windows.Forms.MessageBox.Show("页面程序代码最后必须有启动函数:strat();");
            }
            else cedit.ActiveTextAreaControl.JumpTo(wa + 2);

        }
        public void cedit_TextChanged(object sender, EventArgs e)
        {
            fatherForm.Setedit(true);
            //改变设计视图数据
            if (cedit.ActiveTextAreaControl.Caret.Offset == this.cedit.Document.TextContent.Length) return;
            // The toolbar height is passed along so the receiver can allow for the strip above the
            // editor.
            DS.getds.qs.TextChangeWork(fatherForm, skinToolStrip1.Height);
        }
        private void cedit_Load(object sender, EventArgs e)
        {
           
        }
        /// <summary>
        /// 初始化代码编辑器右键菜单
        /// </summary>
        private void InitializeContextMenu()
        {
            // 创建右键菜单
            contextMenu = new ContextMenuStrip();
            // 创建菜单项
            var menuCut = new ToolStripMenuItem("剪切", null, (s, e) =>
                cedit.ActiveTextAreaControl.TextArea.ClipboardHandler.Cut(null, null));

            var menuCopy = new ToolStripMenuItem("复制", null, (s, e) =>
                cedit.ActiveTextAreaControl.TextArea.ClipboardHandler.Copy(null, null));

            var menuPaste = new ToolStripMenuItem("粘贴", null, (s, e) =>
                cedit.ActiveTextAreaControl.TextArea.ClipboardHandler.Paste(null, null));
            // Formatting replaces the whole document text with the helper's output.
            var menuFormat = new ToolStripMenuItem("当前代码格式化", null, btnFormat_Click);

            // 添加菜单项到右键菜单
            contextMenu.Items.AddRange(new ToolStripItem[] {
            menuCut,
            menuCopy,
            menuPaste,
             menuFormat
        });

            // 为代码编辑器添加右键菜单
            cedit.ContextMenuStrip = contextMenu;
            cedit.Dock = DockStyle.Fill;

        }
        private void btnFormat_Click(object sender, EventArgs e)
        {  
                string formattedCode = CSharpFormatHelper.FormatCSharpCode(cedit.Text);
              // Replace covers offset 0 through the full length, so nothing from the old text
              // remains.
              cedit.Document.Replace(0, cedit.Document.TextLength, formattedCode);
                cedit.Refresh();
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel holding the editor fills the space below the 25-pixel tool strip.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(code));
            this.cedit = new ICSharpCode.TextEditor.TextEditorControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.skinToolStrip1 = new CCWin.SkinControl.SkinToolStrip();
            this.profile = new System.Windows.Forms.ToolStripLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.skinToolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cedit
            // 
            this.cedit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cedit.IsReadOnly = false;
            this.cedit.Location = new System.Drawing.Point(0, 0);
            this.cedit.Name = "cedit";
            this.cedit.Size = new System.Drawing.Size(769, 424);
            this.cedit.TabIndex = 0;
            this.cedit.TextChanged += new System.EventHandler(this.cedit_TextChanged);
            this.cedit.Load += new System.EventHandler(this.cedit_Load);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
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
            this.profile});
            this.skinToolStrip1.Location = new System.Drawing.Point(0, 0);
            this.skinToolStrip1.Name = "skinToolStrip1";
            this.skinToolStrip1.RadiusStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinToolStrip1.Size = new System.Drawing.Size(769, 25);
            this.skinToolStrip1.SkinAllColor = true;
            this.skinToolStrip1.TabIndex = 1;
            this.skinToolStrip1.Text = "skinToolStrip1";
            this.skinToolStrip1.TitleAnamorphosis = true;
            this.skinToolStrip1.TitleColor = System.Drawing.Color.FromArgb(209, 228, 236);
            this.skinToolStrip1.TitleRadius = 4;
            this.skinToolStrip1.TitleRadiusStyle = CCWin.SkinClass.RoundStyle.All;
            // 
            // profile
            // 
            this.profile.Name = "profile";
            this.profile.Size = new System.Drawing.Size(44, 22);
            this.profile.Text = "文件：";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cedit);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(769, 424);
            this.panel1.TabIndex = 2;
            // 
            // code
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(769, 449);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.skinToolStrip1);
            this.Name = "code";
            this.Tag = "code";
            this.Text = "code";
            this.Load += new System.EventHandler(this.code_Load);
            this.skinToolStrip1.ResumeLayout(false);
            this.skinToolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
