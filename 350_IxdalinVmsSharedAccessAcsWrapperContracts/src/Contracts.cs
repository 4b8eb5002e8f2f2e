/*
 * Contracts for working with an access control system: command types, each aimed at one entity by
 * a string id; the entity tree of system, controllers, relays, inputs, entrances, readers and
 * doors; and three asynchronous service interfaces. These services run a command, look up a
 * credential's holder and photo, and read the tree. The commands and entities share no base type;
 * the link between them is only the id string they each carry.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Commands;
using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Entities;

namespace Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Commands
{
    /// <summary>A command for an entity (reader, door, relay) of an access control system.</summary>
    public interface IAcsCommand
    {
        string EntityId { get; }
    }

    /// <summary>
    /// Base of every command here. The target id is set once in the constructor and never changes
    /// after. It is not checked, so a command can carry a null id.
    /// </summary>
    public abstract class AcsEntityCommand : IAcsCommand
    {
        protected AcsEntityCommand(string entityId)
        {
            EntityId = entityId;
        }

        public string EntityId { get; }

        /// <summary>
        /// Uses the runtime type name, so subclasses need no override. Example: new
        /// AcsLockDoorCommand("d1").ToString() gives "AcsLockDoorCommand d1".
        /// </summary>
        public override string ToString() => GetType().Name + " " + EntityId;
    }

    /// <summary>
    /// Unlike the reader responses below, it has no credential id, so its text is only the type
    /// name and the reader id.
    /// </summary>
    public class AcsReaderGrantAccess : AcsEntityCommand
    {
        public AcsReaderGrantAccess(string readerId) : base(readerId) { }
    }

    /// <summary>The answer to a reader's access request for a credential.</summary>
    public abstract class AcsReaderResponse : AcsEntityCommand
    {
        /// <summary>
        /// The reader id becomes EntityId, and the credential id is kept beside it.
        /// </summary>
        protected AcsReaderResponse(string readerId, string credentialId) : base(readerId)
        {
            CredentialId = credentialId;
        }

        public string CredentialId { get; }

        /// <summary>
        /// Adds the credential to the base text. Example: a deny response for reader "r2" and
        /// credential "c9" gives "AcsReaderResponseDenyAccess r2 c9".
        /// </summary>
        public override string ToString() => base.ToString() + " " + CredentialId;
    }

    public class AcsReaderResponseGrantAccess : AcsReaderResponse
    {
        public AcsReaderResponseGrantAccess(string readerId, string credentialId) : base(readerId, credentialId) { }
    }

    public class AcsReaderResponseDenyAccess : AcsReaderResponse
    {
        public AcsReaderResponseDenyAccess(string readerId, string credentialId) : base(readerId, credentialId) { }
    }

    public class AcsLockDoorCommand : AcsEntityCommand
    {
        public AcsLockDoorCommand(string doorId) : base(doorId) { }
    }

    public class AcsUnlockDoorCommand : AcsEntityCommand
    {
        public AcsUnlockDoorCommand(string doorId) : base(doorId) { }
    }

    public class AcsSecureDoorCommand : AcsEntityCommand
    {
        public AcsSecureDoorCommand(string doorId) : base(doorId) { }
    }

    public class AcsOpenRelayCommand : AcsEntityCommand
    {
        public AcsOpenRelayCommand(string relayId) : base(relayId) { }
    }

    public class AcsCloseRelayCommand : AcsEntityCommand
    {
        public AcsCloseRelayCommand(string relayId) : base(relayId) { }
    }
}

namespace Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Entities
{
    public class AcsCredentialHolder
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }
    }

    /// <summary>An entity of the access control system, by its id.</summary>
    public abstract class AcsEntity
    {
        /// <summary>
        /// Settable, unlike a command's EntityId, which is fixed when the command is built.
        /// </summary>
        public string Id { get; set; }
    }

    /// <summary>The entity tree of an access control system: its controllers.</summary>
    public class AcsSystem
    {
        /// <summary>
        /// Created empty and get-only, so the tree is filled by adding to it. A system with no
        /// controllers has an empty list, not null.
        /// </summary>
        public List<AcsController> Controllers { get; } = new List<AcsController>();
    }

    /// <summary>A controller: its relays, inputs and entrances.</summary>
    public class AcsController : AcsEntity
    {
        /// <summary>
        /// The child lists of controllers and entrances start empty in the same way.
        /// </summary>
        public List<AcsRelay> Relays { get; } = new List<AcsRelay>();

        public List<AcsInput> Inputs { get; } = new List<AcsInput>();

        public List<AcsEntrance> Entrances { get; } = new List<AcsEntrance>();
    }

    /// <summary>An entrance: its readers and doors.</summary>
    public class AcsEntrance : AcsEntity
    {
        public List<AcsReader> Readers { get; } = new List<AcsReader>();

        public List<AcsDoor> Doors { get; } = new List<AcsDoor>();
    }

    public class AcsRelay : AcsEntity
    {
    }

    public class AcsInput : AcsEntity
    {
    }

    public class AcsReader : AcsEntity
    {
    }

    public class AcsDoor : AcsEntity
    {
    }
}

namespace Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Services
{
    /// <summary>Runs commands on the access control system.</summary>
    public interface IAcsCommandService
    {
        Task ExecuteAsync(IAcsCommand command, CancellationToken cancellationToken);
    }

    /// <summary>Looks up credential holders by credential id; null when there is none.</summary>
    public interface IAcsCredentialHolderService
    {
        Task<AcsCredentialHolder> GetCredentialHolderAsync(string credentialId, CancellationToken cancellationToken);

        /// <summary>
        /// Returns the photo as raw bytes, found by the same credential id as the holder lookup.
        /// </summary>
        Task<byte[]> GetPhotoAsync(string credentialId, CancellationToken cancellationToken);
    }

    /// <summary>Reads the entity tree of the access control system.</summary>
    public interface IAcsEntityService
    {
        /// <summary>
        /// Returns the whole tree in one call, with the controllers at its root.
        /// </summary>
        Task<AcsSystem> GetEntityTreeAsync(CancellationToken cancellationToken);
    }
}
