/*
 * Holds the operator client's name, window style, icon and login images, which are resolved once
 * from resource wrappers into read-only fields when the object is constructed.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.Resources;
using System.Drawing;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public class OperatorClientApplicationInfo
    {
        public readonly string ApplicationName;
        public readonly WindowStyle Style;
        public readonly Icon Icon;
        public readonly Image LoginImage;
        public readonly Image LoginImageWithMessageArea;
        public readonly Image ApplicationOverlayImage;
        
        public OperatorClientApplicationInfo(StringResource applicationName, WindowStyle style, IconResource icon,
            ImageResource loginImage, ImageResource loginImageWithMessageArea, ImageResource applicationOverlayImage)
        {
            ApplicationName = applicationName.Value;
            ApplicationOverlayImage = applicationOverlayImage.Value;
            LoginImage = loginImage.Value;
            // Only the message-area image resource may be null, which leaves a null image. Passing
            // null for any other resource throws a NullReferenceException.
            LoginImageWithMessageArea = loginImageWithMessageArea?.Value;
            Icon = icon.Value;
            Style = style;
        }
    }
}
