/*
 * Gathers device context menu providers, keyed by type, into one hierarchical map built for the
 * device tree. Providers assigned through MenuProviders go into that map, which is also exposed as
 * the current provider and answers menu requests for a tag.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Toolkit;

namespace Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr
{
    /// <summary>
    /// This class handles the collection of Device Context Menu providers.
    /// </summary>
    internal class DeviceTypeMenuProviderMgr : MenuProviderBase, IDeviceTypeMenuProviderMgr
    {
        private readonly HierarchicalType2MultiMenuProviderMap state2HierarchicalProviderMap = CreateMultiMenuProviderFactory();

        /// <summary>
        /// Write-only: each pair's value is added under its type key via an as-cast, so a value
        /// that is not a MenuProvider is added as null.
        /// </summary>
        internal IEnumerable<KeyValuePair<Type, object>> MenuProviders
        {
            set
            {
                foreach (var keyValuePair in value)
                {
                    this.state2HierarchicalProviderMap.Add(keyValuePair.Key,
                        keyValuePair.Value as MenuProvider);
                }
            }
        }

        public MenuProvider CurrentMenuProvider => this.state2HierarchicalProviderMap;

        private static HierarchicalType2MultiMenuProviderMap CreateMultiMenuProviderFactory()
        {
            var result = HierarchicalType2MultiMenuProviderMap.CreateForDeviceTree();

            // Menus built from this map get no separators.
            result.UseSeparators = false;

            return result;
        }

        public override System.Windows.Forms.Menu Menu(object tag)
        {
            // Delegates to the map through its MenuProvider2 view to build the menu for the tag.
            return ((MenuProvider2)this.state2HierarchicalProviderMap).Menu(tag);
        }
    }
   
    public interface IDeviceTypeMenuProviderMgr
    {
        MenuProvider CurrentMenuProvider { get; }
    }
}
