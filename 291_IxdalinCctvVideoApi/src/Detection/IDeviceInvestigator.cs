using System;
using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Utility.Runner;

namespace Ixdalin.Cctv.VideoApi.Detection
{
    /// <summary>
    /// Reads the devices behind one connection (a VIDOS NVR's encoders, 123): Run starts on Data and raises Started,
    /// ProgressChanged and Done; GetDeviceDataList gives what was found. Run throws InvalidOperationException when
    /// already running or without an address, Cancel when not running (123's VidosCreator).
    /// </summary>
    public interface IDeviceInvestigator
    {
        ConnectingData Data { get; set; }

        event EventHandler Started;

        event EventHandler<ProgressEventArgs> ProgressChanged;

        event EventHandler<DoneEventArgs> Done;

        void Run();

        void Cancel();

        IEnumerable<IDeviceData> GetDeviceDataList();
    }

    /// <summary>Makes a fresh investigator for each run.</summary>
    public interface IDeviceInvestigatorFactory
    {
        IDeviceInvestigator CreateDeviceInvestigator();
    }
}
