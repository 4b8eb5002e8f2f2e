/*
 * Shows or hides a status label and an activity indicator together, to signal that work is in
 * progress.
 */
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.OpClient.RefImage.View;
using Infragistics.Win.UltraActivityIndicator;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Imp
{
  /// <summary>
  /// Simple implementation of <see cref="IFeedbackProvider"/> by setting visibility of a text and a progress bar.
  /// </summary>
  internal class StatusFeedbackControl : IFeedbackProvider
  {
    public StatusFeedbackControl(System.Windows.Forms.Label text, UltraActivityIndicator progressBar)
    {
      _text = text;
      _progressBar = progressBar;
      // Starts hidden, so nothing shows until feedback is activated.
      SetVisibility(false);
    }

    private void SetVisibility(bool visible)
    {
      _text.Visible = visible;
      _progressBar.Visible = visible;
      // Animation follows visibility, so a hidden indicator does not keep animating.
      _progressBar.AnimationEnabled = visible;
    }

    // IFeedbackProvider impl
    void IFeedbackProvider.ActivateFeedback(string messageText)
    {
      // The text is set before the controls become visible, so the previous message does not
      // appear with the new state.
      _text.Text = messageText;
      SetVisibility(true);
    }

    // IFeedbackProvider impl
    void IFeedbackProvider.DeactivateFeedback()
    {
      SetVisibility(false);
    }

    private System.Windows.Forms.Label _text;
    private UltraActivityIndicator _progressBar;
  }
}
