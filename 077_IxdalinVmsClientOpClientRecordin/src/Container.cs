using System.Collections;

namespace Ixdalin.ComponentModel
{
    /// <summary>Holds components in the order they were added (RecordingDeviceMgr's recording devices).</summary>
    public class Container
    {
        public IList Components { get; } = new ArrayList();
    }
}
