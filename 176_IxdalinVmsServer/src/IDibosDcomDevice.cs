namespace Ixdalin.Vms.Server
{
    /// <summary> A DiBos DCOM Device sets COMs </summary>
    public interface IDibosDcomDevice
    {
        /// <summary> Sets dibos device pointers. </summary>
        /// <param name="info"> info pointer</param>
        /// <param name="ctrl"> ctrl pointer</param>
        void SetDiBosPointer(object info, object ctrl);

        /// <summary> Sets dibos device errors. </summary>
        void SetError();

        /// <summary>
        /// This is the recorder-side id used to match a child to a control row.
        /// </summary>
        long GetDibosId();
    }
}
