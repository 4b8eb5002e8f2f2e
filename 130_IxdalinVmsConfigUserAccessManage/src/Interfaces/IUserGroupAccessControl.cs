using System;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.Interfaces
{
    /// <summary>
    /// A page of the user access page's tabs: shows and edits the selected user group through the model provider.
    /// </summary>
    internal interface IUserGroupAccessControl
    {
        IUserAccessModelProvider ModelProvider { set; }

        ISelectionAccessor SelectionAccessor { set; }

        bool Visible { get; set; }

        Guid HelpId { get; }

        void OnAccept();

        void OnActivate();

        void OnCancel();
    }

    /// <summary>A page that filters its rows by the page's filter box.</summary>
    internal interface IFilterableUserGroupAccessControl
    {
        void OnFilterChanged();

        string FilterTextBoxNullText { get; }
    }

    /// <summary>The user group (and user) selected in the user access page's tree.</summary>
    internal interface ISelectionAccessor
    {
        UserGroupBaseDataObject SelectedGroup { get; }
    }

    /// <summary>A page that edits the configuration directly.</summary>
    internal interface IObjectBrokerControl
    {
        ObjectBroker Broker { set; }
    }
}
