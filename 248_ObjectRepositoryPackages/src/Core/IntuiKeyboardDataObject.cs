/*
 * Represents the single keyboard node, whose display name always comes from a resource string.
 */
using System;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Trees;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage))]
    [InstanceLimit(1)]
    public class IntuiKeyboardDataObject : DataObject, INamedObject
    {
        public string DisplayName
        {
            get { return Res.IntuiKeyNodeName; }
            // Any write throws, so the name cannot be changed through this object.
            set { throw new Exception("DisplayName of IntuiKeyboardDataObject is read only"); }
        }

    }
}
