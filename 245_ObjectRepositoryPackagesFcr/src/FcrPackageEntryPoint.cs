/*
 * Connects this assembly to the runtime extension loader. The static constructor registers the
 * assembly's packages before the first Entry call.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Fcr{
	public class FcrPackageEntryPoint : EntryPoint {
		static FcrPackageEntryPoint(){
			// Register all packages within this assembly as packages
			TypeManager.RegisterPackages(typeof(FcrPackageEntryPoint).Assembly);
		}		
		
		[ RxEntryPoint()]
		static public bool Entry(Message msg, object data){
		  // Each call builds a new instance to process the message.
		  return new FcrPackageEntryPoint().ProcessEntryPoint(msg, data);
		}
		
		/// <summary>
		/// Loading and unloading both succeed without doing any work.
		/// </summary>
		protected override bool OnLoad(object data){
		  return true;
		}
		
		protected override bool OnUnload(object data){
		  return true;
		}		
	}
}
