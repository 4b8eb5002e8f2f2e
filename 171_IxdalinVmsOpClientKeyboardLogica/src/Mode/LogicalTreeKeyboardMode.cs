/*
 * A soft-key mode that browses the logical tree on the keyboard display. The constructor checks
 * its dependencies and builds a TreePanelController wired to the left and right action providers.
 * Exiting from the tree goes through a QuitReceiver to the switcher. Enter subscribes to the
 * keyboard's redraw request and draws the panel, and Leave unsubscribes. OnSoftKey turns the
 * fourteen soft keys into a row and column for the controller.
 */
using System;
using Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ModeImp;
using Ixdalin.Vms.Shared;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;
using Ixdalin.Vms.Shared.Keyboard.Services;
using Ixdalin.Vms.Frontend.OpClient.Communication;

using Ixdalin.Vms.Frontend.Shared.StructuralTree;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Mode
{
    public sealed class LogicalTreeKeyboardMode : ISoftKeyMode
    {
        private TreePanelController imp;
        private IKeyboard keyboard;

        public LogicalTreeKeyboardMode(
            IActionProviderServiceFactory actionProviderFactory,
            ISelectionNodeFeedbackConsumer selectionNodeFeedbackConsumer, 
            ISoftKeyModeSwitcher switcher,
            IAlphaNumericDisplayDrawingContext drawingContext,
            ILogicalTreeNodeAccessor nodeAccessor, 
            IDisplayNameProviderService nodeTextProvider, 
            IKeyboard keyboard,
            IMultisiteStatusProvider multisiteStatusProvider) {
            // keyboard is the only argument not checked. If it is null, Enter and Leave skip the
            // redraw subscription and the mode still works.
            if (null == actionProviderFactory) {
                throw new ArgumentNullException("actionProviderFactory");
            }
            if (null == selectionNodeFeedbackConsumer) {
                throw new ArgumentNullException("selectionNodeFeedbackConsumer");
            }
            if (null == switcher) {
                throw new ArgumentNullException("switcher");
            }
            if (null == drawingContext) {
                throw new ArgumentNullException("drawingContext");
            }
            if (null == nodeAccessor) {
                throw new ArgumentNullException("nodeAccessor");
            }
            if (null == nodeTextProvider) {
                throw new ArgumentNullException("nodeTextProvider");
            }
            if (null == multisiteStatusProvider) {
                throw new ArgumentNullException("multisiteStatusProvider");
            }

            this.keyboard = keyboard;
            // The controller takes the two providers out of the factory once, here. Later changes
            // to the factory do not reach it.
            imp = new TreePanelController(actionProviderFactory.LeftPanelActionProviderService,
                actionProviderFactory.RightPanelActionProviderService,
                selectionNodeFeedbackConsumer,
                new QuitReceiver(switcher),
                drawingContext,
                nodeAccessor,
                nodeTextProvider,
                multisiteStatusProvider);
        }

        #region ISoftKeyMode implementation

        void ISoftKeyMode.Enter() {
            if (null != keyboard) { 
                // Each Enter adds one handler, so Enter and Leave must come in pairs. Otherwise a
                // redraw request would run Initialize once per extra subscription.
                keyboard.RequestRedraw += keyboard_RequestRedraw;
            }
            imp.Initialize();
        }

        private void keyboard_RequestRedraw(object sender, EventArgs e) {
            // A redraw request rebuilds the panel from the starting level. It clears the display
            // and loses any level or scroll position the user had reached.
            imp.Initialize(); 
        }

        void ISoftKeyMode.Leave() {
            if (null != keyboard) { 
                keyboard.RequestRedraw -= keyboard_RequestRedraw;
            }
        }

        /// <summary>
        /// Keys outside Soft1–Soft14 are ignored.
        /// </summary>
        void ISoftKeyMode.OnSoftKey(KeyboardKey key) {
            if (IsSoftKey(key)) {
                ScrollListKeyPressEventArgs args;
                if (IsLeftSoftKey(key)) {
                    // The row is the key's numeric value minus 1 for left keys and minus 8 for
                    // right keys. Rows come out as 0–6 only when Soft1 and Soft8 have the values 1
                    // and 8. Otherwise the controller throws IndexOutOfRangeException.
                    args = new ScrollListKeyPressEventArgs((int)key - 1, TreePanelController.LeftColumnIndexInGlobalDC);
                }
                else {
                    args = new ScrollListKeyPressEventArgs((int)key - 8, TreePanelController.RightColumnIndexInGlobalDC);
                }
                ((IScrollListKeyEventConsumer) imp).OnKeyPress(args);
            }
        } 
                
        #endregion ISoftKeyMode implementation

        #region <Auxiliary methods>

        private static bool IsSoftKey(KeyboardKey key) {
            return IsLeftSoftKey(key) || IsRightSoftKey(key);
        }

        private static bool IsLeftSoftKey(KeyboardKey key) {
            // These ranges compare numeric values, so they depend on Soft1–Soft7 and Soft8–Soft14
            // being contiguous in KeyboardKey.
            return (int)key >= (int)KeyboardKey.Soft1 && (int)key <= (int)KeyboardKey.Soft7;
        }

        private static bool IsRightSoftKey(KeyboardKey key) {
            return (int)key >= (int)KeyboardKey.Soft8 && (int)key <= (int)KeyboardKey.Soft14;
        }

        #endregion </Auxiliary methods>
    }
}
