using System.Drawing;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Infragistics.Win.UltraWinDataSource;

namespace Ixdalin.Vms.Config
{
  /// <summary>
  /// A tab page configuration as it's used to define the pages in the user interface.
  /// </summary>
  internal class TabPageConfig
  {
    // The identifier.
    private string id;

    // The display name.
    private string displayName;

    // The total rows.
    private int totalRows;

    // The number of row.
    private int numberOfRows;

    // Indicates whether the data was filtered or not.
    private bool isFiltered;

    // The tab page type.
    private TabPageType tabPageType;

    // The data source for the grid.
    private UltraDataSource dataSource;

    // The icon bitmap.
    private Bitmap icon;

    // The tab page color.
    private Color backColor;

    /// <summary>
    /// Checks whether the tab page works with the specified camera page selection and return true if that's the case, false otherwise.
    /// </summary>
    /// <param name="selection">The camera page selection.</param>
    /// <returns>True if the page works with the camera selection, false otherwise.</returns>
    public bool WorksWith(CameraPageSelection selection)
    {
      // Each selection matches exactly one page type, except NvrRecording, which also accepts the
      // AllCameras page; any unlisted selection returns false.
      switch (selection)
      {
        case CameraPageSelection.NvrRecording:
          if (tabPageType == TabPageType.AllCameras || tabPageType == TabPageType.NvrRecording)
          {
            return true;
          }
          break;
        case CameraPageSelection.OnlyComputer:
          if (tabPageType == TabPageType.VrmCamera)
          {
            return true;
          }
          break;
        case CameraPageSelection.NoStorage:
          if (tabPageType == TabPageType.LiveOnlyCamera)
          {
            return true;
          }
          break;
        case CameraPageSelection.LocalStorageFilter:
          if (tabPageType == TabPageType.LocalStorageCamera)
          {
            return true;
          }
          break;

        case CameraPageSelection.AllCameras:
          if (tabPageType == TabPageType.AllCameras)
          {
            return true;
          }
          break;
        case CameraPageSelection.DomGeneration:
          if (tabPageType == TabPageType.DibosCamera)
          {
            return true;
          }
          break;
        case CameraPageSelection.VideoGeneration:
          if (tabPageType == TabPageType.VidosCamera)
          {
            return true;
          }
          break;
        case CameraPageSelection.Allegiant:
          if (tabPageType == TabPageType.AllegiantCamera)
          {
            return true;
          }
          break;
        case CameraPageSelection.Onvif:
          if (tabPageType == TabPageType.OnvifCamera)
          {
            return true;
          }
          break;
        case CameraPageSelection.Dvr:
          if (tabPageType == TabPageType.DvrCamera)
          {
            return true;
          }
          break;
      }
      return false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TabPageConfig"/> class.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <param name="displayName">The display name.</param>
    /// <param name="tabPageType">The tab page type.</param>
    /// <param name="icon">The icon.</param>
    /// <param name="backColor">The back color.</param>
    public TabPageConfig(string id, string displayName, TabPageType tabPageType, Bitmap icon, Color backColor)
    {
      this.id = id;
      this.displayName = displayName;
      this.tabPageType = tabPageType;
      this.icon = icon;
      // Assigned through the property, which has the same effect as setting the field.
      BackColor = backColor;
    }

    /// <summary>
    /// Gets or sets the data source.
    /// </summary>
    public UltraDataSource DataSource
    {
      get
      {
        return dataSource;
      }
      set
      {
        dataSource = value;
      }
    }

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    public string Id
    {
      get
      {
        return id;
      }
      set
      {
        id = value;
      }
    }

    /// <summary>
    /// Gets or sets the display name.
    /// </summary>
    public string DisplayName
    {
      get
      {
        return displayName;
      }
      set
      {
        displayName = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of total rows.
    /// </summary>
    public int TotalRows
    {
      get
      {
        return totalRows;
      }
      set
      {
        totalRows = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of rows.
    /// </summary>
    public int NumberOfRows
    {
      get
      {
        return numberOfRows;
      }
      set
      {
        numberOfRows = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag that indicates whether the data were filtered or not.
    /// </summary>
    public bool IsFiltered
    {
      get
      {
        return isFiltered;
      }
      set
      {
        isFiltered = value;
      }
    }

    /// <summary>
    /// Gets the tab text.
    /// </summary>
    /// <returns>The tab text.</returns>
    public string GetTabText()
    {
      // Don't display number of rows on the NvrRecording page.
      if (tabPageType == TabPageType.NvrRecording)
      {
        return DisplayName;
      }

      // When the data are filtered we display how many items are shown verus how many are available.
      if (isFiltered)
      {
        // When filtered, the tab shows shown versus available rows, for example "Cameras [3/10]"
        // for 3 of 10 cameras.
        return string.Format("{0} [{1}/{2}]", DisplayName, NumberOfRows, TotalRows);
      }
      // Unfiltered tabs show only the row count, for example "Cameras [10]".
      return string.Format("{0} [{1}]", DisplayName, NumberOfRows);
    }

    /// <summary>
    /// Gets or sets the type of the tab page.
    /// </summary>
    public TabPageType TabPageType
    {
      get
      {
        return tabPageType;
      }
      set
      {
        tabPageType = value;
      }
    }

    /// <summary>
    /// Gets or sets the icon.
    /// </summary>
    public Bitmap Icon
    {
      get
      {
        return icon;
      }
      set
      {
        icon = value;
      }
    }

    /// <summary>
    /// Gets or sets the color of the back.
    /// </summary>
    /// <value>
    /// The color of the back.
    /// </value>
    public Color BackColor
    {
      get
      {
        return backColor;
      }
      set
      {
        backColor = value;
      }
    }
  }
}
