using System;

namespace Ixdalin.Vms.Config
{
    /// <summary>The new name typed for a quality profile, group or platform.</summary>
    internal class NameChangedArgs : EventArgs
    {
        public NameChangedArgs(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
