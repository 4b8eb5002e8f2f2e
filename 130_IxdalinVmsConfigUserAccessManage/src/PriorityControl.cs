/*
 * Lets the user set one priority value through a track bar and a numeric editor that mirror each
 * other, and stores it in an integer property of the directive object attached to a user group.
 * The caller supplies the group with SetUserGroupObject and the property name through the
 * constructor or PropertyName, then calls UpdateTrackbarProperty to load the stored value. Moving
 * the track bar copies its value into the editor and writes it back by reflection. Each read or
 * write first fetches the latest copy of the group from the repository, then the first directive
 * whose Target is that group.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Controls;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Vms;
using DataObject = ObjectRepository.DataObject;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal class PriorityControl : UserControl
    {
        /// <summary>
        /// Only its object id is used, to look up the newest repository copy before each read or
        /// write.
        /// </summary>
        private UserGroupBaseDataObject userGroup;
        private UltraLabel ultraLabel1;
        private TrackBarControl trackBarControlPriority;
        private UltraGroupBox ultraGroupBox1;
        private UltraNumericEditor ultraNumericEditorPriorityValue;
        private Container components;
        /// <summary>
        /// Names the directive property to read and write; while it is empty the control neither
        /// loads nor stores values.
        /// </summary>
        private string propertyName = "";

        public PriorityControl(string name)
        {
            Init(name);
        }

        public PriorityControl()
        {
            Init(string.Empty);
        }

        /// <summary>
        /// Shared by both constructors; the transparent back colour works only because the style
        /// flag is set first.
        /// </summary>
        private void Init(string name)
        {
            this.InitializeComponent();
            this.propertyName = name;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }

        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriorityControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.trackBarControlPriority = new Ixdalin.Controls.TrackBarControl();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraNumericEditorPriorityValue = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorPriorityValue)).BeginInit();
            this.SuspendLayout();
            // trackBarControlPriority
            this.trackBarControlPriority.BackColor = System.Drawing.Color.Transparent;
            this.trackBarControlPriority.BarColor = System.Drawing.SystemColors.ScrollBar;
            this.trackBarControlPriority.BarWidth = 5;
            this.trackBarControlPriority.ForeColor = System.Drawing.Color.Black;
            this.trackBarControlPriority.HueShift = 0F;
            resources.ApplyResources(this.trackBarControlPriority, "trackBarControlPriority");
            this.trackBarControlPriority.Maximum = 100;
            this.trackBarControlPriority.Minimum = 1;
            this.trackBarControlPriority.Name = "trackBarControlPriority";
            this.trackBarControlPriority.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarControlPriority.TickColor = System.Drawing.Color.Black;
            this.trackBarControlPriority.TickFrequency = 10;
            this.trackBarControlPriority.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trackBarControlPriority.Value = 1;
            this.trackBarControlPriority.ValueChanged += new System.EventHandler(this.trackBarControlPriority_ValueChanged);
            // ultraLabel1
            appearance1.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance1, "appearance1");
            this.ultraLabel1.Appearance = appearance1;
            this.ultraLabel1.BackColorInternal = System.Drawing.Color.Transparent;
            this.ultraLabel1.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraLabel1.BorderStyleOuter = Infragistics.Win.UIElementBorderStyle.None;
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            // ultraGroupBox1
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ultraGroupBox1.Appearance = appearance2;
            this.ultraGroupBox1.BackColorInternal = System.Drawing.Color.Transparent;
            this.ultraGroupBox1.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RaisedDark;
            this.ultraGroupBox1.Controls.Add(this.ultraNumericEditorPriorityValue);
            resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            // ultraNumericEditorPriorityValue
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            appearance3.BackColor2 = System.Drawing.SystemColors.Window;
            this.ultraNumericEditorPriorityValue.Appearance = appearance3;
            this.ultraNumericEditorPriorityValue.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.ultraNumericEditorPriorityValue, "ultraNumericEditorPriorityValue");
            this.ultraNumericEditorPriorityValue.MaskInput = "nnn";
            this.ultraNumericEditorPriorityValue.MaxValue = 100;
            this.ultraNumericEditorPriorityValue.MinValue = 0;
            this.ultraNumericEditorPriorityValue.Name = "ultraNumericEditorPriorityValue";
            this.ultraNumericEditorPriorityValue.NullText = "0";
            this.ultraNumericEditorPriorityValue.PromptChar = ' ';
            this.ultraNumericEditorPriorityValue.ValueChanged += new System.EventHandler(this.ultraNumericEditorPriorityValue_ValueChanged);
            // PriorityControl
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.trackBarControlPriority);
            this.Controls.Add(this.ultraGroupBox1);
            this.ForeColor = System.Drawing.Color.Red;
            this.Name = "PriorityControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.ultraGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorPriorityValue)).EndInit();
            this.ResumeLayout(false);

        }

        public void UpdateTrackbarProperty()
        {
            if (propertyName != "" && userGroup != null)
            {
                UserGroupDirectiveObject userDirective = GetUserGroupDirectives(userGroup);
                if (userDirective != null)
                {
                    // The property must be a public int with a getter on the directive's runtime
                    // type, because the result is cast straight to int.
                    var getMethodInfo = GetGetMethodInfo(userDirective, propertyName);
                    int value = (int)getMethodInfo.Invoke(userDirective, null);
                    ultraNumericEditorPriorityValue.Value = value;
                    // Detaching the handler keeps this assignment from calling
                    // PriorityValueChanged, which would write the just-loaded value back to the
                    // directive.
                    this.trackBarControlPriority.ValueChanged -= new System.EventHandler(this.trackBarControlPriority_ValueChanged);
                    this.trackBarControlPriority.Value = value;
                    this.trackBarControlPriority.ValueChanged += new System.EventHandler(this.trackBarControlPriority_ValueChanged);
                }
            }
        }

        public void SetUserGroupObject(UserGroupBaseDataObject user)
        {
            userGroup = user;
        }
        private void PriorityValueChanged()
        {
            // The editor is updated before the write, and the value written is read back from the
            // editor.
            ultraNumericEditorPriorityValue.Value = trackBarControlPriority.Value;
            if (propertyName != "" && userGroup != null)
            {
                UserGroupDirectiveObject userDirective = GetUserGroupDirectives(userGroup);
                if(userDirective != null)
                {
                    var setMethodInfo = GetSetMethodInfo(userDirective, propertyName);
                    int value = Convert.ToInt32(ultraNumericEditorPriorityValue.Value);
                    setMethodInfo.Invoke(userDirective, new object[] { value });
                }
                
            }
        }
        private UserGroupDirectiveObject GetUserGroupDirectives(UserGroupBaseDataObject userGroup)
        {
            // The stored group may be an older copy, so it is looked up again by id; if no object
            // with that id remains, nothing is read or written.
            UserGroupBaseDataObject latestUserGroup = ObjectRepositoryAccess.Latest.GetObjectById(DataObject.GetObjectId(userGroup)) as UserGroupBaseDataObject;
            if(latestUserGroup == null)
            {
                return null;
            }
            // Only the first directive matching the group is used, and it may be null.
            UserGroupDirectiveObject userDirective = ObjectRepositoryAccess.Latest[typeof(UserGroupDirectiveObject)].Filter("Target", latestUserGroup).GetFirst() as UserGroupDirectiveObject;

            return userDirective;
        }

        private System.Reflection.MethodInfo GetGetMethodInfo(UserGroupDirectiveObject userDirective, string propertyName)
        {
            Type type = userDirective.GetType();
            var property = type.GetProperty(propertyName);
            return property.GetGetMethod();
        }
        private System.Reflection.MethodInfo GetSetMethodInfo(UserGroupDirectiveObject userDirective, string propertyName)
        {
            Type type = userDirective.GetType();
            var property = type.GetProperty(propertyName);
            return property.GetSetMethod();
        }

        private void trackBarControlPriority_ValueChanged(object sender, EventArgs e)
        {
            PriorityValueChanged();
        }

        private void ultraNumericEditorPriorityValue_ValueChanged(object sender, EventArgs e)
        {
            // A cleared editor holds null or DBNull; returning early keeps the int cast below from
            // failing and leaves the track bar as it was.
            if (ultraNumericEditorPriorityValue.Value == null || ultraNumericEditorPriorityValue.Value is DBNull)
            {
                return;
            }
            // Setting the track bar raises its ValueChanged, so typed values also reach the
            // directive through PriorityValueChanged.
            trackBarControlPriority.Value = (int)ultraNumericEditorPriorityValue.Value;
        }
    }
}
