/*
 * Edits one recording-quality profile in place. SetQualityData fills the paired track bars and
 * numeric boxes, the check boxes and the drop-downs from a RecordingQualityData, then clears the
 * change flag. Every edit handler sets that flag again, and SaveCurrentQualityData copies the
 * control values back into the same object only when it is set. Each track bar and numeric box
 * mirror one another through their handlers. Name edits are trimmed and checked for emptiness,
 * uniqueness and length before NameChanged is raised. SetQualityData has to run before saving or
 * editing the name, because those paths dereference the loaded profile.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    public partial class ProfileControl : UserControl
    {
        /// <summary>
        /// Profile currently shown. It stays null until SetQualityData runs. SaveCurrentQualityData
        /// writes into this same object rather than into a copy.
        /// </summary>
        private RecordingQualityData recordingQuality;
        /// <summary>
        /// Set by every edit handler and cleared as the last step of SetQualityData. It decides
        /// whether SaveCurrentQualityData writes anything.
        /// </summary>
        private bool somethingChanged = false;
        /// <summary>
        /// Non-null only while the invalid-character filter is installed on textName, that is, for
        /// root-element profiles. It is kept so the filter can be removed again when a non-root
        /// profile is loaded.
        /// </summary>
        private InvalidCharactersTextBoxHelper textBoxHelper;

        public ProfileControl()
        {
            // The default checker accepts every name, so duplicates are rejected only after the
            // owner assigns a real checker.
            UniqueNameChecker = (profile, name) => true;

            // Must run first, because the drop-down initialisers below fill combo boxes that
            // InitializeComponent creates.
            InitializeComponent();
            InitGopStructureDropDown();
            InitBitrateOptimizationDropDown();

            AreaServiceAccessor.SetArea(Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.RecordingProfiles, groupIframeDistance, groupIframeQuality);
        }

        /// <summary>
        /// Called from TextNameValidating with the loaded profile and the trimmed proposed name.
        /// Returning false rejects the name and restores the stored one.
        /// </summary>
        internal Func<IRecordingQualityData, string, bool> UniqueNameChecker { get; set; }

        internal void SaveCurrentQualityData()
        {
            // When no edit happened, the profile is left untouched, including its own
            // SomethingChanged flag.
            if (!somethingChanged)
                return;

            recordingQuality.SomethingChanged = true;
            recordingQuality.Name = textName.Text;
            recordingQuality.Cif = GetCif();
            recordingQuality.EncodingInterval = (int)encodingIntervalNumeric.Value;
            recordingQuality.Bitrate = (int)bitRateNumeric.Value;
            recordingQuality.MaxBitrate = (int)maximumDataRateNumeric.Value;
            // Always written as true on save, whatever the profile held before.
            recordingQuality.UseManualIFrameDistanceSettings = true;
            recordingQuality.IFrameDistance = (int)iframeDistanceNumeric.Value;
            // The check boxes mean "automatic", so the manual flags are their inverse. The numeric
            // quality value is saved even when automatic is checked.
            recordingQuality.UseManualFrameQualitySettings = !frameQualityIframeAutomatic.Checked;
            recordingQuality.IFrameQuality = (int)frameQualityIframeNumeric.Value;
            recordingQuality.UseManualPFrameQualitySettings = !frameQualityPframeAutomatic.Checked;
            recordingQuality.PFrameQuality = (int)frameQualityPframeNumeric.Value;
            recordingQuality.H264Cabac = h264Cabac.Checked;
            recordingQuality.H264Deblocking = h264Deblocking.Checked;
            // The GOP drop-down holds the boxed enum values themselves, so the selected item casts
            // straight back. The other drop-downs hold wrapper items instead.
            recordingQuality.Gop = (GopStructureEnum)gopStructureComboBox.SelectedItem;
            recordingQuality.BitrateOptimization = GetSelectedBitrateOptimization();
        }

        internal void SetQualityData(RecordingQualityData qualityArg)
        {
            // A null argument leaves both the current profile and the controls unchanged.
            if (qualityArg == null)
                return;

            // The forbidden-character filter applies only to root-element profiles. It is
            // installed once and reused by later root loads, and a non-root load removes it.
            if (qualityArg.IsRootElement)
            {
                if (textBoxHelper == null)
                    textBoxHelper = textName.SetInvalidCharacters("$", Resource.ProfileForbiddenCharacters, AllowedCharSet.None);
            }
            else if (textBoxHelper != null)
            {
                textName.UnsetInvalidCharacters(textBoxHelper);
                textBoxHelper = null;
            }

            // The resolution list is rebuilt for the profile's platform before SetCif, so the
            // stored resolution is looked up among that platform's entries.
            InitSdResolutionDropDown(qualityArg.Platform);

            // Assigned before any control is set. The name handlers fired by the assignments below
            // read the profile's length limit from this field.
            recordingQuality = qualityArg;

            textName.Text = recordingQuality.Name;

            SetCif(recordingQuality.Cif);
            // Profile values must lie within the designer ranges, or the Value setters throw.
            // Those ranges are bitrate 5–32767, maximum rate 1–32767, encoding interval 1–60,
            // I-frame distance up to 255 and frame qualities up to 100.
            bitRateTrackbar.Value = recordingQuality.Bitrate;
            bitRateNumeric.Value = recordingQuality.Bitrate;
            // Only the numeric box is set here. If the value changes, its handler updates the
            // track bar and the leave-out label.
            encodingIntervalNumeric.Value = recordingQuality.EncodingInterval;

            frameQualityIframeAutomatic.Checked = !recordingQuality.UseManualFrameQualitySettings;
            frameQualityIframeNumeric.Value = recordingQuality.IFrameQuality;
            frameQualityIframeTrackbar.Value = recordingQuality.IFrameQuality;
            frameQualityPframeAutomatic.Checked = !recordingQuality.UseManualPFrameQualitySettings;
            frameQualityPframeNumeric.Value = recordingQuality.PFrameQuality;
            frameQualityPframeTrackbar.Value = recordingQuality.PFrameQuality;
            iframeDistanceNumeric.Value = recordingQuality.IFrameDistance;
            iframeDistanceTrackbar.Value = recordingQuality.IFrameDistance;
            // The numeric box's handler updates the matching track bar.
            maximumDataRateNumeric.Value = recordingQuality.MaxBitrate;
            h264Deblocking.Checked = recordingQuality.H264Deblocking;
            h264Cabac.Checked = recordingQuality.H264Cabac;
            // Boxed enums compare by value, so this selects the matching entry of
            // SupportedGopStructures. A value outside those three matches no entry.
            gopStructureComboBox.SelectedItem = recordingQuality.Gop;
            SetSelectedBitrateOptimization(recordingQuality.BitrateOptimization);

            // Predefined profiles are shown read-only, with every input disabled.
            if (recordingQuality.IsPredefined)
            {
                textName.Enabled = false;
                comboCIF.Enabled = false;
                encodingIntervalNumeric.Enabled = false;
                encodingIntervalTrackbar.Enabled = false;
                bitRateTrackbar.Enabled = false;
                bitRateNumeric.Enabled = false;
                maximumDataRateNumeric.Enabled = false;
                maximumDataRateTrackbar.Enabled = false;
                iframeDistanceNumeric.Enabled = false;
                iframeDistanceTrackbar.Enabled = false;
                frameQualityIframeAutomatic.Enabled = false;
                frameQualityIframeNumeric.Enabled = false;
                frameQualityIframeTrackbar.Enabled = false;
                frameQualityPframeAutomatic.Enabled = false;
                frameQualityPframeNumeric.Enabled = false;
                frameQualityPframeTrackbar.Enabled = false;
                h264Deblocking.Enabled = false;
                h264Cabac.Enabled = false;
                gopStructureComboBox.Enabled = false;
                bitrateOptimizationComboBox.Enabled = false;
            }
            else
            {
                // Only root-element profiles may be renamed.
                textName.Enabled = recordingQuality.IsRootElement;
                comboCIF.Enabled = true;
                encodingIntervalNumeric.Enabled = true;
                encodingIntervalTrackbar.Enabled = true;
                bitRateTrackbar.Enabled = true;
                bitRateNumeric.Enabled = true;
                maximumDataRateNumeric.Enabled = true;
                maximumDataRateTrackbar.Enabled = true;
                iframeDistanceNumeric.Enabled = true;
                iframeDistanceTrackbar.Enabled = true;
                frameQualityIframeAutomatic.Enabled = true;
                // The manual quality inputs are enabled only when "automatic" is unchecked. This
                // is the same rule the CheckedChanged handlers apply.
                if (frameQualityIframeAutomatic.Checked)
                {
                    frameQualityIframeNumeric.Enabled = false;
                    frameQualityIframeTrackbar.Enabled = false;
                }
                else
                {
                    frameQualityIframeNumeric.Enabled = true;
                    frameQualityIframeTrackbar.Enabled = true;
                }
                frameQualityPframeAutomatic.Enabled = true;
                if (frameQualityPframeAutomatic.Checked)
                {
                    frameQualityPframeNumeric.Enabled = false;
                    frameQualityPframeTrackbar.Enabled = false;
                }
                else
                {
                    frameQualityPframeNumeric.Enabled = true;
                    frameQualityPframeTrackbar.Enabled = true;
                }
                h264Deblocking.Enabled = true;
                h264Cabac.Enabled = true;
                gopStructureComboBox.Enabled = true;
                bitrateOptimizationComboBox.Enabled = true;
            }
            // The CABAC and deblocking group is shown only for root elements or for the AGP
            // platform.
            xfm4SettingGroup.Visible = qualityArg.IsRootElement || qualityArg.Platform == EncoderPlatformEnum.AGP;
            // Reset last because the assignments above fire change handlers that set the flag.
            // Without this, merely loading a profile would count as an edit and be saved.
            somethingChanged = false;
        }

        /// <summary>
        /// Fills the resolution drop-down with the entries allowed for a platform. NotSet, AGP,
        /// Unknown and any platform not listed get all twelve resolutions, and the others get
        /// subsets.
        /// </summary>
        private void InitSdResolutionDropDown(EncoderPlatformEnum platform)
        {
            // Cleared first so that switching between profiles does not accumulate entries.
            comboCIF.Items.Clear();
            switch (platform)
            {
                case EncoderPlatformEnum.NotSet:
                case EncoderPlatformEnum.AGP:
                case EncoderPlatformEnum.Unknown:

                    // Show every available resolution setting.

                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.NTSC));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.PAL));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.AT200_2));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.HALF_D1));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.D1));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_4));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_CIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_18));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.VGA));
                    break;

                case EncoderPlatformEnum.DNA:
                case EncoderPlatformEnum.DNA5000:
                case EncoderPlatformEnum.DNA5000_60:
                case EncoderPlatformEnum.DNA5000_50:
                case EncoderPlatformEnum.XFM4:
                case EncoderPlatformEnum.Dinion7000:
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_4));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_CIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_18));
                    break;

                // These platforms offer the single VGA entry.
                case EncoderPlatformEnum.Gen2:
                case EncoderPlatformEnum.Gen2WiFi:
                case EncoderPlatformEnum.Dinion8000:
                case EncoderPlatformEnum.FlexiDomeXFE:
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.VGA));
                    break;

                // These platforms offer only NTSC and AT200_2.
                case EncoderPlatformEnum.Barix:
                case EncoderPlatformEnum.Barix_XF:
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.NTSC));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.AT200_2));
                    break;

                case EncoderPlatformEnum.Davantix:
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_4));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_CIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_18));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.VGA));
                    break;

                case EncoderPlatformEnum.DomeCam_Generation4:
                case EncoderPlatformEnum.Encoder_Generation5:
                case EncoderPlatformEnum.Encoder_Generation5_RTSP:
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_CIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_18));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.VGA));
                    break;

                default:

                    // Show every available resolution setting.

                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.NTSC));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.PAL));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.AT200_2));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.HALF_D1));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.D1));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_4));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_QCIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.W_CIF));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.CIF_18));
                    comboCIF.Items.Add(new SdResolutionItem(VcsCIFResolution.VGA));
                    break;
            }
        }

        /// <summary>
        /// Adds the boxed enum values directly, which is what lets SaveCurrentQualityData cast
        /// SelectedItem to GopStructureEnum.
        /// </summary>
        private void InitGopStructureDropDown()
        {
            gopStructureComboBox.Items.AddRange(SupportedGopStructures);
        }

        /// <summary>
        /// Wraps each option in a BitrateOptimizationItem. GetSelectedBitrateOptimization and
        /// SetSelectedBitrateOptimization rely on that wrapper type.
        /// </summary>
        private void InitBitrateOptimizationDropDown()
        {
            bitrateOptimizationComboBox.Items.Clear();
            bitrateOptimizationComboBox.Items.Add(new BitrateOptimizationItem(BitrateOptimizationEnum.bestQualityAtHighBandwidth));
            bitrateOptimizationComboBox.Items.Add(new BitrateOptimizationItem(BitrateOptimizationEnum.channelOptimized));
            bitrateOptimizationComboBox.Items.Add(new BitrateOptimizationItem(BitrateOptimizationEnum.optimalQualityAtHighBandwidth));
            bitrateOptimizationComboBox.Items.Add(new BitrateOptimizationItem(BitrateOptimizationEnum.optimalQualityAtMediumBandwidth));
            bitrateOptimizationComboBox.Items.Add(new BitrateOptimizationItem(BitrateOptimizationEnum.variableBitrate));
            bitrateOptimizationComboBox.Items.Add(new BitrateOptimizationItem(BitrateOptimizationEnum.bestQuality));
        }

        /// <summary>
        /// Requires a selected SdResolutionItem and returns its resolution as the int stored in the
        /// profile.
        /// </summary>
        private int GetCif()
        {
            return (int)((SdResolutionItem)comboCIF.SelectedItem).Resolution;
        }

        private void SetCif(int cif)
        {
            // A new item is built, and the combo box finds the matching entry through Equals. If
            // no entry equals it, no entry is matched.
            comboCIF.SelectedItem = new SdResolutionItem((VcsCIFResolution)cif);
        }

        private BitrateOptimizationEnum GetSelectedBitrateOptimization()
        {
            return ((BitrateOptimizationItem)bitrateOptimizationComboBox.SelectedItem).BitrateOptimization;
        }

        private void SetSelectedBitrateOptimization(BitrateOptimizationEnum bitrateOptimization)
        {
            // Matches an existing wrapper item through Equals, in the same way as SetCif.
            bitrateOptimizationComboBox.SelectedItem = new BitrateOptimizationItem(bitrateOptimization);
        }

        /// <summary>
        /// Scroll fires only when the user moves the track bar. The value is pushed into the
        /// numeric box, whose handler writes the same value back. For example, scrolling to 20 sets
        /// the numeric box to 20, which sets the track bar to 20 again, an unchanged value, so the
        /// round trip stops there.
        /// </summary>
        private void EncodingIntervalTrackbar_Scroll(object sender, EventArgs e)
        {
            encodingIntervalNumeric.Value = encodingIntervalTrackbar.Value;
            somethingChanged = true;
        }

        private void EncodingIntervalNumeric_ValueChanged(object sender, EventArgs e)
        {
            // The numeric range equals the track bar range (1–60), so the cast value always fits.
            encodingIntervalTrackbar.Value = (int)encodingIntervalNumeric.Value;
            EncodingIntervalChanged();
            somethingChanged = true;
        }

        private void EncodingIntervalChanged()
        {
            // An interval of 1 uses the singular text. Any other value, for example 5, is
            // formatted into the LEAVEOUTTOIPS text.
            var interval = encodingIntervalNumeric.Value;
            if (interval == 1)
                leaveOutToIps.Text = Resource.LEAVEOUTTOIPS1;
            else
                leaveOutToIps.Text = string.Format(Resource.LEAVEOUTTOIPS, interval);
        }

        private void BitRateTrackbar_Scroll(object sender, EventArgs e)
        {
            bitRateNumeric.Value = bitRateTrackbar.Value;
            somethingChanged = true;
        }

        private void BitRateNumeric_ValueChanged(object sender, EventArgs e)
        {
            // Both controls share the range 5–32767, so the cast value fits. The numeric box steps
            // by 512, while the track bar's small change is 32.
            bitRateTrackbar.Value = (int)bitRateNumeric.Value;
            somethingChanged = true;
        }

        private void MaximumDataRateTrackbar_Scroll(object sender, EventArgs e)
        {
            maximumDataRateNumeric.Value = maximumDataRateTrackbar.Value;
            somethingChanged = true;
        }

        private void MaximumDataRate_ValueChanged(object sender, EventArgs e)
        {
            // Both controls share the range 1–32767.
            maximumDataRateTrackbar.Value = (int)maximumDataRateNumeric.Value;
            somethingChanged = true;
        }

        private void IframeDistanceTrackbar_Scroll(object sender, EventArgs e)
        {
            iframeDistanceNumeric.Value = iframeDistanceTrackbar.Value;
            somethingChanged = true;
        }

        private void FrameQualityIframeTrackbar_Scroll(object sender, EventArgs e)
        {
            frameQualityIframeNumeric.Value = frameQualityIframeTrackbar.Value;
            somethingChanged = true;
        }

        private void FrameQualityPframeTrackbar_Scroll(object sender, EventArgs e)
        {
            frameQualityPframeNumeric.Value = frameQualityPframeTrackbar.Value;
            somethingChanged = true;
        }

        private void IframeDistanceNumeric_ValueChanged(object sender, EventArgs e)
        {
            // Both controls share the same maximum of 255 and the default minimum of 0.
            iframeDistanceTrackbar.Value = (int)iframeDistanceNumeric.Value;
            somethingChanged = true;
        }

        private void FrameQualityIframeNumeric_ValueChanged(object sender, EventArgs e)
        {
            frameQualityIframeTrackbar.Value = (int)frameQualityIframeNumeric.Value;
            somethingChanged = true;
        }

        private void FrameQualityPframeNumeric_ValueChanged(object sender, EventArgs e)
        {
            frameQualityPframeTrackbar.Value = (int)frameQualityPframeNumeric.Value;
            somethingChanged = true;
        }

        private void FrameQualityIframeAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            // While "automatic" is checked, the manual inputs are disabled but keep their value,
            // which SaveCurrentQualityData still writes.
            if (frameQualityIframeAutomatic.Checked)
            {
                frameQualityIframeNumeric.Enabled = false;
                frameQualityIframeTrackbar.Enabled = false;
            }
            else
            {
                frameQualityIframeNumeric.Enabled = true;
                frameQualityIframeTrackbar.Enabled = true;
            }
            somethingChanged = true;
        }

        private void FrameQualityPframeAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            // Same rule as for the I-frame quality, applied to the P-frame inputs.
            if (frameQualityPframeAutomatic.Checked)
            {
                frameQualityPframeNumeric.Enabled = false;
                frameQualityPframeTrackbar.Enabled = false;
            }
            else
            {
                frameQualityPframeNumeric.Enabled = true;
                frameQualityPframeTrackbar.Enabled = true;
            }
            somethingChanged = true;
        }

        private void Deblocking_CheckChanged(object sender, EventArgs e)
        {
            somethingChanged = true;
        }

        private void Cabac_CheckChanged(object sender, EventArgs e)
        {
            somethingChanged = true;
        }

        private void ComboCIF_SelectedIndexChanged(object sender, EventArgs e)
        {
            somethingChanged = true;
        }

        /// <summary>
        /// Validated runs only when Validating was not cancelled, so the name passed on is the
        /// accepted, trimmed one. The profile's own Name is updated only later, by
        /// SaveCurrentQualityData.
        /// </summary>
        private void TextNameValidated(object sender, EventArgs e)
        {
            somethingChanged = true;
            OnNameChanged(textName.Text);
        }

        /// <summary>
        /// Raised with the profile object as sender, not the control.
        /// </summary>
        internal event EventHandler<NameChangedArgs> NameChanged;

        private void OnNameChanged(string name)
        {
            if (NameChanged != null)
            {
                // The sender is the profile currently loaded, so handlers can tell which profile
                // was renamed.
                NameChanged(recordingQuality, new NameChangedArgs(name));
            }
        }

        private void TextNameValidating(object sender, CancelEventArgs e)
        {
            // Only trailing spaces are removed. Leading spaces are kept.
            var name = textName.Text.TrimEnd(' ');
            if (name.Length == 0)
            {
                // Cancelling keeps the focus in the text box. The checks below still run for the
                // empty name.
                e.Cancel = true;
                HostApplication.GuiHost.MessageBox.BeginInvokeShowInformation(Resource.NameMustNotBeEmpty);
            }

            // An unchanged name skips the uniqueness check. A name the checker rejects is replaced
            // by the stored name.
            if ((recordingQuality.Name != name) && (UniqueNameChecker(recordingQuality, name) == false))
            {
                e.Cancel = true;
                textName.Text = recordingQuality.Name;
                HostApplication.GuiHost.MessageBox.BeginInvokeShowInformation(Resource.NameAlreadyInUse);
            }
            else if (recordingQuality.ExceedsTextLengthLimit(name, out _))
            {
                // A name over the limit is rejected without a message here; OnTextNameChanged
                // handles the notice while typing.
                e.Cancel = true;
            }
            else
            {
                // Writes the trimmed name back. For example, "Night  " becomes "Night", which then
                // raises TextChanged.
                textName.Text = name;
            }
        }

        private void OnTextNameChanged(object sender, EventArgs e)
        {
            // Enforces the length limit while typing. For example, with a limit of 32 and 40
            // characters entered, the first 32 are kept and a balloon is shown.
            if (recordingQuality.ExceedsTextLengthLimit(textName.Text, out var maxNumberCharacters))
            {
                TextBoxHelper.ReplaceText(textName, textName.Text.Substring(0, maxNumberCharacters));
                TextBoxHelper.ShowBalloon(textName, Resource.TooManyCharacters);
            }
        }

        private void gopStructureComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            somethingChanged = true;
        }

        private void bitrateOptimizationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            somethingChanged = true;
        }
    }
}
