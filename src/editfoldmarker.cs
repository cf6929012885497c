using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;
using System.Collections;
using System.Drawing.Printing;
namespace WindowsFormsApp1
{
    public class editfoldmarker
    {
        public editfoldmarker()
        {
        }
    }
    /// <summary>
    /// 代码折叠的策略类 
    /// </summary>
    public class MingFolding : IFoldingStrategy
    {
        /// <summary>
        /// Scans every line once and pairs openers with closers through one stack shared by
        /// #region, braces and "/// &lt;summary&gt;", so a brace or #endregion pops whatever opener
        /// was pushed last, whatever its kind.
        /// </summary>
        public List<FoldMarker> GenerateFoldMarkers(IDocument document, string fileName, object parseInformation)
        {
            List<FoldMarker> foldMarkers = new List<FoldMarker>();
            Stack<int> startLines = new Stack<int>();
            string s = "";

            for (int i = 0; i < document.TotalNumberOfLines; i++)
            {
                string b = document.GetText(document.GetLineSegment(i));

                // check for #region and #endregion
                if (b.Trim().StartsWith("#region"))
                {
                    startLines.Push(i);
                }
                // An #endregion with nothing on the stack is ignored.
                if (b.Trim().StartsWith("#endregion") && startLines.Count > 0)
                {
                    int lastLine = startLines.Pop();
                    foldMarkers.Add(new FoldMarker(document, lastLine, document.GetLineSegment(lastLine).Length, i, 57, FoldType.Region, "..."));
                }

                // Brace checks use the line as returned by CSharpFormatHelper.workbefore; the
                // region and doc-comment checks use the raw text.
                s = CSharpFormatHelper.workbefore(b);

                // The closing brace is handled before the opening one, so a line like "} else {"
                // ends the previous fold and then starts a new one.
                if (s.Trim().StartsWith("}"))
                {
                    if (startLines.Count > 0)
                    {
                        int last = startLines.Pop();
                        foldMarkers.Add(new FoldMarker(document, last, document.GetLineSegment(last).Length, i, 57, FoldType.TypeBody, "...}"));
                    }
                }

                if (s.TrimStart().StartsWith("{") | s.TrimStart().EndsWith("{"))
                {
                    startLines.Push(i);
                }

                if (b.Trim().StartsWith("/// <summary>")) startLines.Push(i);
                // A summary fold ends at "/// <returns>", or at the last "///" line when the
                // comment has none, and only pops a summary line.
                bool docend = b.Trim().StartsWith("///") && (i + 1 == document.TotalNumberOfLines || !document.GetText(document.GetLineSegment(i + 1)).Trim().StartsWith("///"));
                if ((b.Trim().StartsWith("/// <returns>") || docend) && startLines.Count > 0
                    && document.GetText(document.GetLineSegment(startLines.Peek())).Trim().StartsWith("/// <summary>"))
                {
                    int last = startLines.Pop();
                    // The fold label is the line after "/// <summary>" with its leading spaces and
                    // slashes removed.
                    string s1 = document.GetText(document.GetLineSegment(last + 1).Offset, document.GetLineSegment(last + 1).Length);
                    s1 = s1.Trim().TrimStart('/');
                    foldMarkers.Add(new FoldMarker(document, last, document.GetLineSegment(last).Length, i, 57, FoldType.TypeBody, s1));
                }
            }

            return foldMarkers;
        }
    }
}
