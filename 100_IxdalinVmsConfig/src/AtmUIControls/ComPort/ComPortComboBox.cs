using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.AtmUIControls.ComPort
{
    /// <summary>   Control to select a com port number. </summary>
    public partial class ComPortComboBox : UserControl
    {
        /// <summary>   Number of ports. </summary>
        private const int ComPortAmount = 8;

        /// <summary>   Event that handles "ComPortChanged" event. </summary>
        public event EventHandler ComPortChanged;

        /// <summary>   Gets or sets the selected com port. </summary>
        ///
        /// <value> The com port. </value>
        [Browsable(true)]
        [DefaultValue(0)]
        public int SelectedComPort
        {
            // Returns 0 when nothing is selected, for example when all eight ports are ignored and
            // no none entry was added. This equals the none entry's number, so the two cases
            // cannot be told apart.
            get
            {
                if (comboBox.SelectedValue == null)
                {
                    return 0;
                }

                // The cast relies on ValueMember being "Number", so SelectedValue holds the item's
                // int number.
                return (int)comboBox.SelectedValue;
            }

            set
            {
                comboBox.SelectedValue = value;
            }
        }

        /// <summary>   Initializes a new instance of the <see cref="ComPortComboBox"/> class. </summary>
        public ComPortComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the com port collection without reserved ports. Optionally add a none value.
        /// </summary>
        ///
        /// <param name="addNoneValue"> True to include a none entry. </param>
        public void Initialize(bool addNoneValue)
        {
            Initialize(new List<int>(), addNoneValue);
        }

        /// <summary>   Initializes the com port collection. </summary>
        ///
        /// <param name="ignorePortNumbers">    The currently reserved port numbers. </param>
        public void Initialize(IEnumerable<int> ignorePortNumbers)
        {
            Initialize(ignorePortNumbers, false);
        }

        /// <summary>   Initializes the com port collection. </summary>
        ///
        /// <param name="ignorePortNumbers">    The currently reserved port numbers. </param>
        /// <param name="addNoneValue">         True to add a none value. </param>
        public void Initialize(IEnumerable<int> ignorePortNumbers, bool addNoneValue)
        {
            if (ignorePortNumbers == null)
            {
                throw new ArgumentNullException("ignorePortNumbers");
            }

            List<ComPortItem> ports = new List<ComPortItem>();

            if (addNoneValue)
            {
                // Number 0 marks the none entry and sits ahead of the real ports.
                ports.Add(new ComPortItem(0, Resource.None));
            }

            // Only ports 1 to 8 are offered. For example, ignoring {2, 5} leaves 1, 3, 4, 6, 7 and
            // 8. Ignored numbers outside this range have no effect.
            for (int ixPortCounter = 1; ixPortCounter <= ComPortAmount; ixPortCounter++)
            {
                if (ignorePortNumbers.Contains(ixPortCounter))
                {
                    continue;
                }

                ports.Add(new ComPortItem(ixPortCounter, string.Format(Resource.ComPortNameFormat, ixPortCounter)));
            }

            // Binding a new list changes the selection and so raises ComPortChanged. Callers that
            // are restoring a value must suppress that event.
            comboBox.DataSource = ports;
        }

        /// <summary>   Event that handles the "SelectedIndexChanged" event of the comboBox control. </summary>
        ///
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Event information. </param>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This fires on every index change, including programmatic ones from Initialize and
            // SelectedComPort.
            if (ComPortChanged != null)
            {
                ComPortChanged(this, EventArgs.Empty);
            }
        }
    }
}
