/*
 * Turns a chain of hash steps into one string and parses it back; MD5 and PBKDF2 are the only
 * recognized steps. Write emits one entry per step and then the base64 hash of the final step.
 * Read splits on ';', parses every entry but the last as a step, and decodes the last entry as
 * that final step's hash. Read returns null instead of throwing for any string it cannot parse,
 * and the engine treats that null as a mismatch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;

namespace Ixdalin.Vms.Shared.Cryptography
{
    /// <summary>
    /// Writes and reads hash strings: the steps separated by ';' ("MD5" has no parameters, "PBKDF2" is followed by
    /// ",hashAlgorithm=...,iterations=...,salt=&lt;base64&gt;"), then ';' and the base64 hash of the last step.
    /// </summary>
    internal static class HashString
    {
        public const string Md5 = "MD5";
        public const string Pbkdf2 = "PBKDF2";

        private const char EntryDelimiter = ';';
        private const char ParametersDelimiter = ',';
        private const char NameToValueDelimiter = '=';

        private const string KeywordIterations = "iterations";
        private const string KeywordSalt = "salt";
        private const string KeywordHashAlgorithm = "hashAlgorithm";

        /// <summary>
        /// Needs at least one step, since an empty chain fails when its last element is indexed.
        /// Only the last step's Hash is written; hashes of earlier steps are not stored. Example:
        /// one PBKDF2 step gives
        /// "PBKDF2,hashAlgorithm=SHA256,iterations=1000,salt=&lt;salt&gt;;&lt;hash&gt;".
        /// </summary>
        public static string Write(IList<HashParametersOutput> chain)
        {
            var entries = chain.Select(WriteEntry).ToList();
            entries.Add(Convert.ToBase64String(chain[chain.Count - 1].Hash));
            return string.Join(EntryDelimiter.ToString(), entries);
        }

        private static string WriteEntry(HashParametersOutput step)
        {
            // Any name other than PBKDF2, case aside, is written bare, so an MD5 entry carries no
            // parameters.
            var name = step.KeyDerivationFunction.ToUpperInvariant();
            if (name != Pbkdf2)
            {
                return name;
            }

            var parameters = new List<string> { name, KeywordHashAlgorithm + NameToValueDelimiter + step.HashAlgorithmName.Name };
            // Iterations of 0 or less and a null salt are omitted; Read then leaves iterations at
            // 0 and salt at null.
            if (step.Iterations > 0)
            {
                parameters.Add(KeywordIterations + NameToValueDelimiter + step.Iterations.ToString(CultureInfo.InvariantCulture));
            }

            if (step.Salt != null)
            {
                parameters.Add(KeywordSalt + NameToValueDelimiter + Convert.ToBase64String(step.Salt));
            }

            return string.Join(ParametersDelimiter.ToString(), parameters);
        }

        /// <summary>
        /// Reads a hash string into its steps; the hash of the last step is set. Returns null for an empty or
        /// malformed string.
        /// </summary>
        public static IList<HashParametersOutput> Read(string hashString)
        {
            if (string.IsNullOrEmpty(hashString))
            {
                return null;
            }

            // Every entry but the last is a step, so a string without ';' holds no step and is
            // rejected.
            var entries = hashString.Split(EntryDelimiter);
            if (entries.Length < 2)
            {
                return null;
            }

            try
            {
                var chain = new List<HashParametersOutput>();
                for (int i = 0; i < entries.Length - 1; i++)
                {
                    var step = ReadEntry(entries[i]);
                    if (step == null)
                    {
                        return null;
                    }

                    chain.Add(step);
                }

                // Only the last step gets a hash. A FormatException from bad base64 here or in a
                // salt, or from a non-numeric iteration count, becomes null.
                chain[chain.Count - 1].Hash = Convert.FromBase64String(entries[entries.Length - 1]);
                return chain;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static HashParametersOutput ReadEntry(string entry)
        {
            var parts = entry.Split(ParametersDelimiter);
            // The step name is trimmed and upper-cased before comparing, but the keywords below
            // must match exactly, case included; unknown keywords are skipped.
            var name = parts[0].Trim().ToUpperInvariant();
            if (name == Md5)
            {
                return HashParametersOutput.MakeMd5();
            }

            if (name != Pbkdf2)
            {
                return null;
            }

            // A PBKDF2 entry without hashAlgorithm falls back to SHA1. One without iterations
            // keeps 0, which PBKDF2 later refuses, so the comparison reports Different.
            var hashAlgorithmName = HashAlgorithmName.SHA1;
            int iterations = 0;
            byte[] salt = null;
            foreach (var part in parts.Skip(1))
            {
                // Splits at the first '=' only, so a base64 salt ending in '=' padding keeps its
                // padding in the value.
                int split = part.IndexOf(NameToValueDelimiter);
                if (split < 0)
                {
                    return null;
                }

                var keyword = part.Substring(0, split);
                var value = part.Substring(split + 1);
                if (keyword == KeywordHashAlgorithm)
                {
                    hashAlgorithmName = new HashAlgorithmName(value);
                }
                else if (keyword == KeywordIterations)
                {
                    iterations = int.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (keyword == KeywordSalt)
                {
                    salt = Convert.FromBase64String(value);
                }
            }

            // Hash is left null here; Read sets it on the last step only.
            return new HashParametersOutput(new HashParametersInput(Pbkdf2, hashAlgorithmName, iterations), null, salt);
        }
    }
}
