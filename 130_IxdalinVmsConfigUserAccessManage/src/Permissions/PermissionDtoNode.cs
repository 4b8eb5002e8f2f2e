using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using log4net;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Vms.Config.UserAccessManagement.Permissions
{
    /// <summary>
    /// Tree node bound by name to one boolean property of a directive transfer object. Its check
    /// state and the property are kept in step, and child nodes follow their parent.
    /// </summary>
    internal class PermissionDtoNode : UltraTreeNode
    {
        private readonly string propertyName;
        private readonly BaseDataTransferObject userGroupDirective;
        private readonly Action<PermissionDtoNode, EventArgs> notifyPermissionNodeChanged;

        internal PermissionDtoNode(string propertyName, BaseDataTransferObject userGroupDirective, Action<PermissionDtoNode, EventArgs> notifyPermissionNodeChanged)
        {
            // All three arguments are required; a null fails at construction rather than on first
            // use.
            this.propertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
            this.userGroupDirective = userGroupDirective ?? throw new ArgumentNullException(nameof(userGroupDirective));
            this.notifyPermissionNodeChanged = notifyPermissionNodeChanged ?? throw new ArgumentNullException(nameof(notifyPermissionNodeChanged));
        }

        internal void InitializePermissions()
        {
            // Without an enforced state the node mirrors the stored permission and is enabled only
            // while a parent permission node is checked. Root nodes and nodes under other node
            // types are always enabled.
            if (EnforcedCheckState == null)
            {
                CheckedState = IsPermissionSet(userGroupDirective, propertyName)
                    ? CheckState.Checked
                    : CheckState.Unchecked;

                Enabled = Parent is not PermissionDtoNode parent || parent.CheckedState == CheckState.Checked;
            }
            else
            {
                // An enforced state overrides the stored value and the node can only be edited
                // when it is enforced to Checked.
                CheckedState = (CheckState)EnforcedCheckState!;
                Enabled = EnforcedCheckState == CheckState.Checked;

                // Indeterminate maps to no boolean, so the stored value is left alone in that
                // case.
                if (CheckedState != CheckState.Indeterminate)
                {
                    bool isPermissionSet = IsPermissionSet(userGroupDirective, propertyName);
                    bool requiredValue = CheckedState == CheckState.Checked;
                    if (isPermissionSet != requiredValue)
                    {
                        // Writes the enforced value back to the directive, which also raises the
                        // change callback, so stored data matches the display.
                        UpdatePermission(); // fix permission
                        Logger.InfoFormat("Permission has been updated for consistency reasons: {0}={1}, {2}={3}, oldValue={4}, newValue={5}",
                            nameof(userGroupDirective), userGroupDirective, nameof(propertyName), propertyName, isPermissionSet, requiredValue);
                    }
                }
            }

            // Recurses depth first; a parent is initialised before its children so their enabled
            // state can read the parent's check state.
            foreach (PermissionDtoNode childNode in Nodes.OfType<PermissionDtoNode>())
            {
                childNode.InitializePermissions();
            }
        }

        /// <summary>
        /// Allows to enforce a specific check state of this node and its children.
        /// </summary>
        internal CheckState? EnforcedCheckState { get; set; }

        /// <summary>
        /// Ensures that the associated permissions and set and the visual display (checked/un-checked, enabled/disabled) follow the parent nodes status.
        /// </summary>
        internal void UpdatePermission()
        {
            UpdatePermission(null);
        }

        /// <summary>
        /// Ensures that the associated permissions and set and the visual display (checked/un-checked, enabled/disabled) follow the parent nodes status.
        /// </summary>
        /// <param name="parentNode">If null, this node is considered a directive object allow/deny node. Else the consistency of this node is ensured
        /// with respect to the given paretn node, which means this node is enabled/disabled or checked/unchecked considered the given parent node.
        /// In that case a permissions is considered activated, only if the parent pe permission is activated too.</param>
        internal void UpdatePermission(PermissionDtoNode parentNode)
        {
            if (parentNode != null)
            {
                // A child takes its parent's state unless enforced; for example, unchecking the
                // parent unchecks and disables every non-enforced descendant.
                var newCheckState = EnforcedCheckState ?? parentNode.CheckedState; // enforced state or state of parent node.
                CheckedState = newCheckState;
                Enabled = newCheckState == CheckState.Checked;
            }

            // Written after this node's state is final and before the children, so each level is
            // stored in order from the top.
            UpdateDirectiveImp();

            foreach (PermissionDtoNode childNode in Nodes.OfType<PermissionDtoNode>())
            {
                childNode.UpdatePermission(this);
            }
        }

        /// <summary>
        /// Unchecks this node and updates all associated directives and sub/child nodes accordingly.
        /// </summary>
        internal void Uncheck()
        {
            CheckedState = CheckState.Unchecked;
            UpdatePermission();
        }

        private void UpdateDirectiveImp()
        {
            if (CheckedState != CheckState.Indeterminate)
            {
                SetPermission(CheckedState == CheckState.Checked, userGroupDirective, propertyName);
            }
        }

        private void SetPermission(bool permissionStatus, BaseDataTransferObject directive, string apropertyName)
        {
            var dataObjectType = directive.GetType();
            // Property lookup is by exact public name; a misspelt name throws here instead of
            // failing silently.
            PropertyInfo? fooProperty = dataObjectType.GetProperty(apropertyName);
            if (fooProperty == null)
            {
                throw new InvalidOperationException("property info not available for " + apropertyName);
            }

            MethodInfo? propGetMethod = fooProperty.GetGetMethod();
            var currentPermission = (bool)propGetMethod!.Invoke(directive, Array.Empty<object>());

            // Only real changes are written and reported, so repeated updates raise no spurious
            // notifications.
            if (currentPermission != permissionStatus)
            {
                MethodInfo? propSetMethod = fooProperty.GetSetMethod();
                propSetMethod!.Invoke(directive, new object[] {permissionStatus});
                NotifyPermissionChanged();
            }
        }

        private bool IsPermissionSet(BaseDataTransferObject directive, string apropertyName)
        {
            var dataObjectType = directive.GetType();
            PropertyInfo? fooProperty = dataObjectType.GetProperty(apropertyName);
            // Assumes the property exists and is a bool; otherwise this throws.
            MethodInfo? propGetMethod = fooProperty!.GetGetMethod();
            return (bool)propGetMethod!.Invoke(directive, null)!;
        }

        private void NotifyPermissionChanged()
        {
            notifyPermissionNodeChanged(this, EventArgs.Empty);
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(PermissionDtoNode));
    }
}
