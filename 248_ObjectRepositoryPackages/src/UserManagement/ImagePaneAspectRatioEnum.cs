namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// Aspect ratio of the image panes of a monitor.
    /// </summary>
    public enum ImagePaneAspectRatioEnum
    {
        FourByThree = 0,
        SixteenByNine = 1,
        Ratio16To9 = SixteenByNine,
    }
}
