using ObjectRepository.Packages.Sequence;

namespace Ixdalin.Vms.Shared.Sequence.Imp
{
    /// <summary>Finds the configuration of a sequence by its logical number.</summary>
    public interface ISequenceDataObjectProvider
    {
        SequenceDataObject FindSequenceByLogicalNumber(int logicalNumber);
    }
}
