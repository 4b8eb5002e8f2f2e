namespace ObjectRepository.Packages.Core
{
    /// <summary>
    /// The encoder streams by letter; the values are the stream numbers the live stream settings store.
    /// </summary>
    public enum StreamType
    {
        StreamA = 1,
        StreamB = 2,
        StreamC = 3,
    }
}
