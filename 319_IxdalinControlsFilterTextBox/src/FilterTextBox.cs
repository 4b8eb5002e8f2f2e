using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.Vms.Filter;

namespace Ixdalin.Controls
{
    /// <summary>
    /// A box the user types a filter text into: each change of the text makes a filter through
    /// <see cref="FilterFactory"/> and raises <see cref="FilterChanged"/> (no filter for an empty text). A text
    /// the user confirms (Enter, or leaving the box) goes to the top of the recent list, which drops down.
    /// </summary>
    public class FilterTextBox : ComboBox
    {
        private IList<string> recentList = new List<string>();

        public FilterTextBox()
        {
            MaxRecentEntries = 10;
        }

        /// <summary>
        /// Dialogs' designers give the box a transparent background (096); the box keeps its own then, since Mono's
        /// ComboBox passes its color on to its text box, which takes no transparent color.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                if (value.A == 255)
                {
                    base.BackColor = value;
                }
            }
        }

        public event EventHandler<FilterChangedEventArgs> FilterChanged;

        [Browsable(false)]
        public IFilterFactory FilterFactory { get; set; }

        /// <summary>The texts used last, newest first; shared by the boxes that are given the same list.</summary>
        [Browsable(false)]
        public IList<string> RecentList
        {
            get { return recentList; }
            set { recentList = value ?? new List<string>(); }
        }

        public int MaxRecentEntries { get; set; }

        /// <summary>The hint for an empty box.</summary>
        public string NullText { get; set; }

        /// <summary>Gives the box its default size again (after a toolbar stretched it).</summary>
        public void ResetSize()
        {
            Size = DefaultSize;
        }

        /// <summary>Clears the text, which ends filtering.</summary>
        public void StopFiltering()
        {
            Text = string.Empty;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            IFilter filter = FilterFactory == null ? null : FilterFactory.CreateFilter(Text);
            FilterChanged?.Invoke(this, new FilterChangedEventArgs(filter));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
            {
                AddRecent(Text);
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            AddRecent(Text);
        }

        protected override void OnDropDown(EventArgs e)
        {
            Items.Clear();
            foreach (string text in recentList)
            {
                Items.Add(text);
            }
            base.OnDropDown(e);
        }

        private void AddRecent(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            recentList.Remove(text);
            recentList.Insert(0, text);
            while (recentList.Count > MaxRecentEntries)
            {
                recentList.RemoveAt(recentList.Count - 1);
            }
        }
    }
}
