/*
 * Connects sequence playback to live cameo spaces. After the application has started, it accepts
 * device drags onto a cameo and turns them into sequences, and it stops sequences whose cameo
 * content has been replaced. Drag data goes to the loader service, which builds an ISequence bound
 * to an operand made for the cameo under the pointer. CheckAndStartSequencing then asks the user
 * about truncation and overlap before passing the sequence to the cameo sequence service.
 * Content-change events run through IsSequenceTerminated, and a positive result unloads the old
 * sequence and resets the cameo's sequence tool.
 */
using System;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.DragAndDrop.DragAndDropFormats;
using System.Windows.Forms;
using Ixdalin.Utilities;
using Ixdalin.HostApplication.GuiHost;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    public class CameoSequenceController
    {
        private readonly ICameoSequenceDiscoveryService cameoSequenceDiscoveryService;
        private readonly ISequenceLoaderService sequenceLoaderService;
        private readonly ICameoSequenceOperandFactory cameoSequenceOperandFactory;
        private readonly IUserOptions userOptions;
        private readonly ICameoSequenceService cameoSequenceService;

        public CameoSequenceController(IApplication application, ICameoSequenceService cameoSequenceService,
            ICameoSequenceDiscoveryService cameoSequenceDiscoveryService, ISequenceLoaderService sequenceLoaderService,
            ICameoSequenceOperandFactory cameoSequenceOperandFactory, IUserOptions userOptions)
        {
            // Hooking the cameo spaces waits for Started, and only the spaces that GetCameoSpaces
            // returns at that moment get the drag handlers.
            application.Started += ApplicationStarted;
            this.cameoSequenceService = cameoSequenceService;
            this.cameoSequenceDiscoveryService = cameoSequenceDiscoveryService;
            this.sequenceLoaderService = sequenceLoaderService;
            this.cameoSequenceOperandFactory = cameoSequenceOperandFactory;
            this.userOptions = userOptions;
        }

        internal ISequenceLoaderService SequenceLoaderService
        {
            get
            {
                return sequenceLoaderService;
            }
        }

        internal ICameoSequenceOperandFactory CameoSequenceOperandFactory
        {
            get
            {
                return cameoSequenceOperandFactory;
            }
        }

        internal ICameoSequenceService CameoSequenceService
        {
            get
            {
                return cameoSequenceService;
            }
        }

        private void ApplicationStarted(Object sender, EventArgs e)
        {
            // Each live cameo space must also be a WinForms Control, or the cast throws
            // InvalidCastException.
            foreach (var liveCameoSpace in CameoService.GetCameoSpaces<ILiveCameoSpace>())
            {
                ((Control)liveCameoSpace).DragDrop += OnDragDrop;
                ((Control)liveCameoSpace).DragOver += OnDragOver;
            }
            CameoService.CameoContentChanged += CameoService_CameoContentChanged;
        }

        /// <summary>
        /// Sets Copy only when a cameo lies under the pointer and the loader accepts the dragged
        /// devices; in every other case Effect is left as it was.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            ILiveCameoSpace cameoSpace = (ILiveCameoSpace)sender;
            // DragEventArgs X and Y are screen coordinates and are passed to GetCameoAtPoint
            // without conversion.
            ICameo cameo = cameoSpace.GetCameoAtPoint(new System.Drawing.Point(e.X, e.Y));
            if (cameo == null)
            {
                return;
            }
            // The multi-device format is tested first, so a payload that offers both formats is
            // handled as a multi-device drag; the drop handler uses the same order.
            if (e.Data.GetDataPresent(typeof(MultiDeviceDragAndDropFormat)))
            {
                MultiDeviceDragAndDropFormat drag = (MultiDeviceDragAndDropFormat)e.Data.GetData(typeof(MultiDeviceDragAndDropFormat));
                if (SequenceLoaderService.CanLoadAutomaticFrom(drag.DeviceIds))
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
            else if (e.Data.GetDataPresent(typeof(DeviceDragAndDropFormat)))
            {
                DeviceDragAndDropFormat drag = (DeviceDragAndDropFormat)e.Data.GetData(typeof(DeviceDragAndDropFormat));
                // A single device is identified by its device id together with its server id.
                if (SequenceLoaderService.CanLoadFrom(new InstanceId(drag.DeviceId, drag.ServerId)))
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        /// <summary>
        /// The loader checks run again here because the drop does not reuse the DragOver result.
        /// The sender is cast to IFlexibleCameoSpace while DragOver casts it to ILiveCameoSpace, so
        /// the hooked spaces must implement both.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(MultiDeviceDragAndDropFormat)))
            {

                MultiDeviceDragAndDropFormat drag = (MultiDeviceDragAndDropFormat)e.Data.GetData(typeof(MultiDeviceDragAndDropFormat));
                if (SequenceLoaderService.CanLoadAutomaticFrom(drag.DeviceIds))
                {
                    IFlexibleCameoSpace cameoSpace = (IFlexibleCameoSpace)sender;
                    ICameo cameo = cameoSpace.GetCameoAtPoint(new System.Drawing.Point(e.X, e.Y));
                    ISequenceOperand op = CameoSequenceOperandFactory.Create(cameo);

                    // Multi-device drops build an automatic sequence titled with the
                    // Resources.Sequence text that steps at the user's dwell time.
                    ISequence sequence = SequenceLoaderService.LoadAutomatic(Resources.Sequence, drag.DeviceIds,
                        userOptions.SequencingDwellTime, op);
                    CheckAndStartSequencing(sequence, op);
                }
            }
            else if (e.Data.GetDataPresent(typeof(DeviceDragAndDropFormat)))
            {
                DeviceDragAndDropFormat drag = (DeviceDragAndDropFormat)e.Data.GetData(typeof(DeviceDragAndDropFormat));
                InstanceId linkedId = new InstanceId(drag.DeviceId, drag.ServerId);
                if (SequenceLoaderService.CanLoadFrom(linkedId))
                {
                    IFlexibleCameoSpace cameoSpace = (IFlexibleCameoSpace)sender;
                    ICameo cameo = cameoSpace.GetCameoAtPoint(new System.Drawing.Point(e.X, e.Y));
                    ISequenceOperand op = CameoSequenceOperandFactory.Create(cameo);

                    ISequence sequence = SequenceLoaderService.Load(linkedId, op);
                    CheckAndStartSequencing(sequence, op);
                }
            }

        }

        /// <summary>
        /// Returns without starting if the user declines a question. The cut made inside
        /// CheckSequenceStartable only feeds its overlap test and is not passed back, so the
        /// sequence is cut again here before it starts.
        /// </summary>
        public void CheckAndStartSequencing(ISequence sequence, ISequenceOperand op)
        {
            if (!CheckSequenceStartable(sequence, op))
            {
                return;
            }
            sequence = CameoSequenceService.CutSequenceIfExceeds(sequence, op);
            StartSequencing(sequence, op);
        }

        private void StartSequencing(ISequence sequence, ISequenceOperand op)
        {
            CameoSequenceService.StartSequencing(sequence, op, false);
        }

        /// <summary>
        /// Asks at most two yes/no questions: truncation only when the sequence exceeds the space,
        /// and overlap only when SequenceOverlaps is true, because &amp;&amp; skips the dialog
        /// otherwise. Any answer other than Yes returns false.
        /// </summary>
        private bool CheckSequenceStartable(ISequence sequence, ISequenceOperand op)
        {
            if (CameoSequenceService.SequenceExceedsSpace(sequence, op))
            {
                if (DialogResult.Yes == MessageBox.ShowQuestionYesNo(Resources.SequenceShownIncomplete))
                {
                    sequence = CameoSequenceService.CutSequenceIfExceeds(sequence, op);
                }
                else
                {
                    return false;
                }
            }
            if (CameoSequenceService.SequenceOverlaps(sequence, op) && DialogResult.Yes != MessageBox.ShowQuestionYesNo(Resources.WouldOverlap))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the enumeration has no first element; a null argument throws.
        /// </summary>
        private static bool IsEmpty(System.Collections.IEnumerable e)
        {
            return !e.GetEnumerator().MoveNext();
        }

        /// <summary>
        /// Decides whether the cameo's previous sequence has lost this cameo. If no sequences are
        /// known, or the old content had no sequence, the result is false; if the new content has
        /// no sequence, it is true. Example: old content from sequence A and new content from B,
        /// with the cameo part of both A and B, gives true; with the cameo only in B, it gives
        /// false.
        /// </summary>
        private bool IsSequenceTerminated(ICameo cameo, ICameoContent oldContent)
        {
            if (IsEmpty(cameoSequenceDiscoveryService.FindAll()))
            {
                return false;
            }
            ISequence oldSequence = cameoSequenceDiscoveryService.Find(oldContent);
            if (oldSequence == null)
            {
                return false;
            }
            ISequence newSequence = cameoSequenceDiscoveryService.Find(cameo.Content);
            if (newSequence == null)
            {
                return true;
            }
            Boolean replacement = oldSequence.Equals(newSequence);
            if (replacement)
            {
                // main use case: step sequence on single cameo with current cameo
                return false;
            }
            Boolean newSequenceContainsCameo = CameoSequenceService.SequenceContainsCameo(newSequence, cameo);
            Boolean oldSequenceContainsCameo = CameoSequenceService.SequenceContainsCameo(oldSequence, cameo);
            Boolean inBoth = newSequenceContainsCameo && oldSequenceContainsCameo;
            if (inBoth)
            {
                return true;
            }
            // other use cases: stop or item disabling in multicam sequences
            return false;
        }

        /// <summary>
        /// Only live cameos are handled. On termination the old sequence is found again by its old
        /// content and unloaded before it is disposed. The tool is disabled and the info text
        /// cleared even if that lookup returns null.
        /// </summary>
        private void CameoService_CameoContentChanged(ICameo cameo, ICameoContent oldContent)
        {
            if (!CameoService.IsLiveCameo(cameo))
            {
                return;
            }
            if (IsSequenceTerminated(cameo, oldContent))
            {
                ISequence sequence = cameoSequenceDiscoveryService.Find(oldContent);
                if (sequence != null)
                {
                    sequence.Unload();
                    sequence.Dispose();
                }
                cameo.SequenceTool.State = CameoToolState.Disabled;
                cameo.InfoText = String.Empty;
            }
        }
    }
}
