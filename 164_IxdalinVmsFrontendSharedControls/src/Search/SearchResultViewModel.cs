/*
 * Wraps one search hit for a list: its title, its result type and the action run when it is
 * chosen. ToString returns the title, and a null action throws at construction.
 */
namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using System;

    public class SearchResultViewModel {
        public SearchResultViewModel(string title, SearchResultType type, Action activate) {
            this.Title = title;
            this.Type = type;
            this.Activate = activate ?? throw new ArgumentNullException(nameof(activate));
        }

        public string Title { get; }

        public SearchResultType Type { get; }

        public Action Activate { get; }

        public override string ToString() {
            return this.Title;
        }
    }
}
