/*
 * Hosts the runtime-extension entry point: the static constructor registers the core packages
 * once, before the first Entry call, and each Entry call hands off to a new instance.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;

namespace ObjectRepository.Packages.App
{
  internal class CorePackageEntryPoint : EntryPoint
  {
    static CorePackageEntryPoint() => RegisterCorePackages.Register();

    [RxEntryPoint]
    private static bool Entry(Message msg, object data) => new CorePackageEntryPoint().ProcessEntryPoint(msg, data);

    protected override bool OnLoad(object data) => true;

    protected override bool OnUnload(object data) => true;
  }
}
