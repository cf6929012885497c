/*
 * Searches and replaces in the text of a TextEditorControl, always as an ordinal, case-sensitive
 * match. The field found holds the offset of the last match, and all three operations share it.
 * FindNext starts just after that offset, or at the caret when it is -1. Replace moves the offset
 * past the inserted text, so that the next FindNext continues after it.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.TextEditor;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Find (mode 0) or find and replace (mode 1) on an editor's text. Find next wraps round to
    /// the start.
    /// </summary>
    public partial class e_find : Form
    {
        private TextEditorControl cedit;
        /// <summary>
        /// Holds -1 before any search, after a failed search and after ReplaceAll.
        /// </summary>
        private int found = -1;

        public e_find(TextEditorControl cedit, int mode)
        {
            this.cedit = cedit;
            InitializeComponent();
            string sel = cedit.ActiveTextAreaControl.SelectionManager.SelectedText;
            // A selection in the editor fills in the search text.
            if (sel != "") findtext.Text = sel;
            bool rep = mode == 1;
            replacetext.Visible = rep;
            label2.Visible = rep;
            replacebutton.Visible = rep;
            replaceallbutton.Visible = rep;
            Text = rep ? "查找和替换" : "查找";
        }

        public void FindNext()
        {
            string f = findtext.Text;
            string text = cedit.Document.TextContent;
            if (f == "") return;
            // Starting one past the last match keeps the same match from being found again.
            int start = found >= 0 ? found + 1 : cedit.ActiveTextAreaControl.Caret.Offset;
            // The guard leaves i at -1 when start lies past the end, because IndexOf would throw
            // for that start index.
            int i = start <= text.Length ? text.IndexOf(f, start, StringComparison.Ordinal) : -1;
            // Wraps round to the start. If this also gives -1, found resets to -1, and the next
            // search begins at the caret.
            if (i < 0) i = text.IndexOf(f, StringComparison.Ordinal);
            found = i;
            if (i < 0)
            {
                status.Text = "未找到";
                return;
            }
            status.Text = "";
            cedit.ActiveTextAreaControl.JumpTo(cedit.Document.OffsetToPosition(i).Line);
            cedit.ActiveTextAreaControl.SelectionManager.SetSelection(cedit.Document.OffsetToPosition(i), cedit.Document.OffsetToPosition(i + f.Length));
        }

        /// <summary>Replaces the match found last, then finds the next one.</summary>
        public void Replace()
        {
            string f = findtext.Text;
            string text = cedit.Document.TextContent;
            // Checks that the text at found still equals the search text, since the document may
            // have changed since the match was found.
            if (found >= 0 && found + f.Length <= text.Length && text.Substring(found, f.Length) == f)
            {
                cedit.Document.Replace(found, f.Length, replacetext.Text);
                // Example: a match at 10 with "ab" replaced by "xyz" gives found = 12. FindNext
                // then starts at 13, just past the inserted text at 10–12.
                found += replacetext.Text.Length - 1;
            }
            FindNext();
        }

        public void ReplaceAll()
        {
            string f = findtext.Text;
            string text = cedit.Document.TextContent;
            if (f == "") return;
            // Counts the matches from the length that removing them takes away. For "abcab" and
            // "ab": (5 − 1) / 2 = 2.
            int n = (text.Length - text.Replace(f, "").Length) / f.Length;
            // Replaces the whole document in a single edit.
            cedit.Document.Replace(0, text.Length, text.Replace(f, replacetext.Text));
            found = -1;
            status.Text = "替换了 " + n + " 处";
        }

        private void findbutton_Click(object sender, EventArgs e)
        {
            FindNext();
        }

        private void replacebutton_Click(object sender, EventArgs e)
        {
            Replace();
        }

        private void replaceallbutton_Click(object sender, EventArgs e)
        {
            ReplaceAll();
        }
    }
}
