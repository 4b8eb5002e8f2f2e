using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>The text of a check box cell: one text for checked, one for unchecked.</summary>
    public class BoolCellTextConverter : ICellTextConverter
    {
        private readonly string trueText;
        private readonly string falseText;

        public BoolCellTextConverter(string trueText, string falseText)
        {
            this.trueText = trueText;
            this.falseText = falseText;
        }

        public string GetText(UltraGridCell cell) => cell.Value is bool value && value ? trueText : falseText;
    }

    /// <summary>Shows or hides a grid column.</summary>
    public static class ColumnVisibilityHelper
    {
        public static void SetVisible(UltraGridColumn column, bool visible)
        {
            column.Hidden = !visible;
        }
    }
}
