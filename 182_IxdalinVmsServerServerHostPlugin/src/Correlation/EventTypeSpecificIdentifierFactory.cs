/*
 * Chooses the extra value that tells apart alarms sharing a device and event type. For face
 * recognition events that value is the primary subject id taken from the event's call arguments.
 * For state-changed events it is the new state, and for all other events it is null. A face
 * recognition event that is not a metadata event, or that lacks the subject key, raises
 * ArgumentException.
 */
using System;
using Ixdalin.Vms.Shared.Events.EventInterfaces;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.Correlation
{
    internal class EventTypeSpecificIdentifierFactory : IEventTypeSpecificIdentifierFactory
    {
        public static readonly string FaceRecognitionPrimarySubjectIdKey =
            FaceRecognitionEventPropertyNames.PrimarySubjectId;

        public IEventTypeSpecificIdentifier CreateEventTypeSpecificIdentifier(IEvent anEvent)
        {
            // A null event fails both checks and yields null.
            if (anEvent?.EventTypeIdString == "FaceRecognitionEventId")
            {
                var metadataEvent = anEvent as IMetaDataEvent;
                if (metadataEvent == null)
                {
                    throw new ArgumentException("The event is not a IMetaDataEvent.");
                }

                if (metadataEvent.EventCallArguments.TryGetValue(FaceRecognitionPrimarySubjectIdKey,
                    out var faceIdObject))
                {
                    // The unboxing cast throws InvalidCastException if the stored value is not a
                    // Guid, and NullReferenceException if it is null.
                    return new IdentifierForFaceRecognitionEvent((Guid) faceIdObject);
                }

                throw new ArgumentException("The event does not have an entry for key '" +
                                            FaceRecognitionPrimarySubjectIdKey +
                                            "' in its EventCallArguments dictionary.");
            }

            // This check comes after the face recognition branch, so a face recognition event that
            // is also a state change is keyed by subject id.
            if (anEvent is IStateChangedEvent stateChangedEvent)
            {
                return new IdentifierForStateChangeEvent(stateChangedEvent.NewState);
            }

            return null;
        }
    }
}
