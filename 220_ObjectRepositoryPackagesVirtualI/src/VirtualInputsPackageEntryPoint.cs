/*
 * Hooks this assembly into the runtime extension host: the static constructor registers the
 * assembly's data packages with TypeManager, and Entry hands each message to a fresh instance.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.VirtualInputs
{
  /// <summary>
  /// VirtualInputsPackageEntryPoint
  /// </summary>
  internal class VirtualInputsPackageEntryPoint : EntryPoint
  {
    /// <summary>
    /// Runs once, before Entry's first call.
    /// </summary>
    static VirtualInputsPackageEntryPoint()
    {
      TypeManager.RegisterPackages( typeof( VirtualInputsPackageEntryPoint ).Assembly );
    }

    /// <summary>
    /// On Load Hook
    /// </summary>
    protected override bool OnLoad( object data ) => true;

    /// <summary>
    /// On Unload Hook
    /// </summary>
    protected override bool OnUnload( object data ) => true;

    /// <summary>
    /// Entry Hook
    /// </summary>
    [RxEntryPoint]
    private static bool Entry( Message msg, object data )
    {
      // OnLoad and OnUnload always return true, so the result rests on ProcessEntryPoint.
      VirtualInputsPackageEntryPoint vpaEp = new VirtualInputsPackageEntryPoint();
      return( vpaEp.ProcessEntryPoint( msg, data ) );
    }
  }
}
