/*
 * Supplies a single integer audio number through its implementers.
 */
namespace ObjectRepository.Packages.VideoSDK
{
    public interface IAudioNumberProvider
    {
        int AudioNumber { get; }
    }
}
