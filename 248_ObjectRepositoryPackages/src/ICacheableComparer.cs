/*
 * An IComparer whose value cache can be switched on and cleared around a sort.
 */
namespace ObjectRepository.Packages
{
    using System.Collections;

    public interface ICacheableComparer : IComparer
    {
        void StartCaching();
        void CleanupCache();
    }
}
