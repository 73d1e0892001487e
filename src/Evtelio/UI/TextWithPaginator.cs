/*
 * Pages a Unity UI Text: assigning OriginalText lays the string out with a TextGenerator at the
 * current rect size, and keeps the line table only when the string runs past AllowedLinesPerPage
 * lines. NextPage and PrevPage move a clamped page index and rebuild text from substrings between
 * line start offsets, while shorter texts stay whole. Setting OriginalText needs the generator
 * that Awake creates.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
  public class TextWithPaginator :Text 
  {
    [SerializeField]
    private int StartPage = 0;

    private int CurrentPageIndex {
      get;
      set;
    }

    /// <summary>
    /// A partial last page counts: 25 lines at 10 per page gives 3, a text on one page gives 1.
    /// </summary>
    public int PageCount {
      get {
        return (allLines != null) ? (allLines.Length + AllowedLinesPerPage - 1) / AllowedLinesPerPage : 1;
      }
    }

    [SerializeField]
    [TextArea(3, 10)]
    private string originalText = null;

    public String OriginalText{
      get{
        return originalText;
      }
      set {
        originalText = value;

        text = originalText;
        // text gets the full string first because the unpaged path in UpdateTextByPaginationIndex
        // leaves text untouched.
        CurrentPageIndex = 0;

        if (originalText == String.Empty) {
          allLines = null;
        } else {
          var settings = GetGenerationSettings(rectTransform.rect.size);

          generator.Populate(value, settings);

          // Exactly AllowedLinesPerPage lines still fit on one page, so the table is dropped in
          // that case too.
          if (generator.lineCount > AllowedLinesPerPage) {
            allLines = generator.GetLinesArray();
          } else {
            allLines = null;
          }
        }
        UpdateTextByPaginationIndex();
      }
    }

    [SerializeField]
    private int AllowedLinesPerPage = 10;

    protected string OutputText = string.Empty;

    private TextGenerator generator;
    private UILineInfo[] allLines;

    protected override void Awake() {
      base.Awake();
      generator = new TextGenerator();
    }

    protected override void OnDisable() {
      base.OnDisable();

      if (generator != null) {
        generator.Invalidate();
      }
    }

    public void NextPage() {
      UiSFX.Instance.Click();

      // Clamping keeps NextPage on the last page there, and with no line table PageCount is 1, so
      // the index stays 0.
      int nMaxPages = PageCount - 1;
      CurrentPageIndex = Math.Min(CurrentPageIndex + 1, nMaxPages);
      UpdateTextByPaginationIndex();
    }

    public void PrevPage() {
      UiSFX.Instance.Click();
      CurrentPageIndex = Math.Max(CurrentPageIndex - 1, 0);
      UpdateTextByPaginationIndex();
    }

    private void UpdateTextByPaginationIndex() {
      if (allLines == null || allLines.Length == 0) {
        OutputText = OriginalText;
        return;
      }

      int nStartLine = CurrentPageIndex * AllowedLinesPerPage;
      int nEndLine = nStartLine + AllowedLinesPerPage;

      var subLines = new List<UILineInfo>(nEndLine + 1);
      for (int i = nStartLine; i <= nEndLine && i < allLines.Length; i++) {
        subLines.Add(allLines[i]);
      }
      OutputText = string.Empty;

      // Drops that look-ahead line when one was read.
      int nMax = subLines.Count > AllowedLinesPerPage ? (subLines.Count - 1) : subLines.Count;
      for (int i = 0; i < nMax; i++) {
        int startOffset = subLines[i].startCharIdx;
        int endStartOffset = (i + 1 < subLines.Count) ? subLines[i + 1].startCharIdx: OriginalText.Length;
        int length = endStartOffset - startOffset;
        if (length > 0 && startOffset < OriginalText.Length && endStartOffset <= OriginalText.Length) {
          String res = OriginalText.Substring(startOffset, length);
          // Only the outer edges of a page are trimmed, and a one-line page trims only its start.
          if (i == 0) {
            res = res.TrimStart();
          } else if (i == nMax - 1) {
            res = res.TrimEnd();
          }
          OutputText += res;
        }
      }
      text = OutputText;
    }
  }
}
