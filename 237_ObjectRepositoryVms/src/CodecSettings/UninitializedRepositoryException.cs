/*
 * Exception that carries the name of the type missing from the repository, kept apart from the
 * message and exposed read-only through UninitializedType.
 */
using System;

namespace ObjectRepository.Vms.CodecSettings
{
    public class UninitializedRepositoryException : Exception
    {
        private readonly string uninitializedType;

        public UninitializedRepositoryException(string uninitializedType, string message) : base(message)
        {
            this.uninitializedType = uninitializedType;
        }

        public string UninitializedType
        {
            get
            {
                return uninitializedType;
            }
        }
    }

}
