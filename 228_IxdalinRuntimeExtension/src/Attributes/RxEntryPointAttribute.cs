using System;

namespace Ixdalin.RuntimeExtension.Attributes
{
  #region RxEntryPointAttribute

  /// <summary>
  /// Marks the method a host calls to notify a plug-in assembly. The method must be
  /// static, of any visibility, with the signature bool Entry( Message msg, object data ).
  /// XmlBatchLoader calls every method so marked in a loaded assembly.
  /// </summary>
  [AttributeUsage( AttributeTargets.Method, AllowMultiple = false, Inherited = false )]
  public sealed class RxEntryPointAttribute : Attribute
  {
  }

  #endregion
}
