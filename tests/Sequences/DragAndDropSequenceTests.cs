/*
 * Checks that the drag-and-drop sequence factory turns a stored sequence into steps and actions
 * ordered by Position and numbered from one. The test writes a one-object wiring file to a temp
 * folder, pushes it as the service-provider context, builds a camera and a two-step sequence in a
 * file-backed repository, and asks the factory, resolved by name, for a dragged sequence. It also
 * checks that an object that is not a sequence yields null.
 */
using System;
using System.IO;
using System.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Sequence;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.Sequences
{
    public class DragAndDropSequenceTests
    {
        [Fact]
        public void ADraggedSequenceHasItsStepsAndActionsInPositionOrderNumberedFromOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dnd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The wiring holds only the factory, so resolving DragAndDropSequenceFactory loads its
            // implementation from the assembly given in the type string.
            File.WriteAllText(Path.Combine(dir, "wiring.xml"), "<objects><object id='DragAndDropSequenceFactory' type='" +
                "Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence.Imp.DragAndDropSequenceFactory, Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence.Imp'/></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + Path.Combine(dir, "wiring.xml") });

            RegisterCorePackages.Register();
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "config.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    var camera = new StreamingGatewayCameraDataObject { DisplayName = "Gate" };
                    broker.Add(camera);
                    var sequence = new SequenceDataObject("Tour", 12, 4);
                    broker.Add(sequence);
                    // Steps are added out of order, position 1 before 0, so the result shows
                    // sorting by Position and not by insertion; a dwell time of 5 + position gives
                    // 5 for position 0 and 6 for position 1.
                    foreach (int position in new[] { 1, 0 })
                    {
                        var step = new SequenceStepDataItem { DwellTime = 5 + position, Position = position };
                        sequence.SequenceStepList.Add(step);
                        if (position == 1)
                        {
                            // Only the position-1 step gets an action, so after sorting it is the
                            // last step, and its action at position 0 is expected as number 1.
                            step.SequenceStepsActionList.Add(new SequenceStepActionsDataItem { Position = 0, VideoDevice = camera });
                        }
                    }

                    var dragged = ServiceProvider.GetObject<IDragAndDropSequenceFactory>("DragAndDropSequenceFactory").CreateSequence(sequence);

                    // Positions 0 and 1 become step numbers 1 and 2.
                    Assert.Equal(new[] { 1, 2 }, dragged.SequenceSteps.Select(s => s.StepNr).ToArray());
                    Assert.Equal(new[] { 5, 6 }, dragged.SequenceSteps.Select(s => s.DwellTime).ToArray());
                    var action = dragged.SequenceSteps.Last().SequenceActions.Single();
                    Assert.Equal(1, action.ActionNumber);
                    Assert.Same(camera, action.CameoDisplayable);
                    // CameraConfigured is expected to agree with the dragged sequence not being
                    // empty.
                    Assert.Equal(action.CameraConfigured, !dragged.IsEmpty);
                    // A camera is not a sequence, so the factory returns null instead of a dragged
                    // sequence.
                    Assert.Null(ServiceProvider.GetObject<IDragAndDropSequenceFactory>("DragAndDropSequenceFactory").CreateSequence(camera));
                }
            }
        }
    }
}
