/*
 * Builds PermissionDtoNode instances that all share the directive object and change callback
 * passed to the constructor, so every node created here reads and writes its boolean property on
 * that same object and reports changes through that same callback.
 */
using System;
using System.Drawing;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;

namespace Ixdalin.Vms.Config.UserAccessManagement.Permissions
{
    internal class PermissionDtoNodeFactory
    {
        private readonly BaseDataTransferObject userGroupDirective;
        private readonly Action<PermissionDtoNode, EventArgs> notifyPermissionNodeChanged;

        internal PermissionDtoNodeFactory(BaseDataTransferObject userGroupDirective, Action<PermissionDtoNode, EventArgs> notifyPermissionNodeChanged)
        {
            // No null checks here; the PermissionDtoNode constructor throws ArgumentNullException
            // at the first Create call if either value is null.
            this.userGroupDirective = userGroupDirective;
            this.notifyPermissionNodeChanged = notifyPermissionNodeChanged;
        }

        internal PermissionDtoNode Create(string propertyName, string nodeName)
        {
            // Passing null means no left image is added.
            return Create(propertyName, nodeName, null);
        }

        internal PermissionDtoNode Create(string propertyName, string nodeName, Bitmap? image)
        {
            var node = new PermissionDtoNode(propertyName, userGroupDirective, notifyPermissionNodeChanged);
            node.Text = nodeName;
            // The key equals the display text, so nodes are looked up by their visible name.
            node.Key = nodeName;
            if (image != null)
            {
                node.LeftImages.Add(image);
            }
            return node;
        }
    }
}
