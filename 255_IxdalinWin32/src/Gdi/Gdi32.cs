namespace Ixdalin.Win32.Gdi
{
    /// <summary>
    /// gdi32.dll. 011's IxdalinLogo imports this namespace but calls none of its members.
    /// </summary>
    public static class Gdi32
    {
    }
}
