/*
 * Provides a drop-down editor that shows recording targets as a tree. BuildTree recursively turns
 * the target hierarchy into nodes. It drops targets the predicate rejects, and keeps a target that
 * fails IsValidTarget only when some descendant survives. OnBeforeSelect cancels picks of invalid
 * targets, and OnAfterSelect closes the drop-down once a pick succeeds. Warning icons mark targets
 * whose parent differs from the original target's parent. Their tooltips live in a dictionary
 * shared with TreeTooltipCreationFilter. CheckValidTargetFunc must be set before building; while
 * it is null every target counts as invalid, so the tree ends up empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit.UltraGridTools.DropDownEditors;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Vms.Config.CameraSetting
{
    [DesignerCategory("")]
    internal sealed class RecordingTargetDropDown :
        DropDownControlWithMessage<DropDownUltraTree<RecordingTargetData>, RecordingTargetData>
    {
        /// <summary>
        /// Decides whether a target may be selected; IsValidTarget returns false for every target
        /// while this is null.
        /// </summary>
        public Func<RecordingTargetData, bool> CheckValidTargetFunc { get; set; }
        /// <summary>
        /// Target types without an entry here get no left image on their node.
        /// </summary>
        public static IDictionary<RecordingTargetType, Image> RecordingTargetImages = new Dictionary<RecordingTargetType, Image>
        {
            { RecordingTargetType.None, Resource.NoRecording_16 },
            { RecordingTargetType.PrimaryVrm,  Resource.VRM_16 },
            { RecordingTargetType.SecondaryVrm, Resource.VRMSecondary_16 },
            { RecordingTargetType.VrmPool, Resource.VrmPool_16 },
            { RecordingTargetType.StreamingGateway, Resource.StreamingGateway_16 },
        };

        private readonly DropDownUltraTree<RecordingTargetData> tree;
        /// <summary>
        /// Filled by CreateRecordingTargetTreeNode and read by TreeTooltipCreationFilter, which
        /// holds this same instance.
        /// </summary>
        private readonly IDictionary<UltraTreeNode, string> treeNodeTooltips = new Dictionary<UltraTreeNode, string>();

        public RecordingTargetDropDown(EventHandler<DroppingDownEventArgs> onDroppingDown) : base(CreateTreeControl())
        {
            tree = Control;
            tree.BeforeSelect += OnBeforeSelect;
            tree.AfterSelect += OnAfterSelect;
            // The filter reads the shared dictionary at element creation time, so entries added
            // later by BuildTree still get their tooltips.
            tree.CreationFilter = new TreeTooltipCreationFilter(treeNodeTooltips);
            // Measured in the constructor, before BuildTree has added any nodes.
            MinimumSize = Control.CalculateRequiredSize();
            MaximumSize = new Size(300, 400);
            DroppingDown += onDroppingDown;
            MessageIcon = Resource.TargetWarning_16;
        }

        private static DropDownUltraTree<RecordingTargetData> CreateTreeControl()
        {
            var control = new DropDownUltraTree<RecordingTargetData>(node => node.Tag as RecordingTargetData);
            control.BorderStyle = UIElementBorderStyle.None;
            control.ParentFormAutoSizeMode = ParentAutoSizeMode.ToParentHeight;

            return control;
        }

        /// <summary>
        /// A successful pick of the None target returns true with a null value, so "no recording"
        /// is still reported as a valid choice.
        /// </summary>
        public override bool TryGetSelectedValue(out RecordingTargetData value)
        {
            if (!base.TryGetSelectedValue(out value))
            {
                return false;
            }


            if (value != null && value.TargetType == RecordingTargetType.None)
            {
                value = null;
            }

            return true;
        }

        private void OnBeforeSelect(object sender, BeforeSelectEventArgs e)
        {
            RecordingTargetData target = null;
            // Only a single-node selection is checked; with zero or several new selections, target
            // stays null and nothing is cancelled.
            if (e.NewSelections.Count == 1)
            {
                target = e.NewSelections[0].Tag as RecordingTargetData;
            }

            if (target != null && !IsValidTarget(target))
            {
                e.Cancel = true;
            }
        }

        private void OnAfterSelect(object sender, SelectEventArgs e)
        {
            // Invalid targets never reach this point, because OnBeforeSelect cancelled them.
            this.CloseDropDown();
        }

        public void Clear()
        {
            tree.Nodes.Clear();
            Message = null;
        }

        public void BuildTree(IEnumerable<RecordingTargetData> recordingTargets, RecordingTargetData selectedRecordingTarget,
            RecordingTargetData originalRecordingTarget,
            Func<RecordingTargetData, bool> predicate)
        {
            tree.Nodes.Clear();
            var validNodes = recordingTargets.Select(
                target => CreateRecordingTargetTreeNode(target, originalRecordingTarget, predicate)).Where(node => node != null);
            tree.Nodes.AddRange(validNodes.ToArray());
            // Runs after AddRange, because the value can only be matched against nodes already in
            // the tree.
            tree.SetSelectedValue(selectedRecordingTarget);
        }

        private UltraTreeNode CreateRecordingTargetTreeNode(RecordingTargetData target, RecordingTargetData originalRecordingTarget,
            Func<RecordingTargetData, bool> predicate)
        {
            if (!predicate(target))
            {
                return null;
            }

            // A random key keeps node keys unique even when two targets share a ShortName.
            var node = new UltraTreeNode(Guid.NewGuid().ToString(), target.ShortName) { Tag = target };
            // VRM nodes start expanded only when there is no original target; once one exists,
            // everything starts collapsed.
            node.Expanded = (originalRecordingTarget == null) &&
                            (target.TargetType == RecordingTargetType.PrimaryVrm ||
                             target.TargetType == RecordingTargetType.SecondaryVrm);
            if (RecordingTargetImages.TryGetValue(target.TargetType, out Image image))
            {
                node.LeftImages.Add(image);
            }

            // For example, if the original target sits under one VRM and a valid candidate sits
            // under a different Parent instance, the node gets the warning icon and the loss
            // tooltip.
            if (originalRecordingTarget != null && IsValidTarget(target) && !ReferenceEquals(target.Parent, originalRecordingTarget.Parent))
            {
                node.RightImages.Add(Resource.TargetWarning_16);
                treeNodeTooltips[node] = Resource.RecordingLossWarningTooltip;
            }

            // Children are built depth-first with the same predicate; a child the predicate
            // rejects takes its whole subtree with it.
            foreach (var childTarget in target.Children)
            {
                var childNode = CreateRecordingTargetTreeNode(childTarget, originalRecordingTarget, predicate);
                if (childNode != null)
                {
                    node.Nodes.Add(childNode);
                }
            }

            // An invalid target is kept only as a container, for example a non-selectable VRM that
            // still holds a valid pool child.
            if (!IsValidTarget(target) && node.Nodes.Count == 0)
            {
                return null;
            }

            return node;
        }

        private bool IsValidTarget(RecordingTargetData target)
        {
            return CheckValidTargetFunc != null && CheckValidTargetFunc(target);
        }

        private sealed class TreeTooltipCreationFilter : IUIElementCreationFilter
        {
            private readonly IDictionary<UltraTreeNode, string> tooltips;

            public TreeTooltipCreationFilter(IDictionary<UltraTreeNode, string> tooltips)
            {
                this.tooltips = tooltips;
            }

            public bool BeforeCreateChildElements(UIElement parent)
            {
                // Returning false lets the default child elements be created before
                // AfterCreateChildElements adjusts them.
                return false;
            }

            public void AfterCreateChildElements(UIElement parent)
            {
                // Every image element of a node with a dictionary entry gets the tooltip,
                // including its left type icon.
                if (parent is ImageUIElement image)
                {
                    var treeNode = (TreeNodeUIElement)image.GetAncestor(typeof(TreeNodeUIElement));
                    if (tooltips.TryGetValue(treeNode.Node, out var tooltip))
                    {
                        image.ToolTipItem = new TooltipProvider(tooltip);
                    }
                }
            }
        }

        private sealed class TooltipProvider : IToolTipItem
        {
            private readonly string text;

            public TooltipProvider(string text)
            {
                this.text = text;
            }

            public ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement element,
                UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault)
            {
                // The default tooltip info is ignored, and the fixed text is shown at the mouse
                // position.
                return new ToolTipInfo(mousePosition) { ToolTipText = this.text };
            }
        }
    }
}
