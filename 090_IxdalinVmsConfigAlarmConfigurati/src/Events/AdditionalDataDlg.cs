using System.Windows.Forms;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;

namespace Ixdalin.Vms.Config.AlarmConfiguration.Events
{
    /// <summary>Chooses the cameras whose additional data are recorded with an event; OK writes the choice into the model.</summary>
    internal class AdditionalDataDlg : Form
    {
        private readonly AdditionalDataModel model;
        private readonly CheckedListBox cameraList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public AdditionalDataDlg(AdditionalDataModel model)
        {
            this.model = model;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            ok.Click += this.OnOk;
            this.Controls.Add(this.cameraList);
            this.Controls.Add(ok);
            this.AcceptButton = ok;
            foreach (var item in model.GetDataItems())
            {
                this.cameraList.Items.Add(item.CameraNumber, item.AdditionalDataRecording);
            }
        }

        private void OnOk(object sender, System.EventArgs e)
        {
            var items = this.model.GetDataItems();
            for (int i = 0; i < items.Count; i++)
            {
                bool recording = this.cameraList.GetItemChecked(i);
                if (items[i].AdditionalDataRecording != recording)
                {
                    items[i].AdditionalDataRecording = recording;
                    items[i].MarkDirty();
                }
            }
        }
    }
}
