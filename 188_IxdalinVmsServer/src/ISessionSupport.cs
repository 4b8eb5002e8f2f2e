/*
 * Declares a key-value indexer for reading and writing session data.
 */
namespace Ixdalin.Vms.Server
{
    public interface ISessionSupport
    {
        object this[object key] { get; set; }
    }
}
