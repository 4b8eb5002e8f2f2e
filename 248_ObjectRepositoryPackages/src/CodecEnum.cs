namespace ObjectRepository.Packages
{
    /// <summary>The codec numbers a camera's stream codec is compared with: Off (0) is a stream without a codec of its own.</summary>
    public static class CodecEnum
    {
        public const int Off = 0;
    }
}
