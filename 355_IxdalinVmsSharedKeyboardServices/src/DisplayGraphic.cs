using System;
using System.Text;

namespace Ixdalin.Vms.Shared.Keyboard.DisplayGraphic
{
    /// <summary>The signs drawn beside a soft key.</summary>
    public enum GlyphType
    {
        SCROLL_UP,
        SCROLL_UP_INVALID,
        SCROLL_DOWN,
        SCROLL_DOWN_INVALID,
        /// <summary>The key leads one level up.</summary>
        LIST_HAS_CHILD_CONTAINER_NODE,
        /// <summary>The key leaves the mode.</summary>
        LIST_HAS_NO_CHILD_CONTAINER_NODE,
    }

    public enum VerticalAlign
    {
        ALIGN_TOP,
        ALIGN_BOTTOM,
    }

    /// <summary>The display's two text columns (left and right soft keys).</summary>
    public enum Column
    {
        LEFT = 0,
        RIGHT = 1,
    }

    /// <summary>One column of the soft-key panel: a cell of three display lines per soft key row.</summary>
    public interface ISoftKeyPanelColumnDrawingContext
    {
        void DrawText(int row, string text);

        void DrawTextInverse(int row, string text);

        void DrawGlyph(int row, GlyphType glyph);

        void DrawSelection(int row);

        void ClearSelection();
    }

    /// <summary>The keyboard's text display, addressed by line and column.</summary>
    public interface IAlphaNumericDisplayDrawingContext
    {
        void Clear();

        void DrawText(int line, int column, string text);

        void DrawTextInverse(int line, int column, string text);

        void DrawGlyph(int line, int column, GlyphType glyph);

        /// <summary>Marks the lines top..bottom of the columns left..right as selected (one selection at a time).</summary>
        void DrawSelection(int top, int left, int bottom, int right);

        void ClearSelection();

        void DrawColumnSeparator(int column);

        void DrawRowSeparator(int line, int column, int row, VerticalAlign align);
    }

    /// <summary>What a keyboard display (or its on-screen stand-in) shows: whole text lines.</summary>
    public interface IGraphicPrimitives
    {
        void WriteLine(int line, string text);
    }

    /// <summary>
    /// Draws the soft-key panel's display as text: per line and column a mark ('>' selected, '#' inverse), nine
    /// characters and a glyph; the columns are parted by '|' once the column separator is drawn. Row separators
    /// have no place on a text display. Each change writes its line to the display.
    /// </summary>
    public class AlphaNumericDisplayDrawingContext : IAlphaNumericDisplayDrawingContext
    {
        public const int Lines = 21;
        private const int Columns = 2;
        private const int CellWidth = 9;

        private readonly IGraphicPrimitives display;
        private readonly string[,] text = new string[Lines, Columns];
        private readonly bool[,] inverse = new bool[Lines, Columns];
        private readonly char[,] glyphs = new char[Lines, Columns];
        private readonly bool[,] selected = new bool[Lines, Columns];
        private bool separator;

        public AlphaNumericDisplayDrawingContext(IGraphicPrimitives display)
        {
            if (display == null)
            {
                throw new ArgumentNullException("display");
            }
            this.display = display;
            Reset();
        }

        public void Clear()
        {
            Reset();
            for (int line = 0; line < Lines; line++)
            {
                Write(line);
            }
        }

        public void DrawText(int line, int column, string value)
        {
            Set(line, column, value, false);
        }

        public void DrawTextInverse(int line, int column, string value)
        {
            Set(line, column, value, true);
        }

        public void DrawGlyph(int line, int column, GlyphType glyph)
        {
            glyphs[line, column] = GlyphChar(glyph);
            Write(line);
        }

        public void DrawSelection(int top, int left, int bottom, int right)
        {
            ClearSelection();
            for (int line = Math.Max(top, 0); line <= Math.Min(bottom, Lines - 1); line++)
            {
                for (int column = left; column <= right; column++)
                {
                    selected[line, column] = true;
                }
                Write(line);
            }
        }

        public void ClearSelection()
        {
            for (int line = 0; line < Lines; line++)
            {
                bool was = false;
                for (int column = 0; column < Columns; column++)
                {
                    was |= selected[line, column];
                    selected[line, column] = false;
                }
                if (was)
                {
                    Write(line);
                }
            }
        }

        public void DrawColumnSeparator(int column)
        {
            separator = true;
            for (int line = 0; line < Lines; line++)
            {
                Write(line);
            }
        }

        public void DrawRowSeparator(int line, int column, int row, VerticalAlign align)
        {
        }

        private void Reset()
        {
            separator = false;
            for (int line = 0; line < Lines; line++)
            {
                for (int column = 0; column < Columns; column++)
                {
                    text[line, column] = new string(' ', CellWidth);
                    inverse[line, column] = false;
                    glyphs[line, column] = ' ';
                    selected[line, column] = false;
                }
            }
        }

        private void Set(int line, int column, string value, bool isInverse)
        {
            value = value ?? string.Empty;
            text[line, column] = value.Length > CellWidth ? value.Substring(0, CellWidth) : value.PadRight(CellWidth);
            inverse[line, column] = isInverse;
            Write(line);
        }

        private void Write(int line)
        {
            var builder = new StringBuilder();
            for (int column = 0; column < Columns; column++)
            {
                if (column > 0)
                {
                    builder.Append(separator ? '|' : ' ');
                }
                builder.Append(selected[line, column] ? '>' : inverse[line, column] ? '#' : ' ');
                builder.Append(text[line, column]);
                builder.Append(glyphs[line, column]);
            }
            display.WriteLine(line, builder.ToString());
        }

        private static char GlyphChar(GlyphType glyph)
        {
            switch (glyph)
            {
                case GlyphType.SCROLL_UP:
                    return '^';
                case GlyphType.SCROLL_DOWN:
                    return 'v';
                case GlyphType.LIST_HAS_CHILD_CONTAINER_NODE:
                    return '<';
                case GlyphType.LIST_HAS_NO_CHILD_CONTAINER_NODE:
                    return 'x';
                default:
                    return ' ';
            }
        }
    }
}
