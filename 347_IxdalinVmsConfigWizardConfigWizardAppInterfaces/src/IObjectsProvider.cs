using System.Collections.Generic;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// Hands out a set of wired objects (e.g. the page managers of a wizard run).
    /// </summary>
    public interface IObjectsProvider
    {
        IEnumerable<object> GetObjects();
    }
}
