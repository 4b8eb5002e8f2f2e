namespace Ixdalin.Controls.Toolkit.FilterProvider
{
    /// <summary>
    /// Gives a text shown after an item's (its tag's) caption, e.g. how many items below it match a filter.
    /// </summary>
    public interface CaptionSuffixProvider
    {
        string CaptionSuffix(object tag);
    }
}
