/*
 * Adapts NvrControl to the host's device editor interface: activation loads the first selected
 * object into the control when it is an NVRDataObject, and deactivation or cancel end editing on
 * it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using log4net;


using ObjectRepository.Packages.Nvr;

using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Config
{
    public class NvrEditor : IDeviceEditor
    {
        private static ILog logger = LogManager.GetLogger(typeof(NvrEditor));
        private NvrControl control = new NvrControl();

        public Control Editor { get { return control; } }
        
        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            control.AppearanceChanged(appearance);
            return EditorActionResult.Success;
        }

        public EditorActionResult OnActivate(IList servers)
        {
            // A null or empty list, or a first element that is not an NVRDataObject, yields
            // Failure and nothing is loaded.
            if (servers == null || servers.Count == 0)
            {
                return EditorActionResult.Failure;
            }

            NVRDataObject nvr = servers[0] as NVRDataObject;

            logger.InfoFormat("OnActivate for NVRDataObject: {0}", nvr);

            if (nvr == null)
            {
                return EditorActionResult.Failure;
            }

            this.control.LoadConfiguration(nvr);
            return EditorActionResult.Success;
        }

        public EditorActionResult OnDeActivate()
        {
            this.control.EndEditing();
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Accept does no work of its own and reports Success.
        /// </summary>
        public EditorActionResult OnAccept()
        {
            return EditorActionResult.Success;
        }

        public EditorActionResult OnCancel()
        {
            this.control.EndEditing();
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Each read builds a new Guid, but always with the same fixed value.
        /// </summary>
        public Guid HelpId { get { return new Guid("{38A597A8-C4C1-447c-AD36-44D579D4EBF6}"); } }
    }
}
