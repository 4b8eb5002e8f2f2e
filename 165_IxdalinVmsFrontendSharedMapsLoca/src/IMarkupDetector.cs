/*
 * Adds to a detector a fixed picture element, a text element that can be replaced, and a blinking
 * time.
 */
using Ixdalin.Vms.Frontend.Shared.Maps.Interfaces;

namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
    internal interface IMarkupDetector : IDetector
    {
        IPictureElement PictureElement { get; }

        ITextElement TextElement { get; set; }

        void SetBlinkingTime(uint blinkingTime);
    }
}
