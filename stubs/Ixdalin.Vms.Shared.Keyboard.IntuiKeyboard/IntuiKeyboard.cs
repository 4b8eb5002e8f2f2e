// Stand-in for the IntuiKey keyboard library: the keyboard device. Nothing shows the keyboard's serial protocol, so
// the stand-in reads no bytes from its connection; it raises the key presses it is given (Press, PressSoftKey,
// MoveJoystick) as the device would: digits make a number, the Camera, Monitor and Enter keys hand it on.
using System;
using System.Collections.Generic;
using System.Drawing;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;
using log4net;

namespace Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard
{
    /// <summary>The keyboard's serial connection as the keyboard reads it.</summary>
    public interface IKeyboardConnection
    {
        byte[] Read();
    }

    /// <summary>The keyboard's serial connection as commands are written to it.</summary>
    public interface IWriteConnection
    {
        void Write(byte[] data, int count);
    }

    /// <summary>A message from the keyboard: here a key press given to it. The commands' bytes are not known: each
    /// is empty, so writing one sends nothing.</summary>
    public sealed class KeyboardMsg
    {
        public static readonly byte[] ExitTerminalMode = new byte[0];
        public static readonly byte[] NoOperationR = new byte[0];

        public KeyboardMsg(IntuiKey key)
        {
            Key = key;
        }

        public IntuiKey Key { get; private set; }
        public bool IsHandshake { get { return false; } }
        public bool IsNullKeyboardKey { get { return false; } }
        public bool IsResponse { get { return false; } }
        public bool IsKeyboardEvent { get { return true; } }
    }

    /// <summary>Takes the keyboard's messages out of the bytes its serial port received. The framing of the messages
    /// is not known, so none is taken: the bytes are kept and GetNextMessage gives null.</summary>
    public class KeyboardMsgParser
    {
        private readonly List<byte> received = new List<byte>();

        public string Id { get; set; }

        public void AddNewData(byte[] data)
        {
            received.AddRange(data);
        }

        public KeyboardMsg GetNextMessage()
        {
            return null;
        }
    }

    /// <summary>Gets the keyboard's messages.</summary>
    public interface IIntuiKeyboardDriver
    {
        /// <summary>The security context the key presses are handled under (the login's).</summary>
        string SecurityContext { get; set; }

        void OnResponse(KeyboardMsg msg);
        void OnKeyboardEvent(KeyboardMsg msg);
    }

    /// <summary>The keys of the keyboard besides the soft keys.</summary>
    public enum IntuiKey
    {
        Digit0, Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9,
        Clear, Enter, Camera, Monitor, MonitorGroup, Shot, FocusPlus, FocusMinus, IrisPlus, IrisMinus,
    }

    /// <summary>A keyboard: collects the number typed and hands it to the callbacks the modes set.</summary>
    public abstract class IntuiKeyboardBase : IKeyboard, ISoftKeyDisplay, IGraphicPrimitives
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(IntuiKeyboardBase));
        private readonly Bitmap[,] keys = new Bitmap[8, 3];
        private readonly string[] lines = new string[AlphaNumericDisplayDrawingContext.Lines];
        private int entry;
        private Action<int> readNumber;

        public event EventHandler RequestRedraw;

        public ISoftKeyDisplay SoftKeyDisplay { get { return this; } }
        public IGraphicPrimitives GraphicPrimitives { get { return this; } }
        public Func<int, int, bool> SelectMonitor { get; set; }
        public Func<int, bool> DisplayCamera { get; set; }
        public bool SkipMonitorGroupSelection { get; set; }
        public int DefaultServerNr { get; set; }
        public int MonitorGroupNr { get; set; }
        public int MonitorNr { get; set; }
        public int LogicalNr { get; set; }

        /// <summary>How often the keyboard signalled an error (the device beeps).</summary>
        public int Errors { get; private set; }

        internal JoystickModeController JoystickModes { get; set; }
        internal SoftKeyModeController SoftKeyModes { get; set; }

        protected abstract void OnActivity(bool joystick);

        public void Press(IntuiKey key)
        {
            OnActivity(false);
            int number = entry;
            if (key <= IntuiKey.Digit9)
            {
                entry = entry * 10 + (int)key;
                return;
            }
            entry = 0;
            IJoystickMode joystick = JoystickModes == null ? null : JoystickModes.Current;
            switch (key)
            {
                case IntuiKey.Camera:
                    Check(DisplayCamera != null && DisplayCamera(number));
                    break;
                case IntuiKey.MonitorGroup:
                    MonitorGroupNr = number;
                    break;
                case IntuiKey.Monitor:
                    Check(SelectMonitor != null && SelectMonitor(MonitorGroupNr, number));
                    break;
                case IntuiKey.Enter:
                    var callback = readNumber;
                    readNumber = null;
                    if (callback != null)
                        callback(number);
                    break;
                case IntuiKey.Shot: if (joystick != null) joystick.OnShot(); break;
                case IntuiKey.FocusPlus: if (joystick != null) joystick.OnFocusPlus(); break;
                case IntuiKey.FocusMinus: if (joystick != null) joystick.OnFocusMinus(); break;
                case IntuiKey.IrisPlus: if (joystick != null) joystick.OnIrisPlus(); break;
                case IntuiKey.IrisMinus: if (joystick != null) joystick.OnIrisMinus(); break;
            }
        }

        public void PressSoftKey(KeyboardKey key)
        {
            OnActivity(false);
            if (SoftKeyModes != null)
                SoftKeyModes.OnSoftKey(key);
        }

        /// <summary>Moves the joystick: each axis from -1 to 1, 0 at rest.</summary>
        public void MoveJoystick(double pan, double tilt, double zoom)
        {
            OnActivity(true);
            if (JoystickModes != null && JoystickModes.Current != null)
                JoystickModes.Current.OnJoystick(pan, tilt, zoom);
        }

        private void Check(bool done)
        {
            if (!done)
                SignalError();
        }

        public void ReadSequenceNumber(Action<int> callback)
        {
            entry = 0;
            readNumber = callback;
        }

        public void ReadDefaultServerNumber(Action<int> callback)
        {
            entry = 0;
            readNumber = callback;
        }

        public void SignalError()
        {
            Errors++;
            Logger.Warn("Keyboard signals an error");
        }

        public virtual void Logout()
        {
            readNumber = null;
            entry = 0;
        }

        /// <summary>The display was lost (the keyboard reconnected): the active mode draws it again.</summary>
        protected void OnRequestRedraw()
        {
            var handler = RequestRedraw;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public Bitmap GetBitmap(int column, int row)
        {
            return keys[column, row];
        }

        public string GetLine(int line)
        {
            return lines[line];
        }

        void ISoftKeyDisplay.ClearDisplay()
        {
            Array.Clear(keys, 0, keys.Length);
        }

        void ISoftKeyDisplay.DrawBitmap(int column, int row, Bitmap bitmap)
        {
            keys[column, row] = bitmap;
        }

        void IGraphicPrimitives.WriteLine(int line, string text)
        {
            lines[line] = text;
        }

        public virtual void Dispose()
        {
            readNumber = null;
        }
    }
}

namespace Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Server
{
    using Ixdalin.Vms.Service.Service.Shared.Services;
    using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Display;

    /// <summary>Writes to the keyboard through the decoder; once disabled it writes nothing.</summary>
    public class ServerMsgSender
    {
        private readonly IWriteConnection connection;
        private bool disabled;

        public ServerMsgSender(IWriteConnection connection, int responseTimeoutMilliSecs, string id)
        {
            this.connection = connection;
        }

        /// <summary>Raised when a write fails (the connection reports it).</summary>
        public event EventHandler SendError { add { } remove { } }

        public void Send(byte[] data)
        {
            if (!disabled)
                connection.Write(data, data.Length);
        }

        public void Disable()
        {
            disabled = true;
        }
    }

    /// <summary>Hands the keyboard's key presses to the server keyboard under its login's security context.</summary>
    public class KeyboardDriver : IIntuiKeyboardDriver
    {
        private readonly ILocalThreadSecurity threadSecurity;

        public KeyboardDriver(ServerMsgSender sender, string id, ILocalThreadSecurity threadSecurity)
        {
            this.threadSecurity = threadSecurity;
        }

        public string SecurityContext { get; set; }

        internal IntuiServerKeyboard Keyboard { get; set; }

        public void OnResponse(KeyboardMsg msg)
        {
        }

        public void OnKeyboardEvent(KeyboardMsg msg)
        {
            if (!string.IsNullOrEmpty(SecurityContext))
                threadSecurity.SetCurrentThreadSecurityContext(SecurityContext);
            if (Keyboard != null)
                Keyboard.Press(msg.Key);
        }
    }

    /// <summary>The keyboard on a decoder's serial port: a user logs in on it (Login) before its keys work.</summary>
    public sealed class IntuiServerKeyboard : IntuiKeyboardBase
    {
        private readonly Func<string, string, bool> onLogin;
        private readonly Action<string> onLogoff;
        private string user;

        public IntuiServerKeyboard(DisplayHandler display, IIntuiKeyboardDriver driver, Func<string, string, bool> onLogin,
            Action<string> onLogoff, int inputTimeout, string id)
        {
            this.onLogin = onLogin;
            this.onLogoff = onLogoff;
            ((KeyboardDriver)driver).Keyboard = this;
        }

        public bool Login(string userName, string password)
        {
            if (!onLogin(userName, password))
                return false;
            user = userName;
            return true;
        }

        public override void Logout()
        {
            base.Logout();
            onLogoff(user);
            user = null;
        }

        protected override void OnActivity(bool joystick)
        {
        }
    }
}

namespace Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Display
{
    using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Server;

    /// <summary>The keyboard's display as the server draws it through the sender.</summary>
    public class DisplayHandler
    {
        public DisplayHandler(ServerMsgSender sender)
        {
        }
    }
}

namespace Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Workstation
{
    /// <summary>The keyboard on a workstation's serial port. While attached to the message loop it reports each key
    /// press and joystick move to the callbacks given; the keyboards attached are listed in <see cref="Attached"/>.</summary>
    public sealed class IntuiWorkstationKeyboard : IntuiKeyboardBase
    {
        private static readonly List<IntuiWorkstationKeyboard> attached = new List<IntuiWorkstationKeyboard>();
        private EventHandler keyActivity;
        private EventHandler joystickActivity;

        private IntuiWorkstationKeyboard(IKeyboardConnection connection)
        {
            Connection = connection;
        }

        public IKeyboardConnection Connection { get; private set; }

        public static IList<IntuiWorkstationKeyboard> Attached
        {
            get { lock (attached) return attached.ToArray(); }
        }

        public static IntuiWorkstationKeyboard Create(IKeyboardConnection connection)
        {
            return new IntuiWorkstationKeyboard(connection);
        }

        public void AttachToMessageLoop(EventHandler onKeyActivity, EventHandler onJoystickActivity)
        {
            keyActivity = onKeyActivity;
            joystickActivity = onJoystickActivity;
            lock (attached) attached.Add(this);
        }

        protected override void OnActivity(bool joystick)
        {
            var activity = joystick ? joystickActivity : keyActivity;
            if (activity != null)
                activity(this, EventArgs.Empty);
        }

        public override void Dispose()
        {
            lock (attached) attached.Remove(this);
            base.Dispose();
        }
    }
}
