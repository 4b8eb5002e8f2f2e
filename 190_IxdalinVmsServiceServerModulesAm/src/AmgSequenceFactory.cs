using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;
using Ixdalin.Vms.Shared.UserService;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    /// <summary>
    /// realizes an sequence factory in order to get a individual sequence
    /// </summary>
    internal class AmgSequenceFactory : ISequenceFactory
    {
        /// <summary>
        /// view over the user's permissions for e.g. direct PTZ control
        /// </summary>
        private readonly IUserPermissions userPermissions;

        /// <summary>
        /// provides the security context handed to the sequence actions
        /// </summary>
        private readonly IAuthenticationProvider authenticationProvider;

        /// <summary>
        /// Resolved by name on first use and cached, so the factory can be built before the AMG
        /// server component is registered.
        /// </summary>
        private IAmgServerService amgServerService;

        internal AmgSequenceFactory(IUserPermissions userPermissions, IAuthenticationProvider authenticationProvider) {
            this.userPermissions = userPermissions;
            this.authenticationProvider = authenticationProvider;
        }

        private IAmgServerService AmgServerService {
            get {
                return amgServerService ?? (amgServerService = ServiceProvider.GetObject<IAmgServerService>("AmgServerComponent"));
            }
        }

        /// <summary>
        /// Instantiates a new AMG sequence
        /// </summary>
        /// <param name="name">name of the sequence</param>
        /// <param name="sequenceManager">the sequence manager</param>
        /// <param name="timer">the timer which is used to schedule the sequence</param>
        /// <param name="persistentId">the id for the re-creation of a stored sequence</param>
        /// <param name="logicalNumber">the logical number</param>
        /// <param name="op">the operand holding the start position and the allowed monitor positions</param>
        /// <returns>a new sequence for AMG</returns>
        public ISequence CreateSequence(string name, ISequenceManager sequenceManager, ITimer timer, Guid persistentId, Int32 logicalNumber, ISequenceOperand op)
        {
            // op must be an AmgSequenceOperand; the cast throws for any other operand type.
            return new AmgSequence(name, sequenceManager, timer, persistentId, logicalNumber, (AmgSequenceOperand)op, AmgServerService);
        }

        /// <summary>
        /// Instantiates a new AMG sequence step action
        /// </summary>
        /// <param name="cam">the camera in sequence</param>
        /// <param name="position">the position on the monitor matrix</param>
        /// <param name="actionData">the configured action</param>
        /// <param name="actionCameraFunction">the configured PTZ or aux function, or none</param>
        /// <param name="actionCameraConfigured">flag to describe if a camera is configured</param>
        /// <returns>the sequence action</returns>
        public ISequenceAction CreateSequenceAction(ICamera cam, Int32 position, Int32 actionData, CameraFunction actionCameraFunction, bool actionCameraConfigured)
        {
            // The security context is taken when the action is created, not when it runs.
            // AmgSequenceAction casts it to string, so it must be a string or null. The action's
            // index on the monitor matrix is position.
            return new AmgSequenceAction(cam, position, actionCameraFunction, actionData, userPermissions, authenticationProvider.GetSecurityContext());
        }
    }
}
