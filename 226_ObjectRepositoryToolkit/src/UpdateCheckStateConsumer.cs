using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;

namespace ObjectRepository.Toolkit {

  /// <summary>
  /// Provides check state to inner consumer and updates
  /// tree controller afterwards.
  /// </summary>
  public class UpdateCheckStateConsumer : CheckStateConsumer {
    #region fields
    /// <summary>
    /// Stored as UltraTreeController but cast to GuiTreeController on every check-state change, so
    /// the instance passed in must also be a GuiTreeController.
    /// </summary>
    UltraTreeController treeController;
    readonly CheckStateConsumer innerConsumer;
    #endregion

    #region constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public UpdateCheckStateConsumer(UltraTreeController treeController, CheckStateConsumer innerConsumer) {
      this.treeController = treeController;
      this.innerConsumer  = innerConsumer;
    }
    #endregion

    /// <summary>
    /// The inner consumer
    /// </summary>
    public CheckStateConsumer InnerConsumer {
      get {
        return innerConsumer;
      }
    }

    /// <summary>
    /// Notifies the consumer about the current check state.
    /// </summary>
    void CheckStateConsumer.CheckState(Object tag, CheckState arg) {
      // The inner consumer runs first so the tree refresh shows the new state; if it throws, the
      // tree is not updated.
      innerConsumer.CheckState(tag, arg);
      treeController.Update();
    }
  }
}
