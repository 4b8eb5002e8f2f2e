/*
 * Shows a modal dialog that lists the scriptlets of the broker's client-type scripts and returns
 * the user's picks as ScriptletObject instances. The constructor stores the broker and then fills
 * the list. The Manage button opens the script editor and rebuilds the list once that call
 * returns. Callers read SelectedItems after the dialog closes with OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.ConfigClient.Common;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Frontend.Shared.StructuralTree.Support;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Toolkit;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Config.Structure
{
  public class ClientScriptSelectDlg : Form
  {
    private System.Windows.Forms.Label    label1;
    private Infragistics.Win.Misc.UltraButton okBtn;
    private Infragistics.Win.Misc.UltraButton cancelBtn;
    private System.Windows.Forms.ListView clientScriptList         = null;
    private Infragistics.Win.Misc.UltraButton btnManage            = null;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container   components           = null;
    /// <summary>
    /// Source of the ScriptObject instances. It is assigned before the list is first filled.
    /// </summary>
    private ObjectBroker                       broker               = null;

    public ClientScriptSelectDlg( ObjectBroker broker )
      : base()
    {
      this.broker = broker;
      InitializeComponent();
      // This call must come after InitializeComponent, which creates the list view it fills.
      UpdateClientScriptList();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        if ( components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Vom Windows Form Designer generierter Code

    /// <summary>
    /// Die Mehode  InitializeComponent. 
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientScriptSelectDlg));
      this.clientScriptList = new System.Windows.Forms.ListView();
      this.label1 = new System.Windows.Forms.Label();
      this.okBtn = new Infragistics.Win.Misc.UltraButton();
      this.cancelBtn = new Infragistics.Win.Misc.UltraButton();
      this.btnManage = new Infragistics.Win.Misc.UltraButton();
      this.SuspendLayout();
      // 
      // clientScriptList
      // 
      resources.ApplyResources(this.clientScriptList, "clientScriptList");
      this.clientScriptList.Name = "clientScriptList";
      this.clientScriptList.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.clientScriptList.UseCompatibleStateImageBehavior = false;
      this.clientScriptList.View = System.Windows.Forms.View.List;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // okBtn
      // 
      resources.ApplyResources(this.okBtn, "okBtn");
      this.okBtn.Name = "okBtn";
      this.okBtn.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
      this.okBtn.Click += new System.EventHandler(this.OnOk);
      // 
      // cancelBtn
      // 
      this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.cancelBtn, "cancelBtn");
      this.cancelBtn.Name = "cancelBtn";
      this.cancelBtn.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
      // 
      // btnManage
      // 
      resources.ApplyResources(this.btnManage, "btnManage");
      this.btnManage.Name = "btnManage";
      this.btnManage.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
      this.btnManage.Click += new System.EventHandler(this.OnManageButtonClick);
      // 
      // ClientScriptSelectDlg
      // 
      this.AcceptButton = this.okBtn;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.cancelBtn;
      this.Controls.Add(this.btnManage);
      this.Controls.Add(this.okBtn);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.clientScriptList);
      this.Controls.Add(this.cancelBtn);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ClientScriptSelectDlg";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);

    }
    #endregion

    public ScriptletObject[] SelectedItems
    {
      get
      {
        ArrayList result = new ArrayList();
        foreach ( ListViewItem item in clientScriptList.SelectedItems )
        {
          result.Add( item.Tag );
        }
        // Each Tag holds the scriptlet stored in UpdateClientScriptList, so the typed array
        // conversion holds. With nothing selected, this returns an empty array.
        return result.ToArray( typeof ( ScriptletObject ) ) as ScriptletObject[];
      }
    }

    private void OnOk( object sender, EventArgs e )
    {
      DialogResult = System.Windows.Forms.DialogResult.OK;
      Close();
    }

    private void OnManageButtonClick( object sender, EventArgs e )
    {
      Ixdalin.Vms.Config.ScriptEditor.ScriptEditorStarter.ShowScriptEditor( broker, this );
      // The list is refilled after the editor call so that scripts changed there can appear.
      UpdateClientScriptList();
    }

    private void UpdateClientScriptList()
    {
      // Clearing drops any earlier selection, so picks made before Manage are lost.
      clientScriptList.Clear();
      foreach ( ScriptObject script in broker[typeof( ScriptObject ) ] )
      {
        // Only client scripts contribute scriptlets. Other script types never appear.
        if ( script.ScriptType == Ixdalin.Vms.Core.ScriptType.ClientScript )
        {
          foreach ( ScriptletObject scriptlet in script.Scriptlets )
          {
            // The list sorts ascending by display name. The Tag keeps the scriptlet itself for
            // SelectedItems.
            ListViewItem listItem = clientScriptList.Items.Add( scriptlet.DisplayName );
            listItem.Tag = scriptlet;
          }
        }
      }
    }
  }
}
