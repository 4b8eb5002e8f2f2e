/*
 * Wraps a database key as a long in which zero means no row, so a DBNull value and a default
 * struct both report true from IsNull.
 */
using System;

namespace Ixdalin.Db
{
    /// <summary>
    /// A wrapper type to identify db entities
    /// </summary>
    [Serializable]
    public struct DbId
    {
        private long id;

        public DbId(int Id)
        {
            id = Id;
        }
        
        public DbId(long Id)
        {
            id = Id;
        }

        public DbId(ValueType enumId)
        {
            id = (int)enumId;
        }

        /// <summary>
        /// A DBNull argument maps to zero; any other argument must unbox as an int.
        /// </summary>
        public DbId(object Id)
        {
            if (Id.GetType() == typeof(DBNull))
                id = 0;
            else
                id = (int)Id;
        }

        [Obsolete("Use property Value instead")]
        public object ToObject()
        {
            return (int)id;
        }

        /// <summary>
        /// Narrows the stored long to int; the implicit conversion below yields the full long.
        /// </summary>
        public int Value => (int)id;

        public static implicit operator Int64(DbId dbId)
        {
            return dbId.id;
        }

        [Obsolete("Please use DbId.IsNull() instead", true)]
        public bool IsValid()
        {
            return (id != 0);
        }

        /// <summary>
        /// True only for zero, which is also the value a default DbId holds.
        /// </summary>
        public bool IsNull()
        {
            return (id == 0);
        }
        public override int GetHashCode()
        {
            return id.GetHashCode();
        }
        
        public override string ToString()
        {
            return id.ToString();
        }

        public int CompareTo(object obj)
        {
            System.Diagnostics.Debugger.Break();
            return -1;
        }
    }
}
