namespace Ixdalin.Vms.Shared.PasswordComplexity
{
    /// <summary>
    /// The outcome of a password check. Each value other than <see cref="Passed"/> names the rule
    /// the password did not meet.
    /// </summary>
    public enum PasswordComplexityCheckState
    {
        /// <summary>All enabled rules are met.</summary>
        Passed,

        /// <summary>The password is shorter than the minimum length.</summary>
        HasCorrectLength,

        /// <summary>The password uses fewer than 3 of the 4 character classes.</summary>
        HasSufficientComplexity,

        /// <summary>The password consists of digits only.</summary>
        UsesDigitsNotAllowed,

        /// <summary>The password contains whitespace or control characters.</summary>
        UsesCharacterClassesNotAllowed,

        /// <summary>The password equals the previous one.</summary>
        IsNotUsed
    }
}
