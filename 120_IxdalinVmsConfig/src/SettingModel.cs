using System.Collections.Generic;
using System.Drawing;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Infragistics.Win.UltraWinDataSource;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
  /// <summary>
  /// Base class of a model.
  /// </summary>
  internal abstract class SettingModel : ISettingModel
  {
    // The data source
    protected UltraDataSource dataSource;

    // The page configurations.
    private readonly IList<TabPageConfig> tabPages = new List<TabPageConfig>();

    /// <summary>
    /// Initializes a new instance of the <see cref="SettingModel"/> class.
    /// </summary>
    protected SettingModel()
    {
    }

    #region ISettingModel implementation

    /// <inheritdoc/>
    IEnumerable<TabPageConfig> ISettingModel.TabPages
    {
      get
      {
        return TabPages;
      }
    }

    /// <inheritdoc/>
    public abstract string Id
    {
      get;
    }

    #region ChangeData

    /// <inheritdoc/>
    void ISettingModel.ChangeDataValues(UltraDataRow row, string key, object value)
    {
      // The interface members forward to protected virtual or abstract members so subclasses
      // implement them without exposing them publicly.
      ChangeDataValues(row, key, value);
    }

    /// <inheritdoc/>
    bool ISettingModel.DataAvailable(CameraPageSelection selection)
    {
      return DataAvailable(selection);
    }

    /// <inheritdoc/>
    bool ISettingModel.CheckDataValues(UltraDataRow row, string key, object value, out object resultInfo)
    {
      return CheckDataValues(row, key, value, out resultInfo);
    }

    /// <summary>
    /// Changes the data values.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="key">The field name or identifier.</param>
    /// <param name="value">The value.</param>
    protected abstract void ChangeDataValues(UltraDataRow row, string key, object value);

    /// <summary>
    /// Checks the data values.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="key">The field name or identifier.</param>
    /// <param name="value">The value.</param>
    /// <param name="resultInfo">The result information.</param>
    /// <returns>True if all changed data values are fine, false otherwise.</returns>
    protected virtual bool CheckDataValues(UltraDataRow row, string key, object value, out object resultInfo)
    {
      // By default every change is accepted and no result information is reported.
      resultInfo = null;
      return true;
    }

    /// <summary>
    /// Checks whether this setting model accepts data from the specified selection and returns true if that's the case, false otherwise.
    /// </summary>
    /// <param name="selection">The selection.</param>
    /// <returns> True if the page is valid, false otherwise..</returns>
    protected virtual bool DataAvailable(CameraPageSelection selection)
    {
      // By default a model only accepts the AllCameras selection; subclasses widen this by
      // overriding.
      if (selection == CameraPageSelection.AllCameras)
      {
        return true;
      }
      return false;
    }
    #endregion

    #region NumberOfRows

    /// <inheritdoc/>
    int ISettingModel.NumberOfRows
    {
      get
      {
        return NumberOfRows();
      }
    }

    /// <inheritdoc/>
    int ISettingModel.TotalRows
    {
      get
      {
        return TotalRows();
      }
    }

    /// <inheritdoc/>
    bool ISettingModel.IsFiltered
    {
      get
      {
        return IsFiltered();
      }
    }

    /// <summary>
    /// Gets the numer of rows.
    /// </summary>
    /// <returns>The number of rows.</returns>
    protected abstract int NumberOfRows();

    /// <summary>
    /// Gets the total rows.
    /// </summary>
    /// <returns>The total rows.</returns>
    protected abstract int TotalRows();

    /// <summary>
    /// Checks if the data is filtered.
    /// </summary>
    /// <returns>True if the data is filtered, false otherwise.</returns>
    protected abstract bool IsFiltered();
    #endregion

    /// <summary>
    /// Gets the list data.
    /// </summary>
    /// <returns>The list data and null if no list data are available.</returns>
    protected virtual IListData GetListData()
    {
      // Null tells callers that this model offers no list data.
      return null;
    }

    /// <summary>
    /// Resets the model.
    /// </summary>
    protected virtual void Reset()
    {
      // Reset only reloads the page configurations; grid data is loaded separately through
      // LoadGridData.
      LoadPages();
    }

    #region SettingsModel

    /// <inheritdoc/>
    UltraDataSource ISettingModel.DataSource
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

    /// <inheritdoc/>
    IListData ISettingModel.ListData
    {
      get
      {
        return GetListData();
      }
    }

    /// <inheritdoc/>
    void ISettingModel.LoadGridData(string id)
    {
      LoadGridData(id);
    }

    /// <inheritdoc/>
    void ISettingModel.Reset()
    {
      Reset();
    }

    /// <inheritdoc/>
    void ISettingModel.LoadPages()
    {
      LoadPages();
    }
    #endregion

    /// <summary>
    /// Loads the tab page configurations.
    /// </summary>
    protected abstract void LoadPages();

    /// <summary>
    /// Loads the grid data for the tab page with the specified identifier.
    /// </summary>
    /// <param name="id">The identifier.</param>
    protected abstract void LoadGridData(string id);
    #endregion

    /// <summary>
    /// Gets the tab page configurations.
    /// </summary>
    protected IEnumerable<TabPageConfig> TabPages
    {
      get
      {
        return tabPages;
      }
    }

    /// <summary>
    /// Gets the tab page configuration with the specified identifier.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <returns>The tab page configuration for the specified tab page index and null if the tab page configuration doesn't exist.</returns>
    protected TabPageConfig FindTabPageConfig(string id)
    {
      foreach (TabPageConfig tabPage in tabPages)
      {
        // Matching is by exact, case-sensitive Id; a null id returns null rather than throwing,
        // but a page with a null Id would throw here.
        if (tabPage.Id.Equals(id))
        {
          return tabPage;
        }
      }
      return null;
    }

    /// <summary>
    /// Gets the recording bitmap for the specified recording schedule.
    /// </summary>
    /// <param name="schedule">The recording schedule or null to get the default bitmap.</param>
    /// <returns>The bitmap associated with the recording schedule.</returns>
    protected Bitmap GetRecordingBitmap(RecordingScheduleDataObject schedule)
    {
      if (schedule == null)
      {
        return Resource.Camera_24;
      }

      // Schedules with time intervals get a numbered bitmap built from OrderBy plus one, for
      // example OrderBy 0 gives "RecordingSettings01_24" and OrderBy 9 gives
      // "RecordingSettings10_24".
      if (schedule.HasTimeIntervals())
      {
        // There is a schedule with a time range and a weekday
        return (Bitmap)Resource.ResourceManager.GetObject(string.Format("RecordingSettings{0:00}_24", schedule.OrderBy + 1), Resource.Culture);
      }
      // Schedules without time intervals share one bitmap.
      return Resource.RecordingSettings_24_i;
    }

    /// <summary>
    /// Adds the specified tab page configuration.
    /// </summary>
    /// <param name="tabPageConfig">The tab page configuration.</param>
    protected void AddTabPageConfig(TabPageConfig tabPageConfig)
    {
      // Pages are kept in insertion order and duplicates are not checked, so FindTabPageConfig
      // returns the first page with a matching Id.
      tabPages.Add(tabPageConfig);
    }

    /// <summary>
    /// Gets a value indicating whether ONVIF cameras are configured or not.
    /// </summary>
    public virtual bool OnvifCamerasConfigured
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Gets a value indicating whether secondary recording is configured or not.
    /// </summary>
    public virtual bool SecondaryRecordingConfigured
    {
      get
      {
        return true;
      }
    }
  }
}
