// Stand-in for interop.DomeCameraUnit, the COM interop assembly of the DiBos dome camera unit.
// Only the members the callers use; the GUIDs are the stand-in's own. A stand-in dome keeps its presets and
// commands and records the last command it was sent.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace interop.DomeCameraUnit
{
    [Guid("8167C2F4-31CF-42A6-95EA-84531C2A8681")]
    public interface ICamera
    {
        /// <summary>[n, 2] array: [i, 0] preset index (int), [i, 1] preset name (string).</summary>
        object GetSavedPosArray();
        /// <summary>[n, 2] array: [i, 0] command index (int), [i, 1] command name (string).</summary>
        object GetCommandArray();
        void CallCommand(int commandId);
        void Focus(int speed);
        void Iris(int speed);
        void Zoom(int speed);
        void Move(int panSpeed, int tiltSpeed);
        void MoveToSavedPos(int savedPosId);
    }

    [Guid("E465FE09-3CA8-4909-9915-D74932F4C150")]
    public interface IDomeCameraManager
    {
        ICamera CreateDomeCamera(uint cameraId, int fRelativeMove);
    }

    /// <summary>Stand-in dome: presets and commands it was given, and what it was last told to do.</summary>
    public class DomeCameraClass : ICamera
    {
        public DomeCameraClass(uint cameraId)
        {
            CameraId = cameraId;
        }

        public uint CameraId { get; }
        public int RelativeMove { get; set; }
        public IDictionary<int, string> SavedPositions { get; } = new SortedDictionary<int, string>();
        public IDictionary<int, string> Commands { get; } = new SortedDictionary<int, string>();
        public int PanSpeed { get; private set; }
        public int TiltSpeed { get; private set; }
        public int ZoomSpeed { get; private set; }
        public int FocusSpeed { get; private set; }
        public int IrisSpeed { get; private set; }
        public int? CurrentSavedPos { get; private set; }
        public int? LastCommand { get; private set; }
        /// <summary>Told each command the dome takes ("Move 10,0"), after it took it.</summary>
        public Action<string> Told { get; set; }

        public object GetSavedPosArray() { return ToArray(SavedPositions); }
        public object GetCommandArray() { return ToArray(Commands); }

        public void CallCommand(int commandId)
        {
            if (!Commands.ContainsKey(commandId)) throw new COMException("Unknown command " + commandId);
            LastCommand = commandId;
            Told?.Invoke("CallCommand " + commandId);
        }

        public void Focus(int speed) { FocusSpeed = speed; Told?.Invoke("Focus " + speed); }
        public void Iris(int speed) { IrisSpeed = speed; Told?.Invoke("Iris " + speed); }
        public void Zoom(int speed) { ZoomSpeed = speed; Told?.Invoke("Zoom " + speed); }

        public void Move(int panSpeed, int tiltSpeed)
        {
            PanSpeed = panSpeed;
            TiltSpeed = tiltSpeed;
            if (panSpeed != 0 || tiltSpeed != 0) CurrentSavedPos = null;
            Told?.Invoke("Move " + panSpeed + "," + tiltSpeed);
        }

        public void MoveToSavedPos(int savedPosId)
        {
            if (!SavedPositions.ContainsKey(savedPosId)) throw new COMException("Unknown preset " + savedPosId);
            CurrentSavedPos = savedPosId;
            Told?.Invoke("MoveToSavedPos " + savedPosId);
        }

        private static object ToArray(IDictionary<int, string> entries)
        {
            var array = new object[entries.Count, 2];
            int i = 0;
            foreach (var entry in entries)
            {
                array[i, 0] = entry.Key;
                array[i, 1] = entry.Value;
                i++;
            }
            return array;
        }
    }

    /// <summary>Stand-in dome manager: hands out the domes it was given, one object per camera id.</summary>
    public class DomeCameraManagerClass : IDomeCameraManager
    {
        private readonly Dictionary<uint, DomeCameraClass> domes = new Dictionary<uint, DomeCameraClass>();

        public DomeCameraClass AddDome(uint cameraId)
        {
            lock (domes)
            {
                var dome = new DomeCameraClass(cameraId);
                domes[cameraId] = dome;
                return dome;
            }
        }

        public ICamera CreateDomeCamera(uint cameraId, int fRelativeMove)
        {
            lock (domes)
            {
                DomeCameraClass dome;
                if (!domes.TryGetValue(cameraId, out dome)) throw new COMException("No dome camera " + cameraId);
                dome.RelativeMove = fRelativeMove;
                return dome;
            }
        }
    }
}
