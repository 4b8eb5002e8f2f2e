/*
 * Container object that holds every sequence as a composite collection. Instance fetches the first
 * SequenceCollection from the broker, which SequencePackage.Install creates when none exists.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;
using ObjectRepository.Types;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.Sequence
{
  [DataClass(typeof(SequencePackage))]
  public class SequenceCollection : DataObject
  {
    #region Constructors

    /// <summary>
    /// The constructor is internal, so instances are created only inside this assembly, for example
    /// by SequencePackage.
    /// </summary>
    internal SequenceCollection()
    {
    }

    #endregion

    [DataMember(typeof(SequenceDataObject), Binding.Composite)]
    public ValueCollection<SequenceDataObject> Sequences
    {
      get { return new ValueCollection<SequenceDataObject>(this[MethodBase.GetCurrentMethod()], this); }
    }

    public static SequenceCollection Instance(ObjectBroker broker)
    {
      // The "as" cast gives null, rather than throwing, if the first object returned is not a
      // SequenceCollection.
      return broker[typeof(SequenceCollection)].GetFirst() as SequenceCollection;
    }
  }
}
