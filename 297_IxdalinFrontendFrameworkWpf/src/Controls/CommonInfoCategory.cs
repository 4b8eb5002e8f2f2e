namespace Ixdalin.Frontend.Framework.Wpf.Controls
{
    /// <summary>
    /// The kind of a message a dialog shows in its information bar.
    /// </summary>
    public enum CommonInfoCategory
    {
        Information,
        Warning,
        Error,
        Failure
    }
}
