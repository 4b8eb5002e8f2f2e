/*
 * Declares an object with a primary and a secondary parent, both settable.
 */
namespace ObjectRepository.Packages.Nvr {
    public interface ISecondaryVrmChild {
        VrmDataObject PrimaryParent { get; set; }

        SecondaryVrmDataObject SecondaryParent { get; set; }
    }
}
