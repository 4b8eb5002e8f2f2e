namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures
{
    // Written from the RCP+ connection manager's contract (167) and its caller (168's capability reader).

    /// <summary>The storage media a device reports: whether it records locally.</summary>
    public class VcsStorageMedia
    {
        public bool HasLocalStorage { get; set; }
    }

    /// <summary>The layout codes a decoder's video output offers.</summary>
    public class VcsDecoderLayout
    {
        public int[] Layouts { get; set; }
    }

    /// <summary>The VCA (VIPROC) mode set on a video line; no caller names a value yet.</summary>
    public enum VcsViprocMode
    {
    }
}
