/*
 * Contract for objects that expose a Guid identifier, their only member.
 */
using System;
namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    public interface ICameoDisplayable
    {
        Guid ID { get; }
    }
}
