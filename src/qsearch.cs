/*
 * Drives a completion popup for the script editor. After a text change, TextChangeWork reads the
 * character at the caret and takes the identifier before it with getcurword. For "name.part" it
 * lists the attributes of that page component; otherwise it lists command names that getkeystr
 * matches and addhttolistbox orders. A '(' at the caret instead asks DS for help on the word
 * before it. TextChangeWork stores the caret offset in editoffset, which OffsetReplace and
 * work_backspace later use to edit text at that spot, so it must run before them. closeQS hides
 * the popup panel and returns focus to the editor.
 */
using System;
using ICSharpCode.TextEditor;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Collections;
//快捷键处理
namespace WindowsFormsApp1
{
    public class qsearch
    {
        public TextEditorControl cedit;
        public Form1 fatherForm;
        /// <summary>
        /// Caret offset saved when the popup opens; OffsetReplace and work_backspace treat the
        /// character at this offset as the last one of the word being edited.
        /// </summary>
        public int editoffset;
        /// <summary>
        /// Only the value 1 is tested here: it makes a dotted word close the popup instead of
        /// listing attributes.
        /// </summary>
        public int mode=0;  //0-补全模式   2-帮助对话框模式  1-属性对话框
        /// <summary>
        /// Parallel arrays filled by getkeystr with matching command names and their JSON values;
        /// only the first js entries are valid, and they hold at most 1024 matches.
        /// </summary>
        public String[] pkey = new String[1024];
        public String[] pval = new String[1024];
        public int js = 0;
        public String editkey="";  //发生编辑时的 word 
        /// <summary>
        /// Holds the text typed after the dot in the last attribute lookup, which may be empty.
        /// </summary>
        public String ocs = "";  //还是编辑属性处理

        public qsearch()
        {

        }
        /// <summary>
        /// Scans every property of the command table and keeps those whose name contains key
        /// anywhere, not only at the start, so "ad" matches both "add" and "load". Resets js first,
        /// so earlier results are overwritten.
        /// </summary>
        public int getkeystr(string key)
        {
            JToken json = DS.getds.cmds.cmd;
            js = 0;
            foreach (JToken j in json)
            {
                JProperty jpp1 = (JProperty)j;
                if (jpp1.Name.IndexOf(key) >= 0)
                {
                    pkey[js] = jpp1.Name;
                    pval[js] = Convert.ToString(json[jpp1.Name]);
                    js++;
                }
            }
            return js;
        }
        //获取光标位置的搜索字符串   
        public string getcurword(int fpos)
        {
            if (cedit == null) return "";
            int cp = cedit.ActiveTextAreaControl.Caret.Offset;
            string s; 
            s = cedit.Document.TextContent;
            // A word is only returned when at least one character follows the caret character, so
            // a caret on the last character of the document gives nothing.
            if (cp >= s.Length - 1) return "";
            // If the next character is printable, the caret is inside a word rather than at its
            // end, and no lookup is made.
            if (s[cp + 1] > ' ') return "";
            // Walks left from cp - fpos over letters, digits, '_' and '.'. The loop stops before
            // offset 0, so a word with no separator in front of it after offset 0 yields an empty
            // string.
            for (int i = cp - fpos; i > 0; i--)
            {
                char c = s[i];
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c == '_')||(c=='.'))
                {
                    continue;
                }
                else
                {
                    // Takes the characters from i+1 through cp-fpos. For example, in "a foo " with
                    // cp=4 and fpos=0, the scan stops at the space at i=1, giving Substring(2, 3)
                    // = "foo".
                    String v1 = s.Substring(i + 1, cp - i-fpos);
                    return v1;
                }
            }
            return "";
        }
        public void OffsetReplace(string sour, string dest)
        {
                // Selects from editoffset - sour.Length + 1 up to editoffset + 1, so the span ends
                // with the character at editoffset. For example, editoffset=10 and sour="ab" cover
                // offsets 9 and 10.
                cedit.ActiveTextAreaControl.SelectionManager.SetSelection(cedit.Document.OffsetToPosition(editoffset - sour.Length+1), cedit.Document.OffsetToPosition(editoffset+1));
            if (dest != "")
            {
                cedit.ActiveTextAreaControl.TextArea.InsertString(dest);
            }
            cedit.ActiveTextAreaControl.SelectionManager.RemoveSelectedText();
        }

        public void closeQS()
        {
            DS.getds.mainform.p2.Visible = false;
            if (cedit != null)
                cedit.Focus();
        }

        public string work_backspace()
        {
            string s;
            s = cedit.Document.TextContent;
            // Uses the single character at editoffset as the text to remove, with no replacement.
            OffsetReplace(Convert.ToString(s[editoffset]), "");
            string v1 = getcurword(0);
            if (v1 != "")
            {
                // When a word is still left after the deletion, the caret steps back one
                // character.
                cedit.ActiveTextAreaControl.Caret.Position = cedit.Document.OffsetToPosition(cedit.ActiveTextAreaControl.Caret.Offset - 1);
            }
            return v1;
        }


        public void TextChangeWork( Form1 fatherForm,int top)
        {
            if (cedit == null) return;
            if (cedit.Document.TextContent == "") return;
            this.fatherForm = fatherForm;
            Hashtable ht = new Hashtable();
                char h;
                // The character at the caret offset decides the mode: '(' asks for help, and
                // anything else starts a completion lookup.
                h = cedit.Document.TextContent[cedit.ActiveTextAreaControl.Caret.Offset];

                if (h == '(')
                {
                    string v1;
                    // fpos 1 skips the '(' itself, so the word just before the parenthesis is
                    // returned.
                    v1 = getcurword(1);
                    DS.getds.helpkey(v1);
                }
                else
                {
                    fatherForm.lb1.Items.Clear();
                    ht.Clear();
                    string v1;
                    v1 = getcurword(0);
                    if (v1 != "")
                    {
                        // A dot at index 0 fails this test and falls through to the command
                        // search.
                        if(v1.IndexOf('.')>0)   //属性查找
                        {
                            if (mode == 1)
                            {
                                closeQS();
                                return;
                            }
                            int n = v1.IndexOf(".");  //.的位置
                            string vc = v1.Substring(0, n);
                            String v3 = "";
                            if (n < v1.Length)
                            {
                                v3 = v1.Substring(n+1);
                            }
                            ocs = v3;
                            JToken j3 = DS.getds.ds["app"]["page"];
                            // If the selected page or the component is missing, the method returns
                            // without closing the popup.
                            if (j3[fatherForm.designform.selpage] == null) return;
                            j3 = j3[fatherForm.designform.selpage]["com"];
                            if (j3[vc] == null) return;
                            // The component's comclass value selects its attribute list in
                            // app.comlist.
                            String vx = Convert.ToString(j3[vc]["comclass"]);
                            JToken j5 = DS.getds.ds["app"]["comlist"];

                            String sm = "";
                            if (j5[vx] != null)
                            {
                                foreach (JToken j1 in j5[vx]["attr"])
                                {
                                    JProperty jpp1 = (JProperty)j1;
                                    sm = Convert.ToString(j5[vx]["attr"][jpp1.Name]["sm"]);
                                    // Falls back to a fixed note when the attribute has no sm
                                    // text.
                                    if (sm == "") sm = "暂无备注";
                                    if (v3 != "")
                                    {
                                        // With text after the dot, only attribute names containing
                                        // it are kept; with nothing after the dot, every attribute
                                        // is listed.
                                        if (jpp1.Name.IndexOf(v3) >= 0)
                                        {
                                            fatherForm.lb1.Items.Add(jpp1.Name + " (" + sm + ")");
                                        }
                                    }else
                                        {
                                        fatherForm.lb1.Items.Add(jpp1.Name + " (" + sm + ")");
                                    }
                                }
                             fatherForm.lsm.Text="控件属性";
                            fatherForm.p2.Visible = true;
                            // Places the panel beside the caret, shifted right by the splitter
                            // width plus 10 pixels and down by the tab top, the caller's top value
                            // and 20 pixels.
                            fatherForm.p2.Left = cedit.ActiveTextAreaControl.Caret.ScreenPosition.X + fatherForm.splitContainer1.SplitterDistance + 10;
                            fatherForm.p2.Top = cedit.ActiveTextAreaControl.Caret.ScreenPosition.Y + fatherForm.gettabtop() + top + 20;
                            // Records where the word ends so a later OffsetReplace can replace it.
                            editoffset = cedit.ActiveTextAreaControl.Caret.Offset;
                            // For attributes, editkey is the component name before the dot, not
                            // the whole typed word.
                            editkey = vc;
                            fatherForm.lb1.Focus();
                            if (fatherForm.lb1.Items.Count > 0)
                                fatherForm.lb1.SelectedIndex = 0;
                             }else closeQS();
                        }else
                            {
                        int r = getkeystr(v1);
                        if (r > 0)
                        {
                            for (int i = 0; i < js; i++)
                            {
                                // Keys by command name; each value shows the name and its JSON
                                // value joined by ':'.
                                ht.Add(pkey[i], pkey[i] + ":" + pval[i]);
                            }
                            addhttolistbox(ht, v1);
                            fatherForm.lsm.Text = "系统函数";
                            fatherForm.p2.Visible = true;
                            fatherForm.p2.Left = cedit.ActiveTextAreaControl.Caret.ScreenPosition.X + fatherForm.splitContainer1.SplitterDistance + 10;
                            fatherForm.p2.Top = cedit.ActiveTextAreaControl.Caret.ScreenPosition.Y + fatherForm.gettabtop() + top + 20;
                            editoffset = cedit.ActiveTextAreaControl.Caret.Offset;
                            editkey = v1;
                            fatherForm.lb1.Focus();
                            // Every name from getkeystr contains v1, so it is added in one of
                            // addhttolistbox's two passes and the list has r > 0 items, which
                            // makes index 0 valid.
                            fatherForm.lb1.SelectedIndex = 0;
                        }
                        else closeQS();
                    }
                    }
                    else
                        closeQS();


                }
            

        }

        //搜索字符串优化处理
        public void addhttolistbox(Hashtable ht, String key)
        {
            // Lists names that start with key first, then names that contain key later. Hashtable
            // order is unspecified, so order within each group is not fixed.
            fatherForm.lb1.Items.Clear();
            String s1;
            foreach (DictionaryEntry x in ht)
            {
                s1 = x.Key.ToString();
                if (s1.IndexOf(key) == 0)
                {
                    fatherForm.lb1.Items.Add(x.Value);//此过程是进行修改功能的关键
                }
            }
            foreach (DictionaryEntry x in ht)
            {
                s1 = x.Key.ToString();
                if (s1.IndexOf(key) > 0)
                {
                    fatherForm.lb1.Items.Add(x.Value);//此过程是进行修改功能的关键
                }
            }
        }
    }
}
