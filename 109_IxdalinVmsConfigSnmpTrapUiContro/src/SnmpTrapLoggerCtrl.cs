/*
 * A Windows Forms control that polls a trap pull service every 500 ms and drops traps that fail a
 * sender-address filter or a text filter. It lists the remaining traps in a grid capped at 1000
 * rows, and selecting a row fills a second grid with that trap's OID/value pairs. StartSNMPEngine
 * fetches the service and subscribes, while StopSNMPEngine unsubscribes and nulls trapProvider. A
 * null trapProvider is the stopped state that UpdateUIState reads to toggle the buttons and the
 * poll timer. The address filter is rebuilt on each keystroke from a literal address only, and
 * every 5 s with a DNS lookup; the text filter is compiled again for each trap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Ixdalin.Vms.Shared.SnmpData;
using Ixdalin.Vms.Snmp.SnmpEngine;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    public class SnmpTrapLoggerCtrl : UserControl
    {
        /// <summary>
        /// Unsubscribes from the trap service and stops polling when the window handle goes away,
        /// before base teardown runs.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            StopSNMPEngine();
            base.OnHandleDestroyed(e);
        }
        
        #region Attributes

        /// <summary>
        /// Null while stopped and non-null while subscribed; UpdateUIState derives the button
        /// states and the poll timer from this alone.
        /// </summary>
        private IItemPullService<SnmpTrap> trapProvider;
        /// <summary>
        /// Addresses accepted by the sender filter. When it is empty, OnSNMPTrap skips the sender
        /// check, so every trap passes, while UpdateUIState shows the name box in red if the filter
        /// is checked.
        /// </summary>
        private IPAddress[] FilterIPs = new IPAddress[0];
        private Color colFilterNameOrig;
        private decimal iNrFiltered = 0;
        /// <summary>
        /// Counts every polled trap, filtered or not; btnClear_Click resets only iNrFiltered, so
        /// the label keeps the running total received.
        /// </summary>
        private decimal iNrReceived = 0;
        
        /// <summary>
        /// Name last resolved by the DNS timer; setting it to null forces the next tick to resolve
        /// again even if the text is unchanged.
        /// </summary>
        private string sLastFilterNameText = "";
        private string sRegExFilter = "";

        /// <summary>
        /// OID whose presence anywhere in a trap's data makes the list show that trap as "V1"; any
        /// other trap is shown as "V2".
        /// </summary>
        private const string SNMPV1Indicator = "1.3.6.1.3.1057.1";
        private const int IMG_PAUSE = 2;
        private const int IMG_RUN = 1;
        /// <summary>
        /// DisplayNewTrap removes the oldest row before adding once the list holds this many, so
        /// the count never exceeds it.
        /// </summary>
        private const int MAX_DISPLAYED_SNMP_MESSAGES = 1000;
        
        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraButton btnClear;
        private Infragistics.Win.Misc.UltraButton btnPause;
        private Infragistics.Win.UltraWinGrid.UltraGrid grdTrapList;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkFilterByString;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkFilterByIP;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Infragistics.Win.Misc.UltraLabel ultraLabel3;
        private TextBox tbxFilterText;
        private TextBox tbxFilterName;
        private Infragistics.Win.Misc.UltraLabel lblFilterName;
        private Infragistics.Win.Misc.UltraLabel lblFilterText;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource dsrcTrapList;
        private Infragistics.Win.Misc.UltraLabel lblTrapsFilteredOut;
        private Timer timDNSUpdate;
        private Infragistics.Win.Misc.UltraButton btnStart;
        private Infragistics.Win.Misc.UltraLabel ultraLabel4;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource dsrcTrapDetails;
        private Infragistics.Win.UltraWinGrid.UltraGrid grdTrapDetails;
        private Infragistics.Win.Misc.UltraButton btnCopyOID;
        private Infragistics.Win.Misc.UltraButton btnCopyVal;
        private Infragistics.Win.Misc.UltraLabel lblListeningOnIP;
        private Timer timGetTraps;

        #endregion

        /// <summary>
        /// trapProvider is still null here, so UpdateUIState leaves the control stopped, with Start
        /// enabled and the poll timer off.
        /// </summary>
        public SnmpTrapLoggerCtrl()
        {
            InitializeComponent();
            lblListeningOnIP.Text = Properties.Resources.IDS_LBL_CENTRAL_SERVER_IP;
            UpdateUIState();
        }

        /// <summary>
        /// Runs the sender check, then the text check; either rejection increments iNrFiltered and
        /// returns early, and the finally block still refreshes the counts label.
        /// </summary>
        private void OnSNMPTrap(SnmpTrap trap)
        {
            iNrReceived++;
            try
            {
                #region Check against IP filter
                // Both conditions are needed: with the box checked but no address resolved yet,
                // traps are not filtered by sender.
                if (chkFilterByIP.Checked && FilterIPs.Length != 0)
                {
                    bool bIPFound = false;
                    foreach (IPAddress address in FilterIPs)
                    {
                        if (address.Equals(trap.Sender))
                        {
                            bIPFound = true;
                            break;
                        }
                    }
                    if (!bIPFound)
                    {
                        iNrFiltered++;
                        return;
                    }
                }
                #endregion
                #region Check against string filter
                if (chkFilterByString.Checked)
                {
                    bool bStrFound = false;
                    System.Text.RegularExpressions.Regex filter;
                    try
                    {
                        // Compiled from the current pattern for each trap, so an edit to the
                        // filter text applies from the next polled trap on.
                        filter = new System.Text.RegularExpressions.Regex(sRegExFilter);
                    }
                    catch (ArgumentException)
                    {
                        // A pattern that does not compile matches nothing.
                        iNrFiltered++;
                        return;
                    }
                    foreach (SnmpTrapData data in trap.GetTrapData())
                    {
                        System.Text.RegularExpressions.Match OIDMatch = filter.Match(data.Oid);
                        System.Text.RegularExpressions.Match ValueMatch = filter.Match(data.Value);
                        // A zero-length match does not count: for example, the regex "a*" against
                        // the OID "1.3" matches at index 0 with Length 0. A trap passes when any
                        // one OID or value has a non-empty match.
                        if (OIDMatch.Length > 0 || ValueMatch.Length > 0)
                        {
                            bStrFound = true;
                            break;
                        }
                    }
                    if (!bStrFound)
                    {
                        iNrFiltered++;
                        return;
                    }
                }
                #endregion
                #region Check for old V1 Trap
                bool bOldV1Trap = false;
                // GetTrapData is called up to three times per trap: once for the text filter, once
                // here, and once for display.
                foreach (SnmpTrapData vData in trap.GetTrapData())
                {
                    if (vData.Oid == SNMPV1Indicator)
                    {
                        bOldV1Trap = true;
                        break;
                    }
                }
                #endregion

                // The list's Time column is filled with the local clock when the trap is polled.
                DisplayNewTrap(trap.Sender, trap.GetTrapData(), bOldV1Trap);
            }
            finally
            {
                UpdateUIState();
            }
        }

        /// <summary>
        /// Resolves the service under the "SnmpTrapService" key and subscribes before polling
        /// starts, so the first tick can already fetch changes.
        /// </summary>
        public void StartSNMPEngine()
        {
            trapProvider = ServiceProvider.GetObject<IItemPullService<SnmpTrap>>("SnmpTrapService");
            trapProvider.Subscribe();

            timGetTraps.Enabled = true;
            UpdateUIState();
        }

        /// <summary>
        /// Stop listening entirely
        /// </summary>
        public void StopSNMPEngine()
        {
            // The timer is disabled before the provider is released; the tick handler also returns
            // at once while trapProvider is null.
            timGetTraps.Enabled = false;
            
            // The null check lets Stop run more than once, from the Pause button and again from
            // handle destruction.
            if (this.trapProvider != null)
            {
                trapProvider.Unsubscribe();
                this.trapProvider = null;
            }
            UpdateUIState();
        }

        private void chkFilterByIP_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUIState();
        }

        private void chkFilterByString_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUIState();
        }

        /// <summary>
        /// The list row's Tag holds the trap's data array, set by DisplayNewTrap, which is shown in
        /// the details grid.
        /// </summary>
        private void OnRowActivate(object sender, EventArgs e)
        {
            Infragistics.Win.UltraWinGrid.UltraGridRow activeRow = this.grdTrapList.ActiveRow;
            if (activeRow == null)
            {
                return;
            }
            Infragistics.Win.UltraWinDataSource.UltraDataRow activeDSRow = activeRow.ListObject as Infragistics.Win.UltraWinDataSource.UltraDataRow;
            DisplayRowDetails(activeDSRow.Tag as SnmpTrapData[]);
        }

        /// <summary>
        /// Clears both grids and the filtered count; iNrReceived is kept.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            this.iNrFiltered = 0;
            dsrcTrapList.Rows.Clear();
            dsrcTrapDetails.Rows.Clear();
            UpdateUIState();
        }

        /// <summary>
        /// bUseDNS is true from the 5 s timer and false from a keystroke. Typing a literal address
        /// sets FilterIPs at once. Typing a host name leaves FilterIPs empty until the next tick
        /// resolves it, and until then the sender filter lets all traps through.
        /// </summary>
        private void FilterNameTextChangedTimer(bool bUseDNS)
        {
            string sFilterName = tbxFilterName.Text.Trim();
            if (bUseDNS)
            {
                // Skips the lookup when the name has not changed since the last tick, so an
                // unchanged name is resolved only once.
                if (sLastFilterNameText == sFilterName)
                {
                    return;
                }
                sLastFilterNameText = sFilterName;
            }
            else
            {
                // A keystroke clears the addresses below, so the next tick must look up again.
                sLastFilterNameText = null;
            }

            // Reset before the try, so an empty name, a failed parse or a DNS exception all leave
            // an empty list.
            FilterIPs = new IPAddress[0];
            try
            {
                if (sFilterName.Length == 0)
                {
                    return;
                }

                /* try to parse an IP address from textbox */
                IPAddress aValueFromTxtBox;
                // Both checks must accept the text; a string that .NET parses but
                // IpAddress.IsValid rejects is treated as a host name on the next tick.
                if (System.Net.IPAddress.TryParse(sFilterName, out aValueFromTxtBox) && Ixdalin.Net.IpAddress.IsValid(sFilterName))
                {
                    /* valid IP address found in textbox */           
                    FilterIPs = new IPAddress[1];
                    FilterIPs[0] = aValueFromTxtBox;
                    return;
                }

                if (bUseDNS)
                {
                    /* use DNS lookup to find IP address */

                    List<IPAddress> adrListFilter = new List<IPAddress>();
                    // The lookup runs synchronously on the UI thread inside the timer tick, and
                    // only addresses that pass IpAddress.IsValid are kept.
                    foreach (IPAddress ip in Dns.GetHostAddresses(sFilterName))
                    {
                        if (Ixdalin.Net.IpAddress.IsValid(ip))
                        {
                            adrListFilter.Add(ip);
                        }
                    }
                    FilterIPs = adrListFilter.ToArray();
                }
            }
            catch (Exception)
            {
                // not valid inputs for some reasons. We can ignore the exception.
            }
            finally
            {
                // Refreshes the name box colour, which turns red when the address filter is on but
                // FilterIPs is empty.
                UpdateUIState();
            }
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // Saved so UpdateUIState can restore the normal text colour after showing the name in
            // red.
            this.colFilterNameOrig = tbxFilterName.ForeColor;
            btnClear.Appearance.Image = Ixdalin.Vms.Config.SnmpTrapUiControls.Properties.Resources.SnmpTrapLoggerClear_24;
            btnPause.Appearance.Image = Ixdalin.Vms.Config.SnmpTrapUiControls.Properties.Resources.SnmpTrapLoggerPause_24;
            btnStart.Appearance.Image = Ixdalin.Vms.Config.SnmpTrapUiControls.Properties.Resources.SnmpTrapLoggerStart_24;
            btnCopyVal.Appearance.Image = Ixdalin.Vms.Config.SnmpTrapUiControls.Properties.Resources.SnmpTrapLoggerCopyValue_24;
            btnCopyOID.Appearance.Image = Ixdalin.Vms.Config.SnmpTrapUiControls.Properties.Resources.SnmpTrapLoggerCopyOID_24;
        }

        private void timDNSUpdate_Tick(object sender, EventArgs e)
        {
            FilterNameTextChangedTimer(true);
        }

        private void timGetTraps_Tick(object sender, EventArgs e)
        {
            if (this.trapProvider == null)
            {
                return;
            }

            // Each fetched trap goes through OnSNMPTrap, which refreshes the UI once per trap.
            foreach(var trap in this.trapProvider.GetChanges())
            {
                OnSNMPTrap(trap);
            }
        }

        private void tbxFilterName_TextChanged(object sender, EventArgs e)
        {
            FilterNameTextChangedTimer(false);
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            StopSNMPEngine();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            StartSNMPEngine();
        }

        /// <summary>
        /// The text box is turned into an unanchored pattern. Empty text becomes ".*", and text
        /// wrapped in braces is used as a raw regex, so "{^1\.3}" becomes "^1\.3". Any other text
        /// is escaped and gets wildcards: "a.b*" becomes "a\.b.*", and '?' matches one character.
        /// </summary>
        private void OnRegExChanged(object sender, EventArgs e)
        {
            /* Convert filter string into Regular Expression (i've hardcoded here ""unususal"" Regex chars, shouldn't matter) */
            string sRegEx = tbxFilterText.Text.Trim();
            if (sRegEx.Length == 0)
            {
                sRegEx = ".*";
            }
            else if (sRegEx[0] == '{' && sRegEx[sRegEx.Length - 1] == '}')
            {
                /*dont convert, use as is */
                sRegEx = sRegEx.Substring(1, sRegEx.Length - 2);
            }
            else
            {
                // '*' and '?' are left out because they are turned into wildcards below.
                char[] toEscape = new char[] { '[', '\\', '^', '$', '.', '|', '+', '(', ')', '{', '}' };
                int iFound = 0;
                for (;;)
                {

                    iFound = sRegEx.IndexOfAny(toEscape, iFound);
                    if (iFound < 0)
                    {
                        break;
                    }
                    sRegEx = sRegEx.Substring(0, iFound) + "\\" + sRegEx.Substring(iFound);
                    // Steps past both the inserted backslash and the escaped character; adding
                    // only 1 would find the same character again and loop forever.
                    iFound += 2;
                }
                // Runs after escaping, so the '.' added by this replacement is not escaped itself.
                sRegEx = sRegEx.Replace("*", ".*");
                sRegEx = sRegEx.Replace('?', '.');
            }
            // Rows already listed are not filtered again; only traps polled later see the new
            // pattern.
            sRegExFilter = sRegEx;
        }

        private void OnCopyOIDClick(object sender, EventArgs e)
        {
            Infragistics.Win.UltraWinGrid.UltraGridRow activeRow = grdTrapDetails.ActiveRow;
            if (activeRow == null)
            {
                return;
            }
            // Passing true to SetDataObject keeps the copied text on the clipboard after the
            // application exits.
            Clipboard.SetDataObject(activeRow.Cells["OID"].Text, true);
        }

        private void OnCopyValClick(object sender, EventArgs e)
        {
            Infragistics.Win.UltraWinGrid.UltraGridRow activeRow = grdTrapDetails.ActiveRow;
            if (activeRow == null)
            {
                return;
            }
            Clipboard.SetDataObject(activeRow.Cells["Value"].Text, true);
        }

        /// <summary>
        /// Recomputes every control state from the fields and checkboxes, and is the only place
        /// besides Start and Stop that sets the poll timer.
        /// </summary>
        private void UpdateUIState()
        {
            bool bFilterIPEnabled = chkFilterByIP.Checked;
            bool bFlterStrEnabled = chkFilterByString.Checked;
            bool bFilterNameValid = !bFilterIPEnabled || FilterIPs.Length > 0;
            bool bStopped = trapProvider == null;
            bool bHasSelectedRow = grdTrapDetails.ActiveRow != null;

            tbxFilterName.Enabled = bFilterIPEnabled;
            lblFilterName.Enabled = bFilterIPEnabled;
            tbxFilterText.Enabled = bFlterStrEnabled;
            lblFilterText.Enabled = bFlterStrEnabled;
            btnCopyOID.Enabled = bHasSelectedRow;
            btnCopyVal.Enabled = bHasSelectedRow;

            tbxFilterName.ForeColor = bFilterNameValid ? colFilterNameOrig : Color.Red;
            this.lblTrapsFilteredOut.Text = string.Format(Ixdalin.Vms.Config.SnmpTrapUiControls.Properties.Resources.IDS_LBL_TRAPS_FILTERED, iNrReceived, iNrFiltered);

            // Stop/start buttons
            btnPause.Enabled = !bStopped;
            btnStart.Enabled = bStopped;
            // Keeps polling in step with the subscription: the timer runs only while trapProvider
            // is non-null.
            timGetTraps.Enabled = !bStopped;
        }

        private void DisplayNewTrap(IPAddress IP, SnmpTrapData[] oTrapData, bool bOldV1Trap)
        {
            // Checked before adding, so the list stays at 1000 rows at most.
            if (dsrcTrapList.Rows.Count >= MAX_DISPLAYED_SNMP_MESSAGES)
            {
                // remove first entry
                dsrcTrapList.Rows.RemoveAt(0);
                // select first row if no row was selected before
                if (grdTrapList.ActiveRow == null)
                {
                    // After the oldest row is removed, the new first row is activated if no row
                    // was active.
                    grdTrapList.ActiveRow = grdTrapList.Rows[0];
                }
            }

            Infragistics.Win.UltraWinDataSource.UltraDataRow dsrcrow = dsrcTrapList.Rows.Add(true);
            // The data array is kept on the row for OnRowActivate to display when the row is
            // selected.
            dsrcrow.Tag = oTrapData;
            dsrcrow["Sender"] = IP.ToString();
            dsrcrow["Version"] = bOldV1Trap ? "V1" : "V2";
            dsrcrow["Count"] = oTrapData.Length.ToString();
            dsrcrow["Time"] = DateTime.Now.ToString();
        }

        /// <summary>
        /// The details grid is cleared and then refilled, one row per OID/value pair, and the Type
        /// column is always "String".
        /// </summary>
        private void DisplayRowDetails(SnmpTrapData[] trapData)
        {
            this.dsrcTrapDetails.Rows.Clear();
            foreach (SnmpTrapData oTrap in trapData)
            {
                Infragistics.Win.UltraWinDataSource.UltraDataRow row = dsrcTrapDetails.Rows.Add(true);
                row.Tag = oTrap.Oid;
                row["OID"] = oTrap.Oid;
                row["Type"] = "String";
                row["Value"] = oTrap.Value;
            }
            if (this.grdTrapDetails.Rows.Count > 0)
            {
                // Activating the first detail row lets UpdateUIState enable the copy buttons.
                this.grdTrapDetails.ActiveRow = this.grdTrapDetails.Rows[0];
            }

            UpdateUIState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides the layout, this sets timDNSUpdate to run every 5 s from creation, while
        /// timGetTraps (500 ms) stays off until StartSNMPEngine.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnmpTrapLoggerCtrl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Time");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sender");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Version");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Count");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Time");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Sender");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Version");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Count");
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("OID");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Type");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Value");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Value");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            this.btnClear = new Infragistics.Win.Misc.UltraButton();
            this.btnPause = new Infragistics.Win.Misc.UltraButton();
            this.grdTrapList = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.dsrcTrapList = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.chkFilterByString = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkFilterByIP = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
            this.tbxFilterText = new System.Windows.Forms.TextBox();
            this.tbxFilterName = new System.Windows.Forms.TextBox();
            this.lblFilterName = new Infragistics.Win.Misc.UltraLabel();
            this.lblFilterText = new Infragistics.Win.Misc.UltraLabel();
            this.lblTrapsFilteredOut = new Infragistics.Win.Misc.UltraLabel();
            this.timDNSUpdate = new System.Windows.Forms.Timer(this.components);
            this.btnStart = new Infragistics.Win.Misc.UltraButton();
            this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
            this.dsrcTrapDetails = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.grdTrapDetails = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.btnCopyOID = new Infragistics.Win.Misc.UltraButton();
            this.btnCopyVal = new Infragistics.Win.Misc.UltraButton();
            this.lblListeningOnIP = new Infragistics.Win.Misc.UltraLabel();
            this.timGetTraps = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grdTrapList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsrcTrapList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkFilterByString)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkFilterByIP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsrcTrapDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrapDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClear
            // 
            this.btnClear.ImageSize = new System.Drawing.Size(24, 24);
            resources.ApplyResources(this.btnClear, "btnClear");
            this.btnClear.Name = "btnClear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnPause
            // 
            this.btnPause.ImageSize = new System.Drawing.Size(24, 24);
            resources.ApplyResources(this.btnPause, "btnPause");
            this.btnPause.Name = "btnPause";
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // grdTrapList
            // 
            resources.ApplyResources(this.grdTrapList, "grdTrapList");
            this.grdTrapList.DataMember = "Band 0";
            this.grdTrapList.DataSource = this.dsrcTrapList;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.grdTrapList.DisplayLayout.Appearance = appearance1;
            ultraGridColumn1.Header.Caption = resources.GetString("resource.Caption2");
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 162;
            ultraGridColumn2.Header.Caption = resources.GetString("resource.Caption3");
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 104;
            ultraGridColumn3.Header.Caption = resources.GetString("resource.Caption");
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 84;
            ultraGridColumn4.Header.Caption = resources.GetString("resource.Caption1");
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn4.Width = 69;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4});
            this.grdTrapList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.grdTrapList.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grdTrapList.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.grdTrapList.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdTrapList.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.grdTrapList.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdTrapList.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.grdTrapList.DisplayLayout.MaxColScrollRegions = 1;
            this.grdTrapList.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grdTrapList.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grdTrapList.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.grdTrapList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.grdTrapList.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.grdTrapList.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.grdTrapList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdTrapList.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.grdTrapList.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            this.grdTrapList.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.grdTrapList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.grdTrapList.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.grdTrapList.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.grdTrapList.DisplayLayout.Override.CellAppearance = appearance8;
            this.grdTrapList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.grdTrapList.DisplayLayout.Override.CellPadding = 0;
            this.grdTrapList.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.grdTrapList.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            resources.ApplyResources(appearance10, "appearance10");
            this.grdTrapList.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.grdTrapList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grdTrapList.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.grdTrapList.DisplayLayout.Override.MergedCellStyle = Infragistics.Win.UltraWinGrid.MergedCellStyle.Always;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.grdTrapList.DisplayLayout.Override.RowAppearance = appearance11;
            this.grdTrapList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.grdTrapList.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.grdTrapList.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdTrapList.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdTrapList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.grdTrapList.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.None;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grdTrapList.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.grdTrapList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.grdTrapList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grdTrapList.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.grdTrapList.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.grdTrapList.Name = "grdTrapList";
            this.grdTrapList.AfterRowActivate += new System.EventHandler(this.OnRowActivate);
            // 
            // dsrcTrapList
            // 
            this.dsrcTrapList.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4});
            // 
            // chkFilterByString
            // 
            resources.ApplyResources(this.chkFilterByString, "chkFilterByString");
            this.chkFilterByString.Name = "chkFilterByString";
            this.chkFilterByString.CheckedChanged += new System.EventHandler(this.chkFilterByString_CheckedChanged);
            // 
            // chkFilterByIP
            // 
            resources.ApplyResources(this.chkFilterByIP, "chkFilterByIP");
            this.chkFilterByIP.Name = "chkFilterByIP";
            this.chkFilterByIP.CheckedChanged += new System.EventHandler(this.chkFilterByIP_CheckedChanged);
            // 
            // ultraLabel2
            // 
            resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.Name = "ultraLabel2";
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // ultraLabel3
            // 
            resources.ApplyResources(this.ultraLabel3, "ultraLabel3");
            this.ultraLabel3.Name = "ultraLabel3";
            // 
            // tbxFilterText
            // 
            resources.ApplyResources(this.tbxFilterText, "tbxFilterText");
            this.tbxFilterText.Name = "tbxFilterText";
            this.tbxFilterText.TextChanged += new System.EventHandler(this.OnRegExChanged);
            // 
            // tbxFilterName
            // 
            resources.ApplyResources(this.tbxFilterName, "tbxFilterName");
            this.tbxFilterName.Name = "tbxFilterName";
            this.tbxFilterName.TextChanged += new System.EventHandler(this.tbxFilterName_TextChanged);
            // 
            // lblFilterName
            // 
            resources.ApplyResources(this.lblFilterName, "lblFilterName");
            this.lblFilterName.Name = "lblFilterName";
            // 
            // lblFilterText
            // 
            resources.ApplyResources(this.lblFilterText, "lblFilterText");
            this.lblFilterText.Name = "lblFilterText";
            // 
            // lblTrapsFilteredOut
            // 
            resources.ApplyResources(this.lblTrapsFilteredOut, "lblTrapsFilteredOut");
            resources.ApplyResources(appearance27, "appearance27");
            this.lblTrapsFilteredOut.Appearance = appearance27;
            this.lblTrapsFilteredOut.Name = "lblTrapsFilteredOut";
            // 
            // timDNSUpdate
            // 
            this.timDNSUpdate.Enabled = true;
            this.timDNSUpdate.Interval = 5000;
            this.timDNSUpdate.Tick += new System.EventHandler(this.timDNSUpdate_Tick);
            // 
            // btnStart
            // 
            this.btnStart.ImageSize = new System.Drawing.Size(24, 24);
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.Name = "btnStart";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // ultraLabel4
            // 
            resources.ApplyResources(this.ultraLabel4, "ultraLabel4");
            this.ultraLabel4.Name = "ultraLabel4";
            // 
            // dsrcTrapDetails
            // 
            this.dsrcTrapDetails.Band.Columns.AddRange(new object[] {
            ultraDataColumn5,
            ultraDataColumn6,
            ultraDataColumn7});
            // 
            // grdTrapDetails
            // 
            resources.ApplyResources(this.grdTrapDetails, "grdTrapDetails");
            this.grdTrapDetails.DataMember = "Band 0";
            this.grdTrapDetails.DataSource = this.dsrcTrapDetails;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.grdTrapDetails.DisplayLayout.Appearance = appearance13;
            ultraGridColumn5.Header.Caption = resources.GetString("resource.Caption5");
            ultraGridColumn5.Header.VisiblePosition = 0;
            ultraGridColumn5.Width = 162;
            ultraGridColumn6.Header.Caption = resources.GetString("resource.Caption6");
            ultraGridColumn6.Header.VisiblePosition = 1;
            ultraGridColumn7.Header.Caption = resources.GetString("resource.Caption7");
            ultraGridColumn7.Header.VisiblePosition = 2;
            ultraGridColumn7.Width = 321;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7});
            this.grdTrapDetails.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.grdTrapDetails.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grdTrapDetails.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance14.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance14.BorderColor = System.Drawing.SystemColors.Window;
            this.grdTrapDetails.DisplayLayout.GroupByBox.Appearance = appearance14;
            appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdTrapDetails.DisplayLayout.GroupByBox.BandLabelAppearance = appearance15;
            this.grdTrapDetails.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance16.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance16.BackColor2 = System.Drawing.SystemColors.Control;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance16.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdTrapDetails.DisplayLayout.GroupByBox.PromptAppearance = appearance16;
            this.grdTrapDetails.DisplayLayout.MaxColScrollRegions = 1;
            this.grdTrapDetails.DisplayLayout.MaxRowScrollRegions = 1;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grdTrapDetails.DisplayLayout.Override.ActiveCellAppearance = appearance17;
            appearance18.BackColor = System.Drawing.SystemColors.Highlight;
            appearance18.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grdTrapDetails.DisplayLayout.Override.ActiveRowAppearance = appearance18;
            this.grdTrapDetails.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.grdTrapDetails.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.grdTrapDetails.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.grdTrapDetails.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdTrapDetails.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.grdTrapDetails.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            this.grdTrapDetails.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.grdTrapDetails.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.grdTrapDetails.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            this.grdTrapDetails.DisplayLayout.Override.CardAreaAppearance = appearance19;
            appearance20.BorderColor = System.Drawing.Color.Silver;
            appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.grdTrapDetails.DisplayLayout.Override.CellAppearance = appearance20;
            this.grdTrapDetails.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.grdTrapDetails.DisplayLayout.Override.CellPadding = 0;
            this.grdTrapDetails.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
            appearance21.BackColor = System.Drawing.SystemColors.Control;
            appearance21.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance21.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance21.BorderColor = System.Drawing.SystemColors.Window;
            this.grdTrapDetails.DisplayLayout.Override.GroupByRowAppearance = appearance21;
            resources.ApplyResources(appearance23, "appearance23");
            this.grdTrapDetails.DisplayLayout.Override.HeaderAppearance = appearance23;
            this.grdTrapDetails.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grdTrapDetails.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.grdTrapDetails.DisplayLayout.Override.MergedCellStyle = Infragistics.Win.UltraWinGrid.MergedCellStyle.Always;
            appearance24.BackColor = System.Drawing.SystemColors.Window;
            appearance24.BorderColor = System.Drawing.Color.Silver;
            this.grdTrapDetails.DisplayLayout.Override.RowAppearance = appearance24;
            this.grdTrapDetails.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.grdTrapDetails.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.grdTrapDetails.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdTrapDetails.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdTrapDetails.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.grdTrapDetails.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.None;
            appearance25.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grdTrapDetails.DisplayLayout.Override.TemplateAddRowAppearance = appearance25;
            this.grdTrapDetails.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.grdTrapDetails.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grdTrapDetails.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.grdTrapDetails.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.grdTrapDetails.Name = "grdTrapDetails";
            // 
            // btnCopyOID
            // 
            resources.ApplyResources(this.btnCopyOID, "btnCopyOID");
            this.btnCopyOID.ImageSize = new System.Drawing.Size(24, 24);
            this.btnCopyOID.Name = "btnCopyOID";
            this.btnCopyOID.Click += new System.EventHandler(this.OnCopyOIDClick);
            // 
            // btnCopyVal
            // 
            resources.ApplyResources(this.btnCopyVal, "btnCopyVal");
            this.btnCopyVal.ImageSize = new System.Drawing.Size(24, 24);
            this.btnCopyVal.Name = "btnCopyVal";
            this.btnCopyVal.Click += new System.EventHandler(this.OnCopyValClick);
            // 
            // lblListeningOnIP
            // 
            resources.ApplyResources(this.lblListeningOnIP, "lblListeningOnIP");
            resources.ApplyResources(appearance28, "appearance28");
            this.lblListeningOnIP.Appearance = appearance28;
            this.lblListeningOnIP.Name = "lblListeningOnIP";
            // 
            // timGetTraps
            // 
            this.timGetTraps.Interval = 500;
            this.timGetTraps.Tick += new System.EventHandler(this.timGetTraps_Tick);
            // 
            // SnmpTrapLoggerCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblListeningOnIP);
            this.Controls.Add(this.btnCopyVal);
            this.Controls.Add(this.btnCopyOID);
            this.Controls.Add(this.grdTrapDetails);
            this.Controls.Add(this.ultraLabel4);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.lblTrapsFilteredOut);
            this.Controls.Add(this.lblFilterText);
            this.Controls.Add(this.lblFilterName);
            this.Controls.Add(this.tbxFilterName);
            this.Controls.Add(this.tbxFilterText);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.grdTrapList);
            this.Controls.Add(this.chkFilterByString);
            this.Controls.Add(this.chkFilterByIP);
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.ultraLabel3);
            this.Name = "SnmpTrapLoggerCtrl";
            this.Load += new System.EventHandler(this.OnFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.grdTrapList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsrcTrapList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkFilterByString)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkFilterByIP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsrcTrapDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrapDetails)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
