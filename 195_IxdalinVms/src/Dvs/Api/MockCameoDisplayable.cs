/*
 * Wraps a fixed Guid as an ICameoDisplayable, and ID returns it unchanged.
 */
using System;

namespace Ixdalin.Vms.Dvs.Api
{
   public class MockCameoDisplayable : Ixdalin.Vms.Shared.CameoSystem.CameoContent.ICameoDisplayable
    {
        /// <summary>
        /// Parses the text with new Guid, which throws on null or badly formed input.
        /// </summary>
        public MockCameoDisplayable(string guid) : this(new Guid(guid)) {}
        public MockCameoDisplayable(Guid id)
        {
            this.id = id;
        }
        System.Guid id;
        #region ICameoDisplayable Members

        public Guid ID
        {
            get { return id; }
        }

        #endregion
    }
}
