using System;

namespace Ixdalin.Frontend.Framework.Wpf.Utilities
{
    /// <summary>The data given to ImageUtils is no image it can decode.</summary>
    public class ImageUtilsException : Exception
    {
        public ImageUtilsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
