/*
 * Wraps the decoupled cameras in a single XmlSerializer-friendly type, which ClipMark embeds after
 * the separator in its ViewData text.
 */
using System;
using System.Xml.Serialization;

namespace ObjectRepository.Packages.Trees
{
    // This class is used to serialize additional information for the clipmark. 
    // We currently use it to serialize the decoupled cameras, but we may want to extend it later on.
    // It is serialized as xml-serialized text within the data of the clipmark data.
    [Serializable]
    public class ClipMarkExtension
    {
        public ClipMarkExtension()
        {
        }

        /// <summary>
        /// Stays null after deserialization when the element is absent, so ClipMark checks for null
        /// before copying.
        /// </summary>
        public ClipMarkDecoupledCamera[] DecoupledCameras
        {
            get;
            set;
        }
    }
}
