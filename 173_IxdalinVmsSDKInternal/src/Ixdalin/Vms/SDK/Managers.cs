namespace Ixdalin.Vms.SDK
{
    using System;

    /// <summary>
    /// A camera; a manager that knows no camera of a number hands out one with an empty id (IsNull).
    /// </summary>
    [Serializable]
    public class Camera : Device
    {
        public Camera(Guid id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// A camera that can pan, tilt and zoom.
    /// </summary>
    [Serializable]
    public class DomeCamera : Camera
    {
        public DomeCamera(Guid id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// A decoder with its monitor.
    /// </summary>
    [Serializable]
    public class Decoder : Device
    {
        public Decoder(Guid id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// A virtual input that can be switched on (opened) and off.
    /// </summary>
    [Serializable]
    public class VirtualInput : Device
    {
        public VirtualInput(Guid id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// A camera sequence running on a decoder.
    /// </summary>
    [Serializable]
    public class Sequence
    {
        public Sequence(Guid id)
        {
            this.Id = id;
        }

        public Guid Id { get; private set; }

        public bool IsNull
        {
            get { return this.Id == Guid.Empty; }
        }
    }

    /// <summary>
    /// A configured sequence that a decoder can be told to start.
    /// </summary>
    [Serializable]
    public class SequenceSeed
    {
        public SequenceSeed(Guid id)
        {
            this.Id = id;
        }

        public Guid Id { get; private set; }

        public bool IsNull
        {
            get { return this.Id == Guid.Empty; }
        }
    }

    public interface ICameraManager
    {
        Camera GetCameraByLogicalNumber(int logicalNumber);
    }

    /// <summary>
    /// Speeds are -100..100; zero stops the motion.
    /// </summary>
    public interface IDomeCameraManager
    {
        DomeCamera GetDomeCameraByLogicalNumber(int logicalNumber);

        void PanTiltZoom(DomeCamera domeCamera, int panSpeed, int tiltSpeed, int zoomSpeed);

        void Focus(DomeCamera domeCamera, int speed);

        void Iris(DomeCamera domeCamera, int speed);

        void MoveToPredefinedPosition(DomeCamera domeCamera, int position);

        void SavePosition(DomeCamera domeCamera, int position);

        void AuxOn(DomeCamera domeCamera, int auxNumber);

        void AuxOff(DomeCamera domeCamera, int auxNumber);
    }

    public interface IDecoderManager
    {
        Decoder GetDecoderByLogicalNumber(int logicalNumber);

        void DisplayCamera(Decoder decoder, Camera camera);

        void DisplaySequence(Decoder decoder, SequenceSeed sequenceSeed);

        Sequence GetSequenceOnDecoder(Decoder decoder);
    }

    public interface ISequenceManager
    {
        SequenceSeed GetSequenceSeedByLogicalNumber(int logicalNumber);

        void PlayForward(Sequence sequence);

        void PlayBackward(Sequence sequence);

        void Pause(Sequence sequence);

        void Unload(Sequence sequence);
    }

    public interface IVirtualInputManager
    {
        VirtualInput GetVirtualInputByNumber(int number);

        void SwitchOn(VirtualInput virtualInput);

        void SwitchOff(VirtualInput virtualInput);
    }
}
