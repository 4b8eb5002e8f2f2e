using System;
using System.IO;
using Ixdalin.Vms.Core.Matrix;

namespace Ixdalin.Vms.Core.Matrix
{
    /// <summary>A matrix input or output as the switch's configuration names it.</summary>
    public interface IConfigItem
    {
        string Name { get; }

        int LogicalNr { get; }

        int PhysicalNr { get; }
    }

    /// <summary>A matrix input (camera) that may be a controllable dome.</summary>
    public interface IControllableConfigItem : IConfigItem
    {
        bool IsControllable { get; }
    }
}

namespace Ixdalin.Vms.Core.Allegiant
{
    /// <summary>
    /// The Allegiant switch software behind the configuration client (98's Add Allegiant menu): it reads a
    /// switch configuration file and lists the switch's cameras and monitors. No implementation is in the tree.
    /// </summary>
    public interface IAllegiantProxy
    {
        bool IsAllegiantAvailable();

        bool InitializeProxy(AllegiantData data, Guid resourceId);

        IControllableConfigItem[] GetCameraConfiguration();

        IConfigItem[] GetMonitorConfiguration();
    }

    /// <summary>The contents of a switch configuration (.alg) file.</summary>
    public class AllegiantData
    {
        public AllegiantData(string name, long length)
        {
            Name = name;
            Length = length;
        }

        public string Name { get; private set; }

        public long Length { get; private set; }

        public byte[] Data { get; private set; }

        public void ReadFromFile(FileInfo file)
        {
            Data = File.ReadAllBytes(file.FullName);
            Length = Data.Length;
        }
    }
}
