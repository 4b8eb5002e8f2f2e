/*
 * Shows cameras in a grid with columns for logical number, name, comment and live and recording
 * ONVIF profile, and turns cell changes into events that carry the camera's DataObjectId.
 * OnAfterCellUpdate is the common exit: the logical-number swap, the profile browser and the
 * context-menu actions all report through it. Profile dropdowns are ValueLists keyed by the column
 * names. They are rebuilt from OnvifVideoProfilesDataCache, which holds one profile list per
 * camera and per live or recording choice. OnvifProfileRetriever decides whether a Browse entry is
 * offered. Derived views must return their grid from DataGrid and tag each data row with its
 * CameraData.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Net;
using Ixdalin.Vms.Config.Controls;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

using log4net;

using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vcs;

using Resource = Ixdalin.Vms.Config.Resource;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Every lookup here finds the camera through the data row's Tag, so derived views must fill
    /// DataSource rows whose Tag is the CameraData.
    /// </summary>
    internal class CameraAndOnvifBaseView : GridView, ICameraAndOnvifBase, IGridContextMenuBuilder
    {
        /// <summary>
        /// These keys are shared by the data source columns and the grid columns; the two profile
        /// keys also name the grid's ValueLists, which the dropdown code looks up by these strings.
        /// </summary>
        protected const string ColNumber = "Number";
        protected const string ColCamera = "Camera";
        protected const string ColCameraComment = "CameraComment";
        protected const string ColLiveProfile = "LiveProfile";
        protected const string ColRecordingProfile = "RecordingProfile";
        /// <summary>
        /// A comment of 100 characters passes VerifyCameraComment; one of 101 fails.
        /// </summary>
        protected const int MaxCameraCommentLength = 100;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CameraAndOnvifBaseView));
        /// <summary>
        /// Captured on the constructing thread, and AskToSwitchLogicalNumber posts its dialog to
        /// it; the parameterless constructor leaves it unset.
        /// </summary>
        private readonly SynchronizationContext context;
        /// <summary>
        /// There is one Automatic and one Browse placeholder per dropdown, so the live and
        /// recording ValueLists never share an item object.
        /// </summary>
        private readonly OnvifProfileData liveAutomaticProfile = new OnvifProfileData(OnvifProfileDataEnum.Automatic);
        private readonly OnvifProfileData recordingAutomaticProfile = new OnvifProfileData(OnvifProfileDataEnum.Automatic);
        private readonly OnvifProfileData liveBrowseProfile = new OnvifProfileData(OnvifProfileDataEnum.Browse);
        private readonly OnvifProfileData recordingBrowseProfile = new OnvifProfileData(OnvifProfileDataEnum.Browse);

        protected CameraAndOnvifBaseView()
        {
        }

        public CameraAndOnvifBaseView(string id) : base(id)
        {
            this.context = SynchronizationContext.Current;
        }

        public event EventHandler<GridCameraArgs> ChangeCameraName;
        /// <summary>
        /// The handler is copied to a local so that an unsubscribe between the check and the call
        /// cannot leave it null; subscribers get the camera id, not the CameraData.
        /// </summary>
        protected void OnChangeCameraName(CameraData camera, string newName)
        {
            EventHandler<GridCameraArgs> handler = this.ChangeCameraName;
            if (handler != null)
            {
                GridCameraArgs eventArgs = new GridCameraArgs(camera.DataObjectId, newName);
                handler(this, eventArgs);
            }
        }

        public event EventHandler<GridCameraArgs> ChangeCameraComment;
        private void OnChangeCameraComment(CameraData camera, string newComment)
        {
            EventHandler<GridCameraArgs> handler = this.ChangeCameraComment;
            if (handler != null)
            {
                GridCameraArgs eventArgs = new GridCameraArgs(camera.DataObjectId, newComment);
                handler(this, eventArgs);
            }
        }

        public event EventHandler<GridOnvifProfileChangedArgs> RecordingProfileChanged;
        /// <summary>
        /// Only recording profile changes reach this event; the args keep the camera id and the
        /// profile's AuxCommands.
        /// </summary>
        private void OnRecordingProfileChanged(CameraData camera, OnvifProfileData profile)
        {
            if (this.RecordingProfileChanged != null)
            {
                GridOnvifProfileChangedArgs eventArgs = new GridOnvifProfileChangedArgs(camera, profile);
                this.RecordingProfileChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Rejects null, empty and whitespace-only names, since "  " trims to empty. When
        /// isVsgCamera is set, the name must also pass the gateway length check against
        /// VcsStreamingGatewayDataObject.MaxCameraNameLength.
        /// </summary>
        protected bool VerifyCameraName(string name, bool isVsgCamera)
        {
            return name != null 
                && name.Trim() != string.Empty
                && (!isVsgCamera || DeviceTreeValidationProvider.ValidateStreamingGatewayCameraNameLength(name, VcsStreamingGatewayDataObject.MaxCameraNameLength));
        }

        /// <summary>
        /// Null and empty comments are accepted, so a comment can be cleared.
        /// </summary>
        protected bool VerifyCameraComment(string name)
        {
            return string.IsNullOrEmpty(name) || name.Length <= MaxCameraCommentLength;
        }

        /// <summary>
        /// Logs the change, lets the base class handle it, then turns the recording profile, name
        /// and comment columns into events. Other keys such as ColNumber and ColLiveProfile reach
        /// only the base class and any override.
        /// </summary>
        protected override void OnAfterCellUpdate(string key, object value, UltraDataRow row)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat(" Column '{0}': value='{1}'", key, value);
            }

            base.OnAfterCellUpdate(key, value, row);

            // value is never return type "DBNull.Value", because of setting in Grid:
            // CellUpdateAction = CellUpdateAction.UpdateDataSourceOnValueChanged, 
            // Note: "DBNull" exist only at LoadFromDataTable(System.Data.DataTable)
            if (key == ColRecordingProfile)
            {
                // The value must be an OnvifProfileData, and a profile whose ProfileToken is empty
                // raises no event.
                if (value is OnvifProfileData profile && profile.ProfileToken != string.Empty)
                {
                    OnRecordingProfileChanged(row.Tag as CameraData, profile);
                }
            }
            if (key == ColCamera)
            {
                // The cast expects text in this column; a null value passes through as null.
                OnChangeCameraName(row.Tag as CameraData, (string)value);
            }
            if (key == ColCameraComment)
            {
                OnChangeCameraComment(row.Tag as CameraData, (string)value);
            }
        }

        public event EventHandler<GridFindCameraArgs> FindCamera;
        /// <summary>
        /// Asks the subscriber which camera already uses logicalNumber; the handler fills
        /// GridFindCameraArgs.FoundCamera. With no subscriber the result is null, so no clash is
        /// found.
        /// </summary>
        protected CameraData OnFindCamera(CameraData camera, int logicalNumber)
        {
            if (this.FindCamera != null)
            {
                GridFindCameraArgs args = new GridFindCameraArgs(camera, logicalNumber);
                this.FindCamera(this, args);
                return args.FoundCamera;
            }

            return null;
        }

        /// <summary>
        /// Posting to the captured context lets the confirmation dialog appear after the current
        /// grid event returns; the swap only happens when the user answers OK.
        /// </summary>
        protected void AskToSwitchLogicalNumber(CameraData camera, CameraData otherCamera, int newValue)
        {
            this.context.Post(a =>
            {
                Logger.DebugFormat("start {0}-{1}", otherCamera.CameraName, newValue);
                if (Ixdalin.HostApplication.GuiHost.MessageBox.ShowQuestion(string.Format(Resource.LogicalNumberUsed, newValue, otherCamera.CameraName)) == DialogResult.OK)
                {
                    // Example: camera holds 5 and the user enters 7, which otherCamera holds.
                    // camera goes to 0, otherCamera takes 5, then camera takes 7, so the two never
                    // share a number in between.
                    int value = camera.Number;
                    camera.Number = 0;
                    otherCamera.Number = value;
                    camera.Number = newValue;

                    // Only rows found in the data source are refreshed, and the other camera's row
                    // and grid cell change only when both rows exist.
                    UltraDataRow cameraRow = this.FindRow(camera);
                    if (cameraRow != null)
                    {
                        cameraRow[ColNumber] = camera.Number;
                    }

                    UltraDataRow otherCameraRow = this.FindRow(otherCamera);
                    if (otherCameraRow != null && cameraRow != null)
                    {
                        // workaround to update GUI when system generated decoders are to be updated for assigned hardware
                        UltraGridRow otherGridRow = this.FindGridRow(otherCamera);
                        UltraGridCell cell = otherGridRow?.Cells[ColNumber];
                        if (cell != null)
                        {
                            // Ends an open edit on the other camera's number cell, applying it,
                            // before the row value is overwritten, so the new number written below
                            // is what the cell shows.
                            if (cell.IsInEditMode)
                            {
                                otherGridRow.Cells[ColNumber].EditorResolved.ExitEditMode(true, true);
                            }
                        }

                        otherCameraRow[ColNumber] = otherCamera.Number;
                        // Replays the first camera's change through OnAfterCellUpdate so the base
                        // class and any override see its new number.
                        this.OnAfterCellUpdate(ColNumber, camera.Number, cameraRow);
                    }
                }

                Logger.DebugFormat("end");
            }, null);
        }

        /// <summary>
        /// Linear scan of the data source rows using CameraData.Equals on each Tag; the first match
        /// wins, and null is returned when none matches.
        /// </summary>
        protected UltraDataRow FindRow(CameraData camera)
        {
            foreach (UltraDataRow row in this.DataSource.Rows)
            {
                if (camera.Equals(row.Tag))
                {
                    return row;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search over the grid's rows; each row's ListObject must be an UltraDataRow, or the
        /// cast throws.
        /// </summary>
        protected UltraGridRow FindGridRow(CameraData camera)
        {
            foreach (UltraGridRow row in this.DataGrid.Rows)
            {
                if (camera.Equals(((UltraDataRow)row.ListObject).Tag))
                {
                    return row;
                }
            }

            return null;
        }

        /// <summary>
        /// When set, both profile dropdowns end with a Browse entry; when null, only profile
        /// entries are listed.
        /// </summary>
        public IOnvifProfileRetriever OnvifProfileRetriever { get; set; }
        /// <summary>
        /// Keyed by camera id and live/recording; the camera-based dropdown rebuild both reads and
        /// writes it, so it must be set before that call.
        /// </summary>
        public IOnvifVideoProfilesDataCache OnvifVideoProfilesDataCache { get; set; }
        /// <summary>
        /// Null unless a derived view returns its grid; every method here that touches grid rows or
        /// ValueLists depends on that override.
        /// </summary>
        protected virtual UltraGrid DataGrid => null;

        /// <summary>
        /// Selects the first item whose DataValue equals profile, while a null profile selects the
        /// first item with a null DataValue. When nothing matches, SelectedIndex stays as it was.
        /// </summary>
        protected void SelectLiveOrRecordingProfileItem(OnvifProfileData profile, bool isLiveProfile)
        {
            ValueList valueList = isLiveProfile
                                      ? this.DataGrid.DisplayLayout.ValueLists[ColLiveProfile]
                                      : this.DataGrid.DisplayLayout.ValueLists[ColRecordingProfile];
            for (int i = 0; i < valueList.ValueListItems.Count; i++)
            {
                ValueListItem valueListItem = valueList.ValueListItems[i];
                if (profile == null)
                {
                    if (valueListItem.DataValue == null)
                    {
                        valueList.SelectedIndex = i;
                        break;
                    }
                }
                else if (valueListItem.DataValue != null
                         && ((OnvifProfileData)valueListItem.DataValue).Equals(profile))
                {
                    valueList.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Default list when there is no camera: Automatic, plus Browse when OnvifProfileRetriever
        /// is set.
        /// </summary>
        protected void RecreateLiveOrRecordingProfileDropDown(bool isLiveProfile)
        {
            ValueList list = isLiveProfile
                                 ? this.DataGrid.DisplayLayout.ValueLists[ColLiveProfile]
                                 : this.DataGrid.DisplayLayout.ValueLists[ColRecordingProfile];
            list.ValueListItems.Clear();

            if (isLiveProfile)
            {
                list.ValueListItems.Add(liveAutomaticProfile);
            }
            else
            {
                list.ValueListItems.Add(recordingAutomaticProfile);
            }

            if (this.OnvifProfileRetriever != null)
            {
                if (isLiveProfile)
                {
                    list.ValueListItems.Add(liveBrowseProfile);
                }
                else
                {
                    list.ValueListItems.Add(recordingBrowseProfile);
                }
            }
        }

        /// <summary>
        /// extract profile list from camera and recreate drop down
        /// </summary>
        protected void RecreateLiveOrRecordingProfileDropDown(CameraData camera, bool isLiveProfile)
        {
            // On a cache miss, starts a one-item list with the camera's current profile; otherwise
            // appends that profile if Contains (by Equals) does not find it. It then stores the
            // list and rebuilds. Example: cached [P1, P2] with current P3 becomes [P1, P2, P3]
            // before sorting.
            if (camera != null)
            {
                OnvifProfileData currentOnvifProfileData = isLiveProfile
                                                               ? camera.OnvifLiveProfile
                                                               : camera.OnvifRecordingProfile;
                if (!this.OnvifVideoProfilesDataCache.TryGetOnvifVideoProfiles(camera.DataObjectId, isLiveProfile, out var profileDataList))
                {
                    profileDataList = new List<OnvifProfileData> { currentOnvifProfileData };
                }
                else
                {
                    if (!profileDataList.Contains(currentOnvifProfileData))
                    {
                        profileDataList.Add(currentOnvifProfileData);
                    }
                }
                this.OnvifVideoProfilesDataCache.SetOnvifVideoProfiles(camera.DataObjectId, isLiveProfile, profileDataList);
                this.RecreateLiveOrRecordingProfileDropDown(profileDataList, isLiveProfile);
            }
            else
            {
                // A null camera falls back to the default Automatic and Browse list.
                this.RecreateLiveOrRecordingProfileDropDown(isLiveProfile);
            }
        }

        /// <summary>
        /// Used after browsing: the browser's list gets the camera's current profile if it is
        /// missing, then replaces the cache entry and fills the dropdown.
        /// </summary>
        private void RecreateLiveOrRecordingProfileDropDown(CameraData camera, List<OnvifProfileData> profileDataList, bool isLiveProfile)
        {
            OnvifProfileData currentOnvifProfileData = (isLiveProfile ? camera.OnvifLiveProfile : camera.OnvifRecordingProfile);
            if (!profileDataList.Contains(currentOnvifProfileData))
            {
                profileDataList.Add(currentOnvifProfileData);
            }
            this.OnvifVideoProfilesDataCache.SetOnvifVideoProfiles(camera.DataObjectId, isLiveProfile, profileDataList);
            this.RecreateLiveOrRecordingProfileDropDown(profileDataList, isLiveProfile);
        }

        private void RecreateLiveOrRecordingProfileDropDown(List<OnvifProfileData> profileDataList, bool isLiveProfile)
        {
           // Sorts the passed list in place with OnvifProfileData.CompareTo, so the caller's list
           // is reordered as well.
           Comparison<OnvifProfileData> comparePredicate = OnvifProfileData.CompareTo;
            profileDataList.Sort(comparePredicate);

            ValueList list = isLiveProfile
                                 ? this.DataGrid.DisplayLayout.ValueLists[ColLiveProfile]
                                 : this.DataGrid.DisplayLayout.ValueLists[ColRecordingProfile];
            list.ValueListItems.Clear();

            foreach (OnvifProfileData profileData in profileDataList)
            {
                // Only Normal and Automatic entries are shown, so any Browse entry in the list is
                // dropped and a single Browse item is appended last when a retriever exists.
                // Example: [Browse, P1, Automatic] shows P1 and Automatic in sorted order, then
                // Browse.
                if (profileData.TokenKind == OnvifProfileDataEnum.Normal || profileData.TokenKind == OnvifProfileDataEnum.Automatic)
                {
                    list.ValueListItems.Add(profileData);
                }
            }

            OnvifProfileData browseData = isLiveProfile ? liveBrowseProfile : recordingBrowseProfile;
            if (this.OnvifProfileRetriever != null)
            {
                list.ValueListItems.Add(browseData);
            }
        }

        /// <summary>
        /// Nothing happens when the new value equals OriginalValue. Choosing Browse opens the modal
        /// browser: OK reports the chosen profile, while Cancel keeps the old one. In both cases
        /// the row gets the final value and the dropdown is rebuilt from the browser's list. Any
        /// other choice is reported directly.
        /// </summary>
        protected void ChangeLiveOrRecordingProfile(CellEventArgs e, object cellValue, bool isLiveProfile)
        {
            UltraDataRow row = e.Cell.GetDataRow();
            CameraData camera = (CameraData)row.Tag;
            OnvifProfileData newProfile = (OnvifProfileData)cellValue;
            OnvifProfileData oldProfile = (OnvifProfileData)e.Cell.OriginalValue;

            string cellKey = isLiveProfile ? ColLiveProfile : ColRecordingProfile;
            if (!newProfile.Equals(oldProfile))
            {
                if (newProfile.TokenKind == OnvifProfileDataEnum.Browse)
                {
                    // open browse wizard and set new selected profile
                    using (OnvifProfileBrowser onvifProfileBrowser = this.BrowseForOnvifProfileTokens(camera))
                    {
                        OnvifProfileData finalValue;
                        if (onvifProfileBrowser.DialogResult == DialogResult.OK)
                        {
                            finalValue = onvifProfileBrowser.SelectedProfile;
                            // Reported under the cell's column key; only the recording column
                            // raises RecordingProfileChanged.
                            this.OnAfterCellUpdate(e.Cell.Column.Key, finalValue, row);
                        }
                        else
                        {
                            finalValue = oldProfile;
                        }

                        if (e.Cell.EditorResolved.IsInEditMode)
                        {
                            // Leaves edit mode without applying the pending Browse entry, so the
                            // assignment below decides the cell's value.
                            e.Cell.EditorResolved.ExitEditMode(true, false);
                        }

                        row[cellKey] = finalValue;

                        this.RecreateLiveOrRecordingProfileDropDown(camera, onvifProfileBrowser.ProfileDataList, isLiveProfile);
                    }
                }
                else
                {
                    this.OnAfterCellUpdate(e.Cell.Column.Key, newProfile, row);
                }
            }
        }

        private OnvifProfileBrowser BrowseForOnvifProfileTokens(CameraData camera)
        {
            // Shows the dialog modally with this view as owner and returns it undisposed;
            // ShowDialog does not dispose a form, so the caller reads DialogResult,
            // SelectedProfile and ProfileDataList before disposing it.
            OnvifProfileBrowser profileBrowser = new OnvifProfileBrowser(this.OnvifProfileRetriever, camera)
                                                     {
                                                         Text = string.Format(Resource.OnvifBrowseTitle, camera.CameraName)
                                                     };
            profileBrowser.ShowDialog(this);
            return profileBrowser;
        }

        /// <summary>
        /// Returns null outside any column. rowSelectable becomes true when at least one row's cell
        /// in the clicked profile column allows editing, and it enables every item. Any other
        /// column gets a menu holding only the leading separator.
        /// </summary>
        public ContextMenu BuildGridContextMenu(GridContext ctx)
        {
            if (ctx.Column == null) return null;

            bool isLiveProfile = ctx.Column.Key == ColLiveProfile;
            bool isRecordingProfile = ctx.Column.Key == ColRecordingProfile;

            bool rowSelectable = false;
            foreach (UltraGridRow row in this.DataGrid.Rows)
            {
                if (isLiveProfile)
                {
                    rowSelectable |= row.Cells[ColLiveProfile].Activation == Activation.AllowEdit;
                }

                if (isRecordingProfile)
                {
                    rowSelectable |= row.Cells[ColRecordingProfile].Activation == Activation.AllowEdit;
                }
            }

            ContextMenu cm = new ContextMenu();
            cm.MenuItems.Add("-");
            if (isLiveProfile)
            {
                // Each handler is bound to one column: live items pass live true and recording
                // false, and recording items pass the reverse.
                var menuItem1 = new MenuItem(Resource.OnvifSetAutomaticAll, (sender, eventArgs) => this.OnSetAutomaticAll(sender, eventArgs, true, isRecordingProfile)) { Enabled = rowSelectable };
                cm.MenuItems.Add(menuItem1);
            }
            if (isRecordingProfile)
            {
                var menuItemRecord = new MenuItem(Resource.OnvifSetAutomaticAllRecording, (sender, eventArgs) => this.OnSetAutomaticAll(sender, eventArgs, isLiveProfile, true)) { Enabled = rowSelectable };
                cm.MenuItems.Add(menuItemRecord);
            }
            
            if (isLiveProfile)
            {
                var menuItem2 = new MenuItem(Resource.OnvifSetAutomaticSelected, (sender, eventArgs) => this.OnSetAutomaticSelected(sender, eventArgs, true, isRecordingProfile)) { Enabled = rowSelectable };
                cm.MenuItems.Add(menuItem2);
            }
            if (isRecordingProfile)
            {
                var menuItem2Record = new MenuItem(Resource.OnvifSetAutomaticSelectedRecording, (sender, eventArgs) => this.OnSetAutomaticSelected(sender, eventArgs, isLiveProfile, true)) { Enabled = rowSelectable };
                cm.MenuItems.Add(menuItem2Record);
            }
            return cm;
        }

        /// <summary>
        /// Sets Automatic on every grid row.
        /// </summary>
        private void OnSetAutomaticAll(object sender, EventArgs e, bool isLiveProfile, bool isRecordingProfile)
        {
            foreach (UltraGridRow row in this.DataGrid.Rows)
            {
                SetAutomatic(row, isLiveProfile, isRecordingProfile);
            }
        }

        /// <summary>
        /// Sets Automatic only on the selected rows.
        /// </summary>
        private void OnSetAutomaticSelected(object sender, EventArgs e, bool isLiveProfile, bool isRecordingProfile)
        {
            foreach (UltraGridRow row in this.DataGrid.Selected.Rows)
            {
                SetAutomatic(row, isLiveProfile, isRecordingProfile);
            }
        }

        /// <summary>
        /// Picks the cell for the given flag; if both flags are set, the recording cell wins. Only
        /// Disabled cells are skipped, so read-only cells still get the value.
        /// </summary>
        private void SetAutomatic(UltraGridRow row, bool isLiveProfile, bool isRecordingProfile)
        {
            UltraGridCell cell = null;
            if (isLiveProfile)
            {
                cell = row.Cells[ColLiveProfile];
            }

            if (isRecordingProfile)
            {
                cell = row.Cells[ColRecordingProfile];
            }

            if (cell == null)
            {
                return;
            }

            if (cell.Activation != Activation.Disabled)
            {
                // Each cell gets its own new Automatic instance, which is written to the grid and
                // then passed through OnAfterCellUpdate so a recording change raises
                // RecordingProfileChanged.
                OnvifProfileData value = new OnvifProfileData(OnvifProfileDataEnum.Automatic);
                cell.Value = value;
                UltraDataRow dataRow = row.ListObject as UltraDataRow;

                if (isLiveProfile)
                {
                    this.OnAfterCellUpdate(ColLiveProfile, value, dataRow);
                }

                if (isRecordingProfile)
                {
                    this.OnAfterCellUpdate(ColRecordingProfile, value, dataRow);
                }
            }
        }
    }
}
