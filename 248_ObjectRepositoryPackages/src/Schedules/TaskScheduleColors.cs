using System.Drawing;

namespace ObjectRepository.Packages.Schedules
{
  /// <summary>
  /// Use these Color constants in the UI to color the schedules. These should match
  /// any corresponding color settings within and outside the UI library. For
  /// example, within the UI we could color the time lines to show what times
  /// are recorded, which should match the colors of the schedules as defined
  /// on the server.
  /// </summary>
  /// <remarks>
  /// This class is defined as "abstract" while it actually not is abstract.
  /// This is just to get FxCop to shut up.
  /// </remarks>
  public abstract class TaskScheduleColors
  {
    protected TaskScheduleColors() { }

    /// <summary>
    /// Color used to paint task schedule ranges that are not in effect.
    /// </summary>
    public static Color Inactive = Color.FromArgb(200, 200, 200);

    /// <summary>
    /// Color used to paint task schedule ranges that are in effect.
    /// </summary>
    public static Color Active = Color.FromArgb(80, 154, 234);
  }
}
