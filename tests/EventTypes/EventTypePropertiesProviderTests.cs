/*
 * Checks lookups in the event type properties provider. State and signal event types sit in
 * separate tables, one id may be in both, and an unknown id gives null. A state entry carries its
 * enum type, its localized name and its ordered states, and GetStateIndex finds a value's position
 * or -1. The helpers that translate contract state names into shared enum values and event ids
 * into display names and tree locations are checked against the same provider.
 */
using System.Linq;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.RemoteInterfaces.SharedEnums;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using Xunit;

namespace Ixdalin.Tests.EventTypes
{
    /// <summary>
    /// The event type registry (149): state and signal events in two tables, their names from Ixdalin.Vms.Core's
    /// resources, state values by the state enum's distinct values.
    /// </summary>
    public class EventTypePropertiesProviderTests
    {
        /// <summary>
        /// One provider is shared by all the tests, which only read from it.
        /// </summary>
        private static readonly EventTypePropertiesProvider Provider = new EventTypePropertiesProvider();

        [Fact]
        public void StateAndSignalEventsAreLookedUpInTheirOwnTable()
        {
            var state = Provider.GetStateEventTypeProperties("ConnectionStateId");
            Assert.Equal(typeof(ConnectionState), state.StateEnum);
            Assert.Equal("Connection state", state.LocalizedName);
            Assert.Null(Provider.GetSignalEventTypeProperties("ConnectionStateId"));
            Assert.Null(Provider.GetStateEventTypeProperties("ServerResetEventId"));
            Assert.Equal("ServerResetEvent", Provider.GetSignalEventTypeProperties("ServerResetEventId").OrMemberName);

            // The same id stands in both tables.
            Assert.NotNull(Provider.GetStateEventTypeProperties("DiskFullId"));
            Assert.NotNull(Provider.GetSignalEventTypeProperties("DiskFullId"));
            Assert.Null(Provider.GetStateEventTypeProperties("NoSuchId"));
        }

        [Fact]
        public void AStateIsFoundByItsValueAndAliasesNameNoStateOfTheirOwn()
        {
            var relay = Provider.GetStateEventTypeProperties("RelayStateId");
            // States are listed in this order, so RelayOn at index 1 is the state named "Active".
            Assert.Equal(new[] { "Inactive", "Active", "Unknown", "Error" }, relay.States.Select(s => s.LocalizedName));
            Assert.Equal(1, relay.GetStateIndex(RelayState.RelayOn));
            // A value of another enum is not found in the relay states and gives -1.
            Assert.Equal(-1, relay.GetStateIndex(InputState.Active));

            Assert.Equal(2, Provider.GetStateEventTypeProperties("MotionDetectedId").States.Count);
        }

        [Fact]
        public void ContractStatesAndEventNamesAreTranslated()
        {
            // Lowercase "connected" maps to Connected, so the name match ignores case. A name that
            // is not a state, or the Unknown event type, gives null.
            Assert.Equal(ConnectionState.Connected, StateEnumTypesHelper.ContractsStateTypePlusValue2SharedEnumValueObject(StateEventType.Connection, "connected", Provider));
            Assert.Null(StateEnumTypesHelper.ContractsStateTypePlusValue2SharedEnumValueObject(StateEventType.Connection, "Sleeping", Provider));
            Assert.Null(StateEnumTypesHelper.ContractsStateTypePlusValue2SharedEnumValueObject(StateEventType.Unknown, "Connected", Provider));

            // With true the localized name is returned; with false the id comes back unchanged.
            Assert.Equal("Input", "InputStateId".GetEventDisplayName(true, Provider));
            Assert.Equal("InputStateId", "InputStateId".GetEventDisplayName(false, Provider));
            Assert.Equal("EventGroupContactEvents_24", "InputStateId".GetEventTreeLocation(true, Provider).EventGroupImageName);
            // An unknown id has no tree location, so null is returned.
            Assert.Null("NoSuchId".GetEventTreeLocation(true, Provider));
        }
    }
}
