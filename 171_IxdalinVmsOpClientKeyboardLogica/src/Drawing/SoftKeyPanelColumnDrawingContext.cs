/*
 * Maps one column of a soft-key panel onto a shared alphanumeric display. Each logical row, or
 * cell, takes three display lines of nine characters, and its text is spread over those lines.
 * Every call forwards to the display context with the column index fixed at construction.
 */
using System;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Drawing
{
    internal class SoftKeyPanelColumnDrawingContext : ISoftKeyPanelColumnDrawingContext
    {
        /// <summary>
        /// A blank line of nine spaces. Built from the const declared below, which holds its value
        /// before any static field is initialised. It fills every line that SplitText leaves
        /// unused.
        /// </summary>
        private static readonly string emptyLine = new string(' ',NumberOfLetersInLine);
        private IAlphaNumericDisplayDrawingContext displayDrawingContext;
        private readonly int columnDC;
        private const int NumberOfLetersInLine = 9;
        private const int NumberOfLinesInCell = 3;

        internal SoftKeyPanelColumnDrawingContext(IAlphaNumericDisplayDrawingContext ddc, int columnDC) {
            displayDrawingContext = ddc;
            this.columnDC = columnDC;
        }

        void ISoftKeyPanelColumnDrawingContext.DrawText(int row, string text) {
            string[] lines = SplitText(text);
            int idx = row * NumberOfLinesInCell;
            for (int i = 0;i < NumberOfLinesInCell; i++) {
                displayDrawingContext.DrawText(idx++, columnDC, lines[i]);
            }
        }

        void ISoftKeyPanelColumnDrawingContext.DrawTextInverse(int row, string text) {
            string[] lines = SplitText(text);
            int idx = row * NumberOfLinesInCell;
            for (int i = 0; i < NumberOfLinesInCell; i++) {
                displayDrawingContext.DrawTextInverse(idx++, columnDC, lines[i]);
            }
        }

        void ISoftKeyPanelColumnDrawingContext.DrawGlyph(int row, GlyphType glyph) {
            // The glyph goes on the middle line of the cell: row 2 gives 2 * 3 + 3 / 2 = 6 + 1 =
            // 7.
            int idx = row * NumberOfLinesInCell + NumberOfLinesInCell/2;
            displayDrawingContext.DrawGlyph(idx, columnDC, glyph);
        }

        void ISoftKeyPanelColumnDrawingContext.DrawSelection(int row) {
            int idx = row*NumberOfLinesInCell;
            int lstart = columnDC;
            // lend is the last display line of the cell: row 1 gives idx 3 and lend 5.
            int lend = idx + NumberOfLinesInCell - 1;
            int right = columnDC;
            displayDrawingContext.DrawSelection(idx, lstart, lend, right);
        }

        void ISoftKeyPanelColumnDrawingContext.ClearSelection() {
            displayDrawingContext.ClearSelection();
        }

        /// <summary>
        /// Splits text by length into exactly three lines. Up to 9 characters go on the middle
        /// line. 10 to 18 put the first 9 in the middle and the rest on the bottom line, leaving
        /// the top blank. 19 to 27 fill all three lines. Longer text keeps 24 characters and ends
        /// the third line with "...", so 6 + 3 = 9. A null text throws NullReferenceException at
        /// text.Length.
        /// </summary>
        private static string[] SplitText(string text) {
            string[] result = new string[]{emptyLine, emptyLine, emptyLine};
            if (text.Length <= NumberOfLetersInLine) {
                result[1] = text;
            }
            else {
                result[0] = text.Substring(0, NumberOfLetersInLine);
                if (text.Length <= 2 * NumberOfLetersInLine) {
                    result[1] = result[0];
                    result[0] = emptyLine;
                    result[2] = text.Substring(NumberOfLetersInLine);
                }
                else {
                    result[1] = text.Substring(NumberOfLetersInLine, NumberOfLetersInLine);
                    if (text.Length <= 3 * NumberOfLetersInLine) {
                        result[2] = text.Substring(2 * NumberOfLetersInLine);                        
                    }
                    else {
                        result[2] = text.Substring(2 * NumberOfLetersInLine, 6);
                        result[2] += "...";
                    }
                }
            }

            // Pads each line with spaces to exactly nine characters. A 12-character text leaves 3
            // on the bottom line, which gets 6 spaces added.
            for (int i = 0; i < result.Length; i++) {
                if (result[i].Length < NumberOfLetersInLine) {
                    result[i] += new String(' ', NumberOfLetersInLine - result[i].Length);
                }
            }
            return result;
        }
    }
}
