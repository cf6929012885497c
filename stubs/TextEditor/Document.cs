// Stand-in for the document side of the ICSharpCode.TextEditor library (not served by NuGet here):
// the text of the editor as one string, its lines, fold markers and the highlighting registry.
// Lines end at '\n' (a '\r' just before it belongs to the line break), so line numbers agree with
// text.Split('\n'), and every offset is an index into TextContent. Highlighting is only recorded.
using System;
using System.Collections.Generic;

namespace ICSharpCode.TextEditor.Document
{
    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
    }

    /// <summary>One line: Offset of its first character, Length without the line break.</summary>
    public class LineSegment : ISegment
    {
        public LineSegment(int lineNumber, int offset, int length, int delimiterLength)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
            DelimiterLength = delimiterLength;
        }
        public int LineNumber { get; }
        public int Offset { get; }
        public int Length { get; }
        /// <summary>0, 1 ("\n") or 2 ("\r\n").</summary>
        public int DelimiterLength { get; }
        public int TotalLength => Length + DelimiterLength;
    }

    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(IDocument document, int offset, int length, string text)
        {
            Document = document;
            Offset = offset;
            Length = length;
            Text = text;
        }
        public IDocument Document { get; }
        /// <summary>Where the change starts.</summary>
        public int Offset { get; }
        /// <summary>How many characters were removed there.</summary>
        public int Length { get; }
        /// <summary>The text inserted there.</summary>
        public string Text { get; }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

    public interface IDocument
    {
        string TextContent { get; set; }
        int TextLength { get; }
        int TotalNumberOfLines { get; }
        void Replace(int offset, int length, string text);
        string GetText(int offset, int length);
        string GetText(ISegment segment);
        LineSegment GetLineSegment(int lineNumber);
        int GetLineNumberForOffset(int offset);
        TextLocation OffsetToPosition(int offset);
        int PositionToOffset(TextLocation position);
        FoldingManager FoldingManager { get; }
        event DocumentEventHandler DocumentChanged;
    }

    public class DefaultDocument : IDocument
    {
        private string text = "";
        private List<int> lineStarts;   // offset of each line's first character, rebuilt after a change
        internal TextEditorControl Owner;   // set when an editor shows this document

        public DefaultDocument()
        {
            FoldingManager = new FoldingManager(this);
        }

        public event DocumentEventHandler DocumentChanged;
        public FoldingManager FoldingManager { get; }

        public string TextContent
        {
            get => text;
            set => Replace(0, text.Length, value ?? "");
        }

        public int TextLength => text.Length;

        public int TotalNumberOfLines => LineStarts.Count;

        /// <summary>Removes length characters at offset and inserts text there; raises DocumentChanged.
        /// In an editor the caret ends after the inserted text.</summary>
        public void Replace(int offset, int length, string text)
        {
            if (offset < 0 || length < 0 || offset + length > this.text.Length)
                throw new ArgumentOutOfRangeException(nameof(offset));
            text = text ?? "";
            if (Owner != null)
                Owner.ApplyEdit(offset, length, text, offset + text.Length, 0);
            else
            {
                SetText(this.text.Remove(offset, length).Insert(offset, text));
                RaiseDocumentChanged(new DocumentEventArgs(this, offset, length, text));
            }
        }

        public string GetText(int offset, int length) => text.Substring(offset, length);

        public string GetText(ISegment segment) => GetText(segment.Offset, segment.Length);

        public LineSegment GetLineSegment(int lineNumber)
        {
            List<int> starts = LineStarts;
            if (lineNumber < 0 || lineNumber >= starts.Count)
                throw new ArgumentOutOfRangeException(nameof(lineNumber));
            int start = starts[lineNumber];
            if (lineNumber == starts.Count - 1)
                return new LineSegment(lineNumber, start, text.Length - start, 0);
            int nl = starts[lineNumber + 1] - 1;   // the '\n'
            int delim = nl > start && text[nl - 1] == '\r' ? 2 : 1;
            return new LineSegment(lineNumber, start, nl + 1 - delim - start, delim);
        }

        /// <summary>The 0-based line that holds offset (a line break belongs to the line it ends).</summary>
        public int GetLineNumberForOffset(int offset)
        {
            List<int> starts = LineStarts;
            int i = starts.BinarySearch(offset);
            return i >= 0 ? i : ~i - 1;
        }

        public TextLocation OffsetToPosition(int offset)
        {
            offset = Math.Max(0, Math.Min(offset, text.Length));
            int line = GetLineNumberForOffset(offset);
            return new TextLocation(offset - LineStarts[line], line);
        }

        /// <summary>Line start plus column; the line is clamped to the document and the result to the text.</summary>
        public int PositionToOffset(TextLocation position)
        {
            List<int> starts = LineStarts;
            int line = Math.Max(0, Math.Min(position.Line, starts.Count - 1));
            return Math.Max(0, Math.Min(starts[line] + Math.Max(0, position.Column), text.Length));
        }

        internal void SetText(string newText)
        {
            text = newText;
            lineStarts = null;
        }

        internal void RaiseDocumentChanged(DocumentEventArgs e) => DocumentChanged?.Invoke(this, e);

        private List<int> LineStarts
        {
            get
            {
                if (lineStarts == null)
                {
                    lineStarts = new List<int> { 0 };
                    for (int i = 0; i < text.Length; i++)
                        if (text[i] == '\n') lineStarts.Add(i + 1);
                }
                return lineStarts;
            }
        }
    }

    public enum FoldType { Unspecified, MemberBody, Region, TypeBody }

    public class FoldMarker
    {
        public FoldMarker(IDocument document, int startLine, int startColumn, int endLine, int endColumn,
                          FoldType foldType, string foldText)
        {
            Document = document;
            StartLine = startLine;
            StartColumn = startColumn;
            EndLine = endLine;
            EndColumn = endColumn;
            FoldType = foldType;
            FoldText = foldText;
        }
        public IDocument Document { get; }
        public int StartLine { get; }
        public int StartColumn { get; }
        public int EndLine { get; }
        public int EndColumn { get; }
        public FoldType FoldType { get; }
        public string FoldText { get; }
    }

    public interface IFoldingStrategy
    {
        List<FoldMarker> GenerateFoldMarkers(IDocument document, string fileName, object parseInformation);
    }

    /// <summary>Holds the fold markers the strategy made for the document (they are not drawn).</summary>
    public class FoldingManager
    {
        private readonly IDocument document;

        public FoldingManager(IDocument document)
        {
            this.document = document;
        }

        public IFoldingStrategy FoldingStrategy { get; set; }

        public List<FoldMarker> FoldMarkers { get; private set; } = new List<FoldMarker>();

        public void UpdateFoldings(string fileName, object parseInfo)
        {
            FoldMarkers = FoldingStrategy?.GenerateFoldMarkers(document, fileName, parseInfo) ?? new List<FoldMarker>();
        }
    }

    public interface ISyntaxModeFileProvider
    {
    }

    /// <summary>Names a folder of syntax definitions; the folder is not read.</summary>
    public class FileSyntaxModeProvider : ISyntaxModeFileProvider
    {
        public FileSyntaxModeProvider(string directory)
        {
            Directory = directory;
        }
        public string Directory { get; }
    }

    /// <summary>Keeps the providers it is given; no highlighting is done.</summary>
    public class HighlightingManager
    {
        public static HighlightingManager Manager { get; } = new HighlightingManager();

        private readonly List<ISyntaxModeFileProvider> providers = new List<ISyntaxModeFileProvider>();

        public void AddSyntaxModeFileProvider(ISyntaxModeFileProvider provider)
        {
            providers.Add(provider);
        }
    }
}
