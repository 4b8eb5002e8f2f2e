namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using Ixdalin.Vms.Shared.UserService;
    using ObjectRepository;
    using ObjectRepository.Storage;
    using ObjectRepository.Types;
    using TypeCode = ObjectRepository.Types.TypeCode;

    /// <summary>
    /// What the operator client may do with a server's configuration once its user is known: it reads the
    /// configuration (what the user may use of it is decided per device by the user's permissions) and writes none
    /// of it. Until <see cref="Start"/> nothing is permitted.
    /// </summary>
    public class OperatorClientObjectSecurityProvider : ISecurityProvider
    {
        private readonly IUserProfile profile;
        private readonly IObjectBroker broker;
        private bool started;

        public OperatorClientObjectSecurityProvider(IUserProfile profile, IObjectBroker broker)
        {
            this.profile = profile ?? throw new ArgumentNullException(nameof(profile));
            this.broker = broker;
        }

        public void Start()
        {
            started = true;
        }

        public bool HasReadPermit(ObjectId ownerId, TypeCode memberCode)
        {
            return started;
        }

        public bool HasWritePermit(ObjectId ownerId, TypeCode memberCode)
        {
            return false;
        }

        public void BeginSecurityCheck(IElementProvider elementProvider, out bool temporaryGrantReads, out bool temporaryGrantWrites)
        {
            temporaryGrantReads = false;
            temporaryGrantWrites = false;
        }
    }
}
