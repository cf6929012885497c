// Stand-in for the ICSharpCode.TextEditor library's editor control (not served by NuGet here): a
// UserControl around a plain multi-line TextBox. No highlighting, folding display or rulers; the
// document string (Document.TextContent) is the source of truth and the box shows the same string.
// While TextChanged/DocumentChanged run for a character the user typed, Caret.Offset points at that
// character (the box's caret is already after it); at every other time it is the box's caret.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
    /// <summary>A 0-based line and column.</summary>
    public struct TextLocation
    {
        public TextLocation(int column, int line)
        {
            Column = column;
            Line = line;
        }
        public int Column { get; set; }
        public int Line { get; set; }
        public override string ToString() => "(Line " + Line + ", Col " + Column + ")";
    }

    public class TextEditorProperties
    {
        public bool EnableFolding { get; set; }
        public bool ShowVerticalRuler { get; set; }
    }

    public class TextEditorControl : UserControl
    {
        private readonly DefaultDocument document = new DefaultDocument();
        private readonly TextBox box = new TextBox
        {
            Multiline = true,
            WordWrap = false,
            AcceptsTab = true,
            AcceptsReturn = true,
            ScrollBars = ScrollBars.Both,
            HideSelection = false,
            MaxLength = int.MaxValue,
            Dock = DockStyle.Fill,
        };
        private int programmatic;          // > 0 while this code changes the box itself
        internal int CaretOverride = -1;   // >= 0: the caret offset reported while a typed change is raised
        private int lastSelStart, lastSelLength;

        public TextEditorControl()
        {
            Font = new Font(FontFamily.GenericMonospace, 10f);
            Controls.Add(box);
            document.Owner = this;
            ActiveTextAreaControl = new TextAreaControl(this);
            box.TextChanged += Box_TextChanged;
            box.KeyDown += (s, e) => ActiveTextAreaControl.TextArea.RaiseKeyDown(e);
            box.KeyPress += Box_KeyPress;
            box.KeyUp += (s, e) => CheckSelection();
            box.MouseUp += (s, e) => CheckSelection();
            box.MouseMove += (s, e) => { if (e.Button != MouseButtons.None) CheckSelection(); };
        }

        public IDocument Document => document;

        public TextAreaControl ActiveTextAreaControl { get; }

        public TextEditorProperties TextEditorProperties { get; } = new TextEditorProperties();

        /// <summary>Only kept for reading or saving; the text itself is a .NET string.</summary>
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        public bool IsReadOnly
        {
            get => box.ReadOnly;
            set => box.ReadOnly = value;
        }

        /// <summary>The whole text. Setting it raises DocumentChanged and TextChanged and puts the caret at the end.</summary>
        public override string Text
        {
            get => document.TextContent;
            set => document.TextContent = value ?? "";
        }

        /// <summary>The name of the highlighting last asked for (nothing is highlighted).</summary>
        public string HighlightingName { get; private set; }

        public void SetHighlighting(string name)
        {
            HighlightingName = name;
        }

        internal TextBox Box => box;

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            box.Font = Font;
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            box.ContextMenuStrip = ContextMenuStrip;
            // Mono's TextBox shows its own menu (Undo, Cut, ...) before any strip unless it is dropped.
            box.ContextMenu = null;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            box.Focus();
        }

        /// <summary>
        /// Every change made through the API: replaces length characters at offset by text in the
        /// document and the box, selects (selStart, selLength), then raises the change events.
        /// </summary>
        internal void ApplyEdit(int offset, int length, string text, int selStart, int selLength)
        {
            string newText = document.TextContent.Remove(offset, length).Insert(offset, text);
            programmatic++;
            try
            {
                bool readOnly = box.ReadOnly;
                if (readOnly) box.ReadOnly = false;
                if (offset == 0 && length == document.TextLength)
                    box.Text = newText;
                else
                {
                    box.Select(offset, length);
                    box.SelectedText = text;
                }
                if (box.Text != newText) box.Text = newText;
                if (readOnly) box.ReadOnly = true;
                document.SetText(newText);
                box.Select(selStart, selLength);
            }
            finally
            {
                programmatic--;
            }
            CaretOverride = -1;
            RaiseChanged(new DocumentEventArgs(document, offset, length, text));
        }

        private void Box_TextChanged(object sender, EventArgs e)
        {
            if (programmatic > 0) return;
            string oldText = document.TextContent;
            string newText = box.Text;
            if (newText == oldText) return;
            // The changed range: what lies between the common start and the common end.
            int p = 0;
            int max = Math.Min(oldText.Length, newText.Length);
            while (p < max && oldText[p] == newText[p]) p++;
            int s = 0;
            while (s < max - p && oldText[oldText.Length - 1 - s] == newText[newText.Length - 1 - s]) s++;
            int inserted = newText.Length - p - s;
            document.SetText(newText);
            // Something was typed or pasted: the caret is reported on the last new character.
            int caret = box.SelectionStart;
            CaretOverride = inserted > 0 && caret > 0 ? caret - 1 : -1;
            try
            {
                RaiseChanged(new DocumentEventArgs(document, p, oldText.Length - p - s, newText.Substring(p, inserted)));
            }
            finally
            {
                CaretOverride = -1;
            }
        }

        private void RaiseChanged(DocumentEventArgs e)
        {
            document.RaiseDocumentChanged(e);
            OnTextChanged(EventArgs.Empty);
            CheckSelection();
        }

        // Control+letter chords are commands, not characters to insert.
        private void Box_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar < ' ' && (ModifierKeys & Keys.Control) != 0) e.Handled = true;
        }

        /// <summary>Raises SelectionChanged when the box's selected range differs from the last one seen.</summary>
        internal void CheckSelection()
        {
            if (box.SelectionStart == lastSelStart && box.SelectionLength == lastSelLength) return;
            lastSelStart = box.SelectionStart;
            lastSelLength = box.SelectionLength;
            ActiveTextAreaControl.SelectionManager.RaiseSelectionChanged();
        }
    }

    public class TextAreaControl
    {
        private readonly TextEditorControl editor;

        internal TextAreaControl(TextEditorControl editor)
        {
            this.editor = editor;
            Caret = new Caret(editor);
            SelectionManager = new SelectionManager(editor);
            TextArea = new TextArea(editor);
        }

        public Caret Caret { get; }
        public SelectionManager SelectionManager { get; }
        public TextArea TextArea { get; }

        public IDocument Document => editor.Document;

        /// <summary>Puts the caret at the start of the 0-based line (clamped to the document) and scrolls to it.</summary>
        public void JumpTo(int line)
        {
            line = Math.Max(0, Math.Min(line, editor.Document.TotalNumberOfLines - 1));
            Caret.Offset = editor.Document.GetLineSegment(line).Offset;
            editor.Box.ScrollToCaret();
        }
    }

    public class Caret
    {
        private readonly TextEditorControl editor;

        internal Caret(TextEditorControl editor)
        {
            this.editor = editor;
        }

        public int Offset
        {
            get
            {
                int o = editor.CaretOverride >= 0 ? editor.CaretOverride : editor.Box.SelectionStart;
                return Math.Min(o, editor.Document.TextLength);
            }
            set
            {
                editor.CaretOverride = -1;
                editor.Box.Select(Math.Max(0, Math.Min(value, editor.Document.TextLength)), 0);
                editor.CheckSelection();
            }
        }

        public TextLocation Position
        {
            get => editor.Document.OffsetToPosition(Offset);
            set => Offset = editor.Document.PositionToOffset(value);
        }

        public int Line => Position.Line;
        public int Column => Position.Column;

        /// <summary>The caret's pixel position inside the editor.</summary>
        public Point ScreenPosition
        {
            get
            {
                TextBox box = editor.Box;
                Point p = box.GetPositionFromCharIndex(Offset);
                return new Point(p.X + box.Left, p.Y + box.Top);
            }
        }
    }

    public class SelectionManager
    {
        private readonly TextEditorControl editor;

        internal SelectionManager(TextEditorControl editor)
        {
            this.editor = editor;
        }

        public event EventHandler SelectionChanged;

        public string SelectedText => editor.Box.SelectedText;

        public bool HasSomethingSelected => editor.Box.SelectionLength > 0;

        /// <summary>Selects from start to end (either order), puts the caret at its start and scrolls to it.</summary>
        public void SetSelection(TextLocation start, TextLocation end)
        {
            int a = editor.Document.PositionToOffset(start);
            int b = editor.Document.PositionToOffset(end);
            if (b < a) { int t = a; a = b; b = t; }
            editor.CaretOverride = -1;
            editor.Box.Select(a, b - a);
            editor.Box.ScrollToCaret();
            editor.CheckSelection();
        }

        public void ClearSelection()
        {
            editor.ActiveTextAreaControl.Caret.Offset = editor.Box.SelectionStart;
        }

        /// <summary>Deletes the selected text; the caret stays where it began.</summary>
        public void RemoveSelectedText()
        {
            int start = editor.Box.SelectionStart;
            int length = editor.Box.SelectionLength;
            if (length > 0) editor.ApplyEdit(start, length, "", start, 0);
        }

        internal void RaiseSelectionChanged() => SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    public class TextArea
    {
        private readonly TextEditorControl editor;

        internal TextArea(TextEditorControl editor)
        {
            this.editor = editor;
            ClipboardHandler = new ClipboardHandler(editor);
        }

        /// <summary>Raised for each key pressed in the editor, with the box's own KeyEventArgs.</summary>
        public event KeyEventHandler KeyDown;

        public ClipboardHandler ClipboardHandler { get; }

        /// <summary>
        /// Inserts text at the caret without replacing anything; the caret ends after it. A selection
        /// stays selected on the same characters (now after the inserted text), so RemoveSelectedText
        /// afterwards turns the pair into a replacement.
        /// </summary>
        public void InsertString(string text)
        {
            text = text ?? "";
            TextBox box = editor.Box;
            int start = box.SelectionStart;
            editor.ApplyEdit(start, 0, text, start + text.Length, box.SelectionLength);
        }

        /// <summary>Puts a character at the caret as if it was typed.</summary>
        public void InsertChar(char ch)
        {
            editor.Box.SelectedText = ch.ToString();
        }

        internal void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);
    }

    public class ClipboardHandler
    {
        private readonly TextEditorControl editor;

        internal ClipboardHandler(TextEditorControl editor)
        {
            this.editor = editor;
        }

        public void Cut(object sender, EventArgs e) => editor.Box.Cut();
        public void Copy(object sender, EventArgs e) => editor.Box.Copy();
        public void Paste(object sender, EventArgs e) => editor.Box.Paste();
    }
}

namespace ICSharpCode.TextEditor.Actions
{
    // The namespace exists because callers import it; nothing in it is used.
    internal class EditActions
    {
    }
}
