/*
 * Edits the source of one widget, a .cc file under ../work/com. LoadCom records the widget name,
 * shows it in the toolbar label and reads the file through DS.getds.ReadGBKFile. Ctrl+S in the
 * text area calls SaveCom. SaveCom does nothing until LoadCom has set comname.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The widget source editor: ../work/com/&lt;comname&gt;.cc, saved with Ctrl+S.
    /// </summary>
    public partial class comcode : Form
    {
        public string comname = "";

        public comcode()
        {
            InitializeComponent();
        }

        private void comcode_Load(object sender, EventArgs e)
        {
            // The size comes from the "comcodesize" ini entry when it is present, and the font
            // family stays the same.
            if (DS.getds.ds["ini"]["comcodesize"] != null)
            {
                cedit.Font = new Font(cedit.Font.Name, (float)DS.getds.ds["ini"]["comcodesize"]);
            }
            cedit.ActiveTextAreaControl.TextArea.KeyDown += cedit_keyevent;
        }

        private void cedit_keyevent(object sender, KeyEventArgs e)
        {
            // KeyData must match exactly, so Ctrl+Shift+S does not save.
            if (e.KeyData == (Keys.S | Keys.Control)) SaveCom();
        }

        public void LoadCom(string name)
        {
            comname = name;
            profile.Text = "控件:" + name;
            cedit.Text = DS.getds.ReadGBKFile("../work/com/" + name + ".cc");
        }

        /// <summary>
        /// Writes the source back in GB2312, as Procode.SavePro writes a page script.
        /// </summary>
        public void SaveCom()
        {
            if (comname == "") return;
            File.WriteAllBytes("../work/com/" + comname + ".cc", Encoding.GetEncoding("GB2312").GetBytes(cedit.Text));
        }
    }
}
