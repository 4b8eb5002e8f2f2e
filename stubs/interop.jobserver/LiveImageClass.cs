// Stand-in for interop.jobserver: a DiBos live station held in memory. It answers with the cameras, inputs and
// outputs it was given, raises their status changes to the registered event interfaces, and keeps the pictures
// pushed into it. Reachable() false makes CheckConnection fail as a lost station does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using interop.commoninterfaceslib;

namespace interop.jobserver
{
    public class LiveImageClass : ILiveImage4
    {
        private readonly List<_ILiveImage2Events> sinks = new List<_ILiveImage2Events>();
        private readonly List<object[]> controls = new List<object[]>();

        public bool Reachable { get; set; } = true;

        public VideoCtrlClass AddCamera(int id, string name, bool dome = false)
        {
            var ctrl = new VideoCtrlClass(new VideoInfoClass(id, name, dome));
            lock (controls) controls.Add(new object[] { typeof(IVideoInfo).GUID, ctrl.Info, null, ctrl });
            return ctrl;
        }

        public InputCtrlClass AddInput(int id, string name)
        {
            var ctrl = new InputCtrlClass(new InputInfoClass(id, name, enumInputStatus.INPUTSTATUS_INACTIVE));
            lock (controls) controls.Add(new object[] { typeof(IInputInfo).GUID, ctrl.Info, null, ctrl });
            return ctrl;
        }

        public OutputCtrlClass AddOutput(int id, string name)
        {
            var ctrl = new OutputCtrlClass(new InputInfoClass(id, name, enumInputStatus.INPUTSTATUS_INACTIVE));
            lock (controls) controls.Add(new object[] { typeof(IInputInfo).GUID, ctrl.Info, null, ctrl });
            return ctrl;
        }

        /// <summary>Tells the registered event interfaces that the station was reset.</summary>
        public void Reset()
        {
            _ILiveImage2Events[] current;
            lock (sinks) current = sinks.ToArray();
            foreach (var sink in current) sink.OnReset();
        }

        public void RegisterEventInterface(_ILiveImage2Events pEvents) { lock (sinks) sinks.Add(pEvents); }
        public void UnregisterEventInterface(_ILiveImage2Events pEvents) { lock (sinks) sinks.Remove(pEvents); }

        public void CheckConnection()
        {
            if (!Reachable) throw new COMException("The DiBos station does not answer.");
        }

        public void GetVideoCtrl(int cameraId, out IVideoInfo videoInfo, out IVideoCtrl videoCtrl)
        {
            CheckConnection();
            VideoCtrlClass ctrl;
            lock (controls) ctrl = controls.Select(c => c[3]).OfType<VideoCtrlClass>().FirstOrDefault(c => c.Info.ID == cameraId);
            if (ctrl == null) throw new COMException("No camera " + cameraId);
            videoInfo = ctrl.Info;
            videoCtrl = ctrl;
        }

        public void GetControls(out object vControls)
        {
            CheckConnection();
            lock (controls)
            {
                var array = new object[controls.Count, 4];
                for (int i = 0; i < controls.Count; i++)
                {
                    array[i, 0] = controls[i][0].ToString();
                    array[i, 1] = controls[i][1];
                    array[i, 2] = controls[i][2];
                    array[i, 3] = controls[i][3];
                }
                vControls = array;
            }
        }
    }

    public class VideoInfoClass : IVideoInfo
    {
        public VideoInfoClass(int id, string name, bool dome)
        {
            ID = id;
            Name = name;
            Dome = dome;
        }

        public int ID { get; }
        public string Name { get; }
        public bool Dome { get; }
        public bool Motion { get; set; }
        public VIDEOSTATUS Status { get; set; }
        public enumRecordingMode RecordingMode { get; set; }
    }

    public class PictureRecordClass : IPictureRecord
    {
        public PictureRecordClass(int cameraId, DateTime time, byte[] data)
        {
            CameraID = cameraId;
            Time = time;
            Data = data;
        }

        public int CameraID { get; }
        public DateTime Time { get; }
        public byte[] Data { get; }
    }

    public class VideoCtrlClass : IVideoCtrl, IAudioCtrl, ISpotMonitorCtrl
    {
        private readonly List<_IVideoCtrlStatusEvents> statusSinks = new List<_IVideoCtrlStatusEvents>();
        private readonly List<_IVideoCtrlPictureEvents> pictureSinks = new List<_IVideoCtrlPictureEvents>();
        private IPictureRecord lastPicture;

        public VideoCtrlClass(VideoInfoClass info)
        {
            Info = info;
        }

        public VideoInfoClass Info { get; }
        public bool HasAudio { get; set; }
        public int CameraID { get { return Info.ID; } }

        /// <summary>Changes the camera's state and sends it to the status event interfaces.</summary>
        public void SetStatus(VIDEOSTATUS status, bool motion, enumRecordingMode recordingMode)
        {
            Info.Status = status;
            Info.Motion = motion;
            Info.RecordingMode = recordingMode;
            Refresh();
        }

        /// <summary>Takes a new picture and sends it to the picture event interfaces.</summary>
        public void PushPicture(IPictureRecord picture)
        {
            _IVideoCtrlPictureEvents[] current;
            lock (pictureSinks)
            {
                lastPicture = picture;
                current = pictureSinks.ToArray();
            }
            foreach (var sink in current) sink.OnPicture(picture);
        }

        public object RequestPicture()
        {
            lock (pictureSinks) return lastPicture == null ? new object[0] : new object[] { lastPicture };
        }

        public void Refresh()
        {
            _IVideoCtrlStatusEvents[] current;
            lock (statusSinks) current = statusSinks.ToArray();
            foreach (var sink in current) sink.OnStatus(new object[] { Info });
        }

        public IAudioCtrl GetAudioCtrl() { return HasAudio ? this : null; }
        public ISpotMonitorCtrl GetSpotMonitorCtrl() { return this; }

        public void RegisterEventInterfaces(_IVideoCtrlStatusEvents pStatusEvents, _IVideoCtrlPictureEvents pPictureEvents)
        {
            if (pStatusEvents != null) lock (statusSinks) statusSinks.Add(pStatusEvents);
            if (pPictureEvents != null) lock (pictureSinks) pictureSinks.Add(pPictureEvents);
        }

        public void UnregisterEventInterfaces(_IVideoCtrlStatusEvents pStatusEvents, _IVideoCtrlPictureEvents pPictureEvents)
        {
            if (pStatusEvents != null) lock (statusSinks) statusSinks.Remove(pStatusEvents);
            if (pPictureEvents != null) lock (pictureSinks) pictureSinks.Remove(pPictureEvents);
        }
    }

    public class InputCtrlClass : IInputCtrl
    {
        private readonly List<_IInputCtrlEvents> sinks = new List<_IInputCtrlEvents>();

        public InputCtrlClass(InputInfoClass info)
        {
            Info = info;
        }

        public InputInfoClass Info { get; }

        /// <summary>Changes the input's state (and data record) and sends it to the event interfaces.</summary>
        public void SetStatus(enumInputStatus status, object data = null)
        {
            Info.Status = status;
            Info.Data = data;
            _IInputCtrlEvents[] current;
            lock (sinks) current = sinks.ToArray();
            foreach (var sink in current) sink.OnChanged(new object[] { Info });
        }

        public void RegisterEventInterface(_IInputCtrlEvents pEvents) { lock (sinks) sinks.Add(pEvents); }
        public void UnregisterEventInterface(_IInputCtrlEvents pEvents) { lock (sinks) sinks.Remove(pEvents); }
    }

    /// <summary>A relay: an input control that can be switched.</summary>
    public class OutputCtrlClass : InputCtrlClass, IOutputCtrl
    {
        public OutputCtrlClass(InputInfoClass info) : base(info)
        {
        }

        public void Activate() { SetStatus(enumInputStatus.INPUTSTATUS_ACTIVE); }
        public void Deactivate() { SetStatus(enumInputStatus.INPUTSTATUS_INACTIVE); }
    }
}
