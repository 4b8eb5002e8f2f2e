namespace Ixdalin.Utilities
{
    /// <summary>
    /// The value of one named command line argument (or its default); usable wherever its value type
    /// is expected.
    /// </summary>
    public sealed class CommandLineArgument<T>
    {
        public CommandLineArgument(string name, T value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public T Value { get; }

        public static implicit operator T(CommandLineArgument<T> argument)
        {
            return argument.Value;
        }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
}
