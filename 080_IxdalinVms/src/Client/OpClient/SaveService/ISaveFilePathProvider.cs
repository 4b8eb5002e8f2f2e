/*
 * Extends the file name seed contract with getting a save path.
 */
namespace Ixdalin.Vms.Client.OpClient.SaveService
{
    public interface ISaveFilePathProvider : ISaveFileNameSetter
    {
        string GetFileSavePath();
    }
 }
