using System.Drawing;

namespace ObjectRepository.Packages.Schedules
{
  /// <summary>
  /// Use these constants to color code the GUI. These should match any corresponding
  /// color settings within and outside the GUI library. For example, within the GUI we
  /// could color the time lines of the recording to indicate the exact recording times.
  /// </summary>
  /// <remarks>
  /// This class is defined as "abstract" while it actually not is abstract.
  /// This is just to get FxCop to shut up.
  /// </remarks>
  public abstract class RecordingScheduleColors
  {
    protected RecordingScheduleColors() { }

    public static Color Day = Color.FromArgb(255, 200, 95);
    public static Color Night = Color.FromArgb(37, 73, 119);
    public static Color Weekend = Color.FromArgb(62, 173, 63);
    public static Color Schedule_4 = Color.FromArgb(218, 117, 212);
    public static Color Schedule_5 = Color.FromArgb(104, 223, 229);
    public static Color Schedule_6 = Color.FromArgb(195, 115, 97);
    public static Color Schedule_7 = Color.FromArgb(125, 101, 204);
    public static Color Schedule_8 = Color.FromArgb(190, 245, 0);
    public static Color Schedule_9 = Color.FromArgb(46, 139, 220);
    public static Color Schedule_10 = Color.FromArgb(186, 207, 194);
  }
}
