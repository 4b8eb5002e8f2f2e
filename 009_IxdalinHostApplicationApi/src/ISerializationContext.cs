namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// Context handed to the objects being deserialized (as the additional object of the formatter's
    /// StreamingContext) when stored user data is read, e.g. UserProfileDataObject.Read.
    /// </summary>
    public interface ISerializationContext
    {
    }
}
