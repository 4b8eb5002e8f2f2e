/*
 * Runs a set of deferred tile request factories, with one task for the whole run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public interface ITileRequestScheduler
    {
        Task RunAsync(IEnumerable<Func<Task>> requests);
    }
}
