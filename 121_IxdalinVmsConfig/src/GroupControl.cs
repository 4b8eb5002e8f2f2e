/*
 * Edits the name of one recording-quality group or platform inside the profile dialog. SetData
 * binds the control to a quality object and clears the change flag. Typing is clipped to the
 * object's length limit. Validation trims the name and checks it through UniqueNameChecker, and a
 * validated edit marks the control dirty and raises NameChanged. SaveCurrentData copies the name
 * back only when dirty, so the owner must call it before rebinding or closing.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Config
{
    public class GroupControl : UserControl
    {
        /// <summary>
        /// Set by each validated edit and cleared by SetData; while it is false, SaveCurrentData
        /// writes nothing.
        /// </summary>
        private bool somethingChanged;
        private IRecordingQualityData quality;
        private IContainer components;
        private Infragistics.Win.Misc.UltraGroupBox mainSettingGroupBox;
        private Label description;
        private Label label2;
        private TextBox textName;

        public GroupControl()
        {
            // Accepts every name until the owner assigns a real check.
            UniqueNameChecker = (quality, name) => { return true; };
            InitializeComponent();
            TextBoxHelper.SetInvalidCharacters(textName, "$", Resource.ProfileForbiddenCharacters, default(AllowedCharSet));
       }

        internal System.Func<IRecordingQualityData, string, bool> UniqueNameChecker
        {
            get;
            set;
        }

        public void SetDescriptionText(string descriptionText)
        {
            description.Text = descriptionText;
        }

        internal void SetData(RecordingQualityGroup qualityGroup)
        {
            quality = qualityGroup;
            SetDescriptionText(Resource.DescriptionQualityGroup);
            textName.Text = qualityGroup.Name;
            // Predefined groups keep their name, so the box is disabled for them.
            textName.Enabled = !qualityGroup.IsPredefined;
            somethingChanged = false;
        }

        internal void SetData(RecordingQualityPlatform qualityPlatform)
        {
            quality = qualityPlatform;
            SetDescriptionText(Resource.DescriptionQualityPlatform);
            textName.Text = qualityPlatform.Name;
            textName.Enabled = false;
            somethingChanged = false;
        }


        public void SaveCurrentData()
        {
            if (somethingChanged)
            {
                quality.SomethingChanged = true;

                quality.Name = textName.Text;
            }
        }


        private void TextNameValidated(object sender, System.EventArgs e)
        {
            somethingChanged = true;

            OnNameChanged(textName.Text);
        }

        internal event System.EventHandler<NameChangedArgs> NameChanged;

        private void OnNameChanged(string treeName)
        {
            if (NameChanged != null)
            {
                // The bound quality object is the sender rather than this control, so listeners
                // can match it against tree node tags.
                NameChanged(quality, new NameChangedArgs(treeName));
            }
        }

        private void TextNameValidating(object sender, CancelEventArgs e)
        {
            // Trailing spaces are dropped before the checks, so "Main  " is tested and stored as
            // "Main". Keeping the current name skips the uniqueness check.
            string resultName = textName.Text.TrimEnd(' ');

            if (quality.Name != resultName && !UniqueNameChecker(quality, resultName))
            {
                // Cancelling keeps focus in the box. The text reverts to the stored name, and the
                // message is queued with BeginInvoke instead of being shown inside the handler.
                e.Cancel = true;
                textName.Text = quality.Name;
                GuiHost.MessageBox.BeginInvokeShowInformation(Resource.NameAlreadyInUse);
                return;
            }

            if (quality.ExceedsTextLengthLimit(resultName, out _))
            {
                // An over-long name cancels without reverting, so the user can shorten it.
                e.Cancel = true;
                return;
            }

            textName.Text = resultName;
        }

        private void OnTextChanged(object sender, System.EventArgs e)
        {
            int textLengthLimit;
            // Cuts the text to the limit the object reports. For example, with a limit of 40, a
            // 45-character entry keeps its first 40 characters.
            if (quality.ExceedsTextLengthLimit(textName.Text, out textLengthLimit))
            {
                TextBoxHelper.ShowBalloon(textName, Resource.TooManyCharacters);
                TextBoxHelper.ReplaceText(textName, textName.Text.Substring(0, textLengthLimit));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupControl));
            this.mainSettingGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.description = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textName = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.mainSettingGroupBox)).BeginInit();
            this.mainSettingGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainSettingGroupBox
            // 
            this.mainSettingGroupBox.Controls.Add(this.description);
            this.mainSettingGroupBox.Controls.Add(this.label2);
            this.mainSettingGroupBox.Controls.Add(this.textName);
            resources.ApplyResources(this.mainSettingGroupBox, "mainSettingGroupBox");
            this.mainSettingGroupBox.Name = "mainSettingGroupBox";
            // 
            // description
            // 
            resources.ApplyResources(this.description, "description");
            this.description.Name = "description";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textName
            // 
            resources.ApplyResources(this.textName, "textName");
            this.textName.Name = "textName";
            this.textName.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.textName.Validating += new System.ComponentModel.CancelEventHandler(this.TextNameValidating);
            this.textName.Validated += new System.EventHandler(this.TextNameValidated);
            // 
            // GroupControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainSettingGroupBox);
            this.Name = "GroupControl";
            ((System.ComponentModel.ISupportInitialize)(this.mainSettingGroupBox)).EndInit();
            this.mainSettingGroupBox.ResumeLayout(false);
            this.mainSettingGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
