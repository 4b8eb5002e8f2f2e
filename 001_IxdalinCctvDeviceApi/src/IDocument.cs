namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// PDF or HTML document
    /// </summary>
    /// <example>
    /// Implementation of the interface may use mock, database or video easy sdk.
    /// <code>
    /// var doc = DocumentFactory.GetDocument(docGlobalID);
    /// string docName = doc.Name;
    /// IResourceDataObject docRsc = doc.GetResource();
    /// // do something
    /// </code></example>
    public interface IDocument
    {
        /// <summary>
        ///  Get the resource object
        /// </summary>
        /// <returns>DatabaseResource or GartevoRessource</returns>
        IResourceDataObject GetResource();
    }
}
