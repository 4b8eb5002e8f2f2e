using System;
using ObjectRepository.Vms;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.EventTree;

#nullable disable
namespace Ixdalin.Vms.Config.Structure.MalfunctionRelay;

internal class EventsSelectionControl : System.Windows.Forms.UserControl
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private Infragistics.Win.UltraWinTree.UltraTree eventGuiTree;

    public IEventManager EventManager { get; set; }

    public MalfunctionRelayEventsController MalfunctionRelayEventsController { get; set; }

    public EventsSelectionControl()
    {
        InitializeComponent();
    }

    #region Event Handler

    private void OnEventsSelectionControlLoad(object sender, EventArgs e)
    {
        if (DesignMode)
        {
            return;
        }

        var eventTreeBuilder = new EventsAndCompoundDevicesTreeBuilder(ObjectRepositoryAccess.Latest, EventManager.DeviceTypes);
        var eventTreeController = new EventTreeController(eventGuiTree, ObjectRepositoryAccess.Latest, eventTreeBuilder, null, new EventTreeImageProvider());
        var ultraTreeController = eventTreeController.UltraTreeController;

        ultraTreeController.ImageProvider = new MalfunctionRelayEventTreeImageProvider();
        ultraTreeController.CheckStateProvider = new MalfunctionRelayEventsCheckStateProvider(ultraTreeController.ChildrenProvider, MalfunctionRelayEventsController);

        var checkStateConsumer = new MalfunctionRelayEventsCheckStateConsumer(ultraTreeController.ChildrenProvider, MalfunctionRelayEventsController);
        checkStateConsumer.NotifyCheckStateChanged += (o, args) => ultraTreeController.Update();
        ultraTreeController.CheckStateConsumer = checkStateConsumer;

        ultraTreeController.Update();
        //Tree must have nodes, so initial setting expanded will not throw exception
        if (eventGuiTree.Nodes.Count != 0)
        {
            eventGuiTree.Nodes[0].Expanded = true;
        }
    }

    #endregion

    #region Disposing

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventsSelectionControl));
        Infragistics.Win.UltraWinTree.Override Override1 = new Infragistics.Win.UltraWinTree.Override();
        eventGuiTree = new Infragistics.Win.UltraWinTree.UltraTree();
        ((System.ComponentModel.ISupportInitialize)(eventGuiTree)).BeginInit();
        this.SuspendLayout();
        // 
        // eventGuiTree
        // 
        resources.ApplyResources(eventGuiTree, "eventGuiTree");
        eventGuiTree.HideSelection = false;
        eventGuiTree.LeftImagesSize = new System.Drawing.Size(24, 24);
        eventGuiTree.Name = "eventGuiTree";
        Override1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
        eventGuiTree.Override = Override1;
        // 
        // EventsSelectionControl
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(eventGuiTree);
        this.Name = "EventsSelectionControl";
        this.Load += OnEventsSelectionControlLoad;
        ((System.ComponentModel.ISupportInitialize)(eventGuiTree)).EndInit();
        this.ResumeLayout(false);
    }

    #endregion
}
