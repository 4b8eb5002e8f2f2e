/*
 * Exposes a DbReader as a non-generic IEnumerator: MoveNext advances with Read and Current returns
 * the reader's Current.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Collections;

namespace Ixdalin.Db
{
    public class DbReaderEnumerator : IEnumerator
    {
        private DbReader reader;
        internal DbReaderEnumerator(DbReader reader)
        {
            this.reader = reader;
        }
        /// <summary>
        /// Reset always throws, so enumeration only moves forward.
        /// </summary>
        public void Reset() { throw new InvalidOperationException(); }
        public object Current
        {
            get { return reader.Current; }
        }
        public bool MoveNext()
        {
            return reader.Read();

        }
    }
}
