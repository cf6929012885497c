/*
 * Shows the syntax helper. Loading the form sets DS.getds.helpcmisopen, and closing it clears that
 * flag and DS.getds.cm. showdefault fills the list with the function names in DS.getds.cmds.cmd.
 * Picking a name calls showkey, which shows either a widget's attributes from ds["app"]["comlist"]
 * or a function's entry.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The syntax assistant: the function list, and the entry of a function or of a widget
    /// ("com_" + class) with its attributes.
    /// </summary>
    public partial class help : Form
    {
        public help()
        {
            InitializeComponent();
        }

        private void help_Load(object sender, EventArgs e)
        {
            DS.getds.helpcmisopen = true;
        }

        private void help_FormClosed(object sender, FormClosedEventArgs e)
        {
            DS.getds.helpcmisopen = false;
            DS.getds.cm = null;
        }

        public void setpos(int left, int top)
        {
            // The position must be Manual, or Left and Top are not used when the form is first
            // shown.
            StartPosition = FormStartPosition.Manual;
            Left = left;
            Top = top;
        }

        /// <summary>Lists every function with its description.</summary>
        public void showdefault()
        {
            keys.Items.Clear();
            foreach (JProperty p in DS.getds.cmds.cmd.Properties())
            {
                keys.Items.Add(p.Name);
            }
            entry.Text = "共 " + keys.Items.Count + " 个系统函数，选择一个查看说明。";
        }

        public void showkey(string key)
        {
            if (key.StartsWith("com_"))
            {
                // Removes the "com_" prefix, so "com_button" becomes "button".
                string cls = key.Substring(4);
                JToken c = DS.getds.ds["app"]["comlist"][cls];
                if (c == null)
                {
                    entry.Text = "未找到控件：" + cls;
                    return;
                }
                string s = "控件 " + cls + " 的属性：\r\n";
                foreach (JProperty p in ((JObject)c["attr"]).Properties())
                {
                    // Writes one line per attribute, as its name, a tab and its "sm" text. A
                    // missing "sm" gives empty text.
                    s += p.Name + "\t" + Convert.ToString(p.Value["sm"]) + "\r\n";
                }
                entry.Text = s;
            }
            else if (DS.getds.cmds.cmd[key] != null)
            {
                // Shows the name with "()" and then the function's entry as text.
                entry.Text = key + "()\r\n" + Convert.ToString(DS.getds.cmds.cmd[key]);
            }
            else entry.Text = "未找到：" + key;
        }

        private void keys_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem can be null, for example after showdefault clears the list.
            if (keys.SelectedItem != null) showkey(keys.SelectedItem.ToString());
        }
    }
}
