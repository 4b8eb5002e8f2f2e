namespace Ixdalin.Vms.Shared.Cryptography
{
    /// <summary>
    /// Outcome of <see cref="IHashEngine.Compare(string, string)"/>.
    /// </summary>
    public enum PasswordComparisonResult
    {
        /// <summary>The password does not match the stored hash string.</summary>
        Different,

        /// <summary>The password matches and the hash string was made with the engine's current parameters.</summary>
        Same,

        /// <summary>The password matches, but the hash string was made with older or weaker parameters and should be replaced.</summary>
        SameHashButNotUpToDate,
    }
}
