namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
    internal interface IPictureElement : IElement
    {
        string ImageStreamId { get; }

        /// <summary>
        /// Sets the new image stream ID.
        /// </summary>
        /// <param name="imageStreamId">Image stream id.</param>
        /// <param name="invalidate">true to make the element redrawn after applying.</param>
        void SetImageStreamId(string imageStreamId, bool invalidate);
    }
}
