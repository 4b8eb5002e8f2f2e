/*
 * Holds one AudioDecoderWrapper, created when the control is constructed, and hands it out to
 * callers. Disposal calls UnInit on the wrapper and then drops the reference.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Client.OpClient.VideoComp
{
    public class AudioDecoderControl : IDisposable
    {
        private AudioDecoderWrapper m_audioDecoderWrapper;

        #region Constructor

        public AudioDecoderControl()
        {
            m_audioDecoderWrapper = new AudioDecoderWrapper();
        }

        #endregion Constructor
        #region Destructor

        private void Destruct()
        {
            _Dispose();
        }

        #endregion Destructor
        #region Dispose

        /// <summary>
        /// UnInit runs at most once, because the field is set to null afterward and any later call
        /// finds null and returns.
        /// </summary>
        private void _Dispose()
        {
            if (null != m_audioDecoderWrapper)
            {
                m_audioDecoderWrapper.UnInit();
                m_audioDecoderWrapper = null;
            }
        }

        /// <summary>
        /// Returns null after disposal has run.
        /// </summary>
        public AudioDecoderWrapper GetAudioDecoderWrapper()
        {
            return m_audioDecoderWrapper;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Both branches do the same cleanup, so the flag's value does not change the outcome.
            if (A_0)
            {
                _Dispose();
            }
            else
            {
                _Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
