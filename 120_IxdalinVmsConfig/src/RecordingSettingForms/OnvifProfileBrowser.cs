/*
 * Shows a dialog that asks the profile retriever for one camera's ONVIF profiles when the form
 * loads, and lists them as they arrive. The handler is subscribed in OnLoad and removed in
 * OnFormClosed, so events reach the form only while it is open. Events for other cameras are
 * ignored, and the list is refilled on the UI thread. Callers read ProfileDataList or
 * SelectedProfile once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Vms.Config.Controls;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    /// <summary>Reads a camera's ONVIF profiles (through the page's profile retriever) and lets one be chosen.</summary>
    internal class OnvifProfileBrowser : Form
    {
        private readonly IOnvifProfileRetriever retriever;
        private readonly CameraData camera;
        private readonly ListBox profiles = new ListBox { Dock = DockStyle.Fill };
        private readonly Label status = new Label { Dock = DockStyle.Top };

        public OnvifProfileBrowser(IOnvifProfileRetriever retriever, CameraData camera)
        {
            this.retriever = retriever;
            this.camera = camera;
            Controls.Add(profiles);
            Controls.Add(status);
            DialogLayout.AddButtons(this);
            // Starts empty so ProfileDataList is never null, even with no retriever or before any
            // event.
            ProfileDataList = new List<OnvifProfileData>();
        }

        /// <summary>The profiles read from the camera.</summary>
        public List<OnvifProfileData> ProfileDataList { get; private set; }

        /// <summary>
        /// Null when nothing is chosen, because the list box only ever holds OnvifProfileData
        /// items.
        /// </summary>
        public OnvifProfileData SelectedProfile => profiles.SelectedItem as OnvifProfileData;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (retriever != null)
            {
                retriever.ProfileTokenDataAvailable += OnProfilesAvailable;
                retriever.Start(camera);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (retriever != null)
            {
                retriever.ProfileTokenDataAvailable -= OnProfilesAvailable;
            }

            base.OnFormClosed(e);
        }

        private void OnProfilesAvailable(object sender, OnvifProfileEventArg e)
        {
            // Results for any other camera are skipped, so one retriever can serve several
            // requests.
            if (e.Camera != camera)
            {
                return;
            }

            // BeginInvoke moves the update onto the form's thread without blocking the caller that
            // raised the event.
            BeginInvoke(() =>
            {
                status.Text = e.Error;
                // A null profile list becomes an empty one, so the list box is cleared and only
                // the error text is shown.
                ProfileDataList = e.Profiles ?? new List<OnvifProfileData>();
                profiles.Items.Clear();
                profiles.Items.AddRange(ProfileDataList.ToArray());
            });
        }
    }
}
