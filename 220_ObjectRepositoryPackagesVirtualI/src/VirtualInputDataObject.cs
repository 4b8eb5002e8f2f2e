/*
 * Declares a repository data class, registered under VirtualInputsPackage, that extends
 * InputDataObject with an integer input number kept through the base indexer.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Vms;


namespace ObjectRepository.Packages.VirtualInputs
{
  /// <summary>
  /// VirtualInputDataObject --  a numbered virtual input
  /// </summary>
  [DataClass(typeof(VirtualInputsPackage))]
  public class VirtualInputDataObject : InputDataObject
  {
    /// <summary>
    /// InputNr
    /// </summary>
    [DataMember]
    public int InputNr
    {
      // The cast unboxes the stored value, so a null or non-int value throws.
      get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
      set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
    }
  }
}
