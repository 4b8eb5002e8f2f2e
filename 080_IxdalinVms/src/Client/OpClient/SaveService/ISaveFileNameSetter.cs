/*
 * Lets callers check for a file name seed and set one.
 */
namespace Ixdalin.Vms.Client.OpClient.SaveService
{
    public interface ISaveFileNameSetter
    {
        bool HasFileName { get;}

        void SetFileName(string fileNameSeed);
    }
}
