namespace ObjectRepository.Packages.OtherDevices.AccessControl {
    using Ixdalin.Vms.Shared.Infrastructure.Services;
    using System;

    /// <summary>
    /// A named object carrying an access-control id.
    /// </summary>
    public interface IAcsEntity : INamedObject
    {
        String AcsEntityId { get; set; }
    }
}
