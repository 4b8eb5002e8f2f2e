/*
 * Runs a Windows Forms application on top of the base Application lifecycle. The constructor wires
 * thread-exception handling according to whether a supervisor proxy is active, records the GUI
 * thread's name, and stores the icon, images and appearance. Load runs the base load, reloads user
 * preferences, raises ReadyToAddForms so forms get registered through AddForm, raises FormsAdded,
 * then shows every registered form, stepping the progress indicator before each of these three
 * phases. Closing a form routes into Stop unless the application is starting, restarting, stopping
 * or re-entering. Unload closes all forms, writes preferences to a per-user binary file, then
 * unloads the base.
 */
using Ixdalin.Diagnostics;
using Ixdalin.Frontend.Framework.Support.Wpf;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.Gui;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;

using log4net;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;

using Application = Ixdalin.HostApplication.ApiHost.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using Resources = Ixdalin.HostApplication.Gui.Resources;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.HostApplication.GuiHost
{
    using Resources = Ixdalin.HostApplication.Gui.Resources;
    /// <summary>
    /// This class contains all members related to application management that should not be
    /// conern/ not be known to other client applications, namely LogOff.
    /// </summary>
    public abstract class GuiApplication : Application, IGuiApplication
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (GuiApplication));
        /// <summary>
        /// Every constructor call overwrites this with the newest instance; Instance reads it and
        /// throws until at least one instance has been constructed.
        /// </summary>
        private static IGuiApplication guiApplicationInstance;

        /// <summary>
        /// The application type to decide which splash screen shall be displayed.
        /// </summary>
        protected AuthApplicationType ApplicationType
        {
            get { return this.applicationType; }
        }

        /// <summary>
        /// Only to use for spring
        /// </summary>
        [Obsolete(
            "For use in spring only, no direct access allowed. Use ServiceProvider.GetObject<IGuiApplication> or ctor-injection")]
        public static IGuiApplication Instance
        {
            get
            {
                // Guards against use before any GuiApplication has been constructed, for example
                // when the container resolves Instance too early.
                if (guiApplicationInstance == null)
                {
                    throw new ApplicationStubException("Missing valid GUI application object. Fatal error.");
                }

                return guiApplicationInstance;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>
        /// This constructor shall only used in standalone clients. This constructor is used when backwards compatibility is required (like single client)
        /// </remarks>
        protected GuiApplication(string applicationName, WindowStyle style, Icon icon, Image loginImage, Image loginImageWithMessageArea, Image applicationOverlayImage)
           : this(applicationName, AuthApplicationType.ControlClient, style, icon, loginImage, loginImageWithMessageArea, applicationOverlayImage, new StandardAppearance(style), null)
        {
        }

        /// <summary>
        /// Taken in OnUnhandledException so that two exceptions raised on different threads cannot
        /// both start an accidental restart.
        /// </summary>
        private readonly object lockKey = new object();
        /// <summary>
        /// Set to true on every unhandled exception before it is tested; only
        /// OnUnhandledExceptionImp can set it to false.
        /// </summary>
        private bool restartRequired = true;
        /// <summary>
        /// Constructor
        /// </summary>
        protected GuiApplication(string applicationName,
            AuthApplicationType applicationType,
            WindowStyle style,
            Icon icon,
            Image loginImage,
            Image loginImageWithMessageArea,
            Image applicationOverlayImage,
            Appearance appearance,
            string wpfThemeDictionarySource = null,
            bool forceDisableExceptionHandling = false,
            ISupervisorProxy supervisorProxy = null) : base(applicationName,forceDisableExceptionHandling, supervisorProxy)
        {
            this.applicationType = applicationType;

            // Without a supervisor, WinForms thread exceptions are caught and passed through
            // OnThreadException into OnUnhandledException, which may restart the application. With
            // a supervisor, the mode is ThrowException and the handler rethrows, so the exception
            // leaves the message loop instead. With no supervisor and handleUnhandledExceptions
            // false, no handler is attached at all.
            if (!SupervisorProxy.IsActive && handleUnhandledExceptions)
            {
                System.Windows.Forms.Application.ThreadException += OnThreadException;
                // WinForms only accepts a change of exception mode before the first window of the
                // thread is created, so this object must be constructed before any form exists.
                System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);
            }
            else if (SupervisorProxy.IsActive)
            {
                System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
                System.Windows.Forms.Application.ThreadException += ApplicationOnThreadException;
            }

            ArgumentGuard.VerifyNullOrEmpty(applicationName, nameof(applicationName));
            // Only the name and icon are validated; the images, appearance and theme source may be
            // null.
            ArgumentGuard.VerifyNullObject(icon, nameof(icon));

            // The constructing thread is treated as the GUI thread. A thread name can be set only
            // once, so an existing name is reused rather than overwritten.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                this.guiThreadName = "GUI Thread";
                Thread.CurrentThread.Name = this.guiThreadName;
            }
            else
            {
                this.guiThreadName = Thread.CurrentThread.Name;
            }

            // Publishes this object through the static Instance property.
            guiApplicationInstance = this;
            this.Icon = icon;
            this.Appearance = appearance;
            // Must run before any control is created so that forms pick up the visual styles.
            System.Windows.Forms.Application.EnableVisualStyles();

            // The list keeps insertion order. Index 0 is the main form, and it is also the form
            // whose SystemColorsChanged drives Appearance.
            this.applicationForms = new List<Form>();

            this.LoginImage = loginImage;
            this.LoginImageWithMessageArea = loginImageWithMessageArea;
            this.ApplicationOverlayImage = applicationOverlayImage;

            // Applies the appearance, and the optional WPF theme dictionary, before any form is
            // created.
            AppearanceWindowStyleManager.Initialize(Appearance, wpfThemeDictionarySource);
        }

        private static void ApplicationOnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Rethrows with the original stack trace preserved; in ThrowException mode this
            // propagates out of the message loop.
            ExceptionDispatchInfo.Capture(e.Exception).Throw();
        }

        /// <summary>
        /// Get icon associated with the application.
        /// </summary>
        public Icon Icon { get; }

        /// <summary>
        /// Gets the Appearance of this application.
        /// </summary>
        public Appearance Appearance { get; }

        /// <summary>
        /// Gets the image for login dialog.
        /// </summary>
        public Image LoginImage { get; }

        /// <summary>
        /// Gets the image with message area for login window.
        /// </summary>
        public Image LoginImageWithMessageArea { get; }

        /// <summary>
        /// Gets the image with server overlay for login dialog if required.
        /// </summary>
        public Image ApplicationOverlayImage { get; }

        public UserPreferences UserPreferences { get; private set; }

        /// <summary>
        /// The default GUI application does generally not show the version number.
        /// </summary>
        public virtual bool DoesProcessIndicatorShowVersionNumber()
        {
            return false;
        }

        /// <summary>
        /// The explicit interface members forward to the protected ones, so callers holding only
        /// IGuiApplication see the same behaviour that derived classes use.
        /// </summary>
        void IGuiApplication.AddForm(Form newForm)
        {
            this.AddForm(newForm);
        }

        /// <summary>
        /// Adds the form.
        /// </summary>
        protected void AddForm(Form newForm)
        {
            ArgumentGuard.VerifyNullObject(newForm, "newForm");

            // The same form instance cannot be registered twice; a second add throws rather than
            // being ignored.
            if (this.applicationForms.Contains(newForm))
            {
                throw new ApplicationStubException("Form is already existing in the application form collection.");
            }

            this.applicationForms.Add(newForm);
        }

        protected bool RemoveForm(Form form)
        {
            ArgumentGuard.VerifyNullObject(form, nameof(form));
            // Returns false when the form was never registered, without throwing.
            return this.applicationForms.Remove(form);
        }

        /// <summary>
        /// Interface event, protected event and private delegate field are chained, so interface
        /// subscribers and derived classes share the single delegate raised by OnReadyToAddForms.
        /// </summary>
        event EventHandler IGuiApplication.ReadyToAddForms
        {
            add { this.ReadyToAddForms += value; }
            remove { this.ReadyToAddForms -= value; }
        }

        event EventHandler IGuiApplication.FormsAdded
        {
            add { this.FormsAdded += value; }
            remove { this.FormsAdded -= value; }
        }

        /// <summary>
        /// Gets raised before the function GuiApplication.OnReadyToAddForms is called.
        /// </summary>
        protected event EventHandler ReadyToAddForms
        {
            add { this.ReadyToAddFormsEventHandler += value; }
            remove { this.ReadyToAddFormsEventHandler -= value; }
        }

        /// <summary>
        /// Gets raised before the function GuiApplication.OnFormsAdded is called.
        /// </summary>
        protected event EventHandler FormsAdded
        {
            add { this.FormsAddedEventHandler += value; }
            remove { this.FormsAddedEventHandler -= value; }
        }

        // No wrapping or protectedness required.
        ReadOnlyCollection<Form> IGuiApplication.Forms()
        {
            return this.Forms();
        }

        /// <summary>
        /// Returns the list of registered application forms.
        /// </summary>
        protected ReadOnlyCollection<Form> Forms()
        {
            // The ReadOnlyCollection wraps the live list: callers cannot modify it, but forms
            // added later still appear in a view obtained earlier.
            return new ReadOnlyCollection<Form>(this.applicationForms);
        }

        // No wrapping or protectedness required.
        Form IGuiApplication.MainForm
        {
            get { return this.MainForm; }
        }

        /// <summary>
        /// Obtains the "main" application form.
        /// </summary>
        protected Form MainForm
        {
            // Delegates to the virtual GetMainForm, so a derived class can choose a different main
            // form than the first registered one.
            get { return this.GetMainForm(); }
        }

        event EventHandler IGuiApplication.UserPreferencesLoaded
        {
            add { this.UserPreferencesLoaded += value; }
            remove { this.UserPreferencesLoaded -= value; }
        }

        /// <summary>
        /// Occurs when the user preferences have changed.
        /// </summary>
        protected event EventHandler UserPreferencesLoaded
        {
            add { this.UserPreferencesLoadedEventHandler += value; }
            remove { this.UserPreferencesLoadedEventHandler -= value; }
        }

        /// <summary>
        /// Occurs when the user preferences are about to be saved.
        /// </summary>
        public event EventHandler SavingUserPreferences;

        // No wrapping or protectedness required.
        bool IGuiApplication.IsInGuiThread()
        {
            return this.IsInGuiThread();
        }

        /// <summary>
        /// Determines whether an object invocation should be marshalled or not.
        /// </summary>
        protected bool IsInGuiThread()
        {
            // Compares names only. With an unnamed constructing thread, guiThreadName is "GUI
            // Thread", and any other thread with that exact name also counts as the GUI thread.
            return Thread.CurrentThread.Name == this.guiThreadName;
        }

        // No wrapping or protectedness required.
        void IGuiApplication.LogOff()
        {
            this.LogOff();
        }

        /// <summary>
        /// Occurs when entries of the authentication data were changed (e.g. the user's new password).
        /// </summary>
        public event EventHandler AuthenticationDataChanged;

        /// <summary>
        /// Raises <see cref="AuthenticationDataChanged"/>; called after an entry of the authentication data was changed.
        /// </summary>
        public virtual void OnAuthenticationDataChanged()
        {
            // Raised synchronously on the calling thread; subscribers are not marshalled to the
            // GUI thread.
            this.AuthenticationDataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Updates the passwords of the provided user credentials with the given data and triggers an update for GUI elements referencing the credentials by it's base uri.
        /// </summary>
        public virtual void UpdateAuthenticationDataPasswords(IEnumerable<NetworkCredential> userCredentials)
        {
            throw new NotImplementedException(nameof(UpdateAuthenticationDataPasswords));
        }

        protected override void Load()
        {
            // The three Step calls below match the 3 added in
            // GetNumberOfStepsForProgressIndicator, so adding or removing a phase means changing
            // both.
            base.Load();
            this.startProgressIndicator.Step(Resources.UserPreferencesLoadingProgressMessage);
            // Preferences are loaded before any form is created, so UserPreferencesLoaded fires
            // first and form builders can read UserPreferences.
            this.ReloadUserPreferences();

            this.startProgressIndicator.Step(Resources.CreateFormsLoadingProgressMessage);
            // Subscribers and overrides add forms here. FormsAdded follows once all are
            // registered, and ShowForms throws if none were added.
            this.OnReadyToAddForms();
            this.OnFormsAdded();

            this.startProgressIndicator.Step(Resources.ShowFormsLoadingProgressMessage);
            this.ShowForms();
        }

        private void OnFormsAdded()
        {
            if (this.FormsAddedEventHandler != null)
            {
                this.FormsAddedEventHandler(this, EventArgs.Empty);
            }
        }

        protected override IProgressIndicator GetProgressIndicator(int nSteps)
        {
            // The indicator is shown as soon as it is created, so it is visible during the base
            // load steps as well.
            GuiProcessIndicator processIndicator = new GuiProcessIndicator(nSteps, this, this.applicationType);
            processIndicator.Show();

            return processIndicator;
        }

        protected override int GetNumberOfStepsForProgressIndicator()
        {
            // Example: if the base layer reports 5 steps, the indicator is created with 8.
            return 3 + base.GetNumberOfStepsForProgressIndicator(); // Number of steps for GUI application, then API layer steps.
        }

        protected override void Unload()
        {
            Logger.InfoFormat("Going to dispose all forms of the application (count of forms: {0})",
                this.applicationForms.Count);

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // Each form is closed on the UI thread, marshalled through GuiHost.Invoke when the
            // caller is on another thread. Each close raises Form.Closing, which reaches
            // Form_Closing.
            foreach (Form form in this.applicationForms)
            {
                string formName = form.GetType().Name;
                if (GuiHost.InvokeRequired)
                {
                    GuiHost.Invoke(
                        new AnonymousMethodCall(() =>
                        {
                            Logger.InfoFormat("(Invoke) Before {0}.Close()...",formName);
                            form.Close();
                            Logger.InfoFormat("(Invoke) After {0}.Close()", formName);
                        })
                    );
                }
                else
                {
                    Logger.InfoFormat("Before {0}.Close()...",formName);
                    form.Close();
                    Logger.InfoFormat("After {0}.Close()", formName);
                }
            }

            Logger.InfoFormat("Dispose all forms took {0}", stopwatch.Elapsed);
            stopwatch.Reset();
            stopwatch.Start();
            // Preferences are written only after every form has closed, so state pushed into them
            // during closing is included in the file.
            this.SaveUserPreferencesOnUnload(this.UserPreferences);
            Logger.InfoFormat("Saving user preferences took {0}", stopwatch.Elapsed);
            stopwatch.Reset();
            stopwatch.Start();
            Logger.InfoFormat("calling base.Unload ...");
            base.Unload();
            Logger.InfoFormat("called base.Unload {0}", stopwatch.Elapsed);
            stopwatch.Stop();
        }

        protected override void OnUnhandledException(object sender, Exception ex)
        {
            // Both flags are set by the first handled exception and never cleared in this class,
            // so all later exceptions return here without logging.
            if (ignoreExceptionHandling)
            {
                return;
            }

            if (isInAccidentialRestartingMode)
            {
                return;
            }

            // Only one thread at a time can pass the check and start the restart below.
            lock (this.lockKey)
            {
                base.OnUnhandledException(sender, ex);
                // The workaround to display multiline exception stack trace https://stackoverflow.com/a/3492052/4117728
                Log.Error(ex.Message + Environment.NewLine + ex.StackTrace);

                restartRequired = true;

                if (restartRequired)
                {
                    // The flags are set before the restart message is built and AccidentalRestart
                    // is called, so an exception thrown during the restart does not re-enter this
                    // path.
                    if (!isInAccidentialRestartingMode)
                    {
                        isInAccidentialRestartingMode = true;
                        ignoreExceptionHandling = true;
                        // Derived classes override OnUnhandledExceptionRestartHandling to tailor
                        // the message passed to AccidentalRestart; the default is a generic
                        // resource string.
                        string restartMessage = this.OnUnhandledExceptionRestartHandling(ex);

                        ((IApplication)this).AccidentalRestart(restartMessage);
                    }
                    else
                    {
                        Log.Warn("Unhandled exception repeated. No restart of the application because we are currently in the restarting mode.");
                    }
                }
            }
        }

        protected virtual string OnUnhandledExceptionRestartHandling(Exception exception)
        {
            return Resources.UnknownErrorOccurred;

        }

        /// <summary>
        /// The default implementation restarts the operator client.
        /// </summary>
        protected virtual void LogOff()
        {
            // Uses an empty message and restartWithNewLogon, so the user is sent back to logon
            // instead of the application being restarted as after a failure.
            this.Restart(string.Empty, restartingApplication: false, restartWithNewLogon: true);
        }

        /// <summary>
        /// SavingUserPreferences is raised first so subscribers can copy their state into the
        /// object before it is serialized. FileMode.Create truncates any existing file, and write
        /// failures propagate to the caller.
        /// </summary>
        protected virtual void SaveUserPreferencesOnUnload(UserPreferences userPreferences)
        {
            if (this.SavingUserPreferences != null)
            {
                this.SavingUserPreferences(this, EventArgs.Empty);
            }

            using (Stream stream = new FileStream(this.GetUserPreferencesFileName(), FileMode.Create, FileAccess.Write))
            {
                BinaryFormatter formatter = this.CreateFormatter();
                formatter.Serialize(stream, userPreferences);
            }
        }

        /// <summary>
        /// Any non-critical failure falls back to empty preferences, for example a missing file,
        /// unreadable data or a failed cast to UserPreferences. Critical exceptions and
        /// NotAllowedTypeSerializationException propagate instead.
        /// </summary>
        protected virtual UserPreferences LoadUserPreferences()
        {
            Log.InfoFormat("Loading user prefrences for the application {0}", ((IApplication)this).Name);

            try
            {
                using (Stream stream = new FileStream(this.GetUserPreferencesFileName(), FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter formatter = this.CreateFormatter();

                    UserPreferences preferences = (UserPreferences)formatter.Deserialize(stream);

                    Log.InfoFormat("Loaded user prefrences for the application {0}", ((IApplication)this).Name);

                    return preferences;
                }
            }
            catch (Exception ex) when (!ExceptionHandler.IsCritical(ex) && !(ex is NotAllowedTypeSerializationException))
            {
                this.Log.ErrorFormat("Exception while reading user preferences file: {0}", ex);
                this.Log.InfoFormat("Loaded empty user prefrences for the application {0}", ((IApplication)this).Name);

                return new UserPreferences();
            }
        }

        /// <summary>
        /// Create the formatter used to serialize/ deserialize the UserPreferences.
        /// </summary>
        /// <returns>The formatter created configured with a <see cref="SecureSerializationContext" /> restricting
        /// the types allowed for the serialization of the user preferences.</returns>
        private BinaryFormatter CreateFormatter()
        {
            // The Simple assembly style resolves types by assembly name without version, and the
            // allowed-type list travels to SecureSerializationContext as the StreamingContext's
            // additional state.
            BinaryFormatter formatter = new BinaryFormatter
            {
                AssemblyFormat = FormatterAssemblyStyle.Simple,
                Context = new StreamingContext(StreamingContextStates.All, new SecureSerializationContext(this.GetAllowedTypesForSerialization()))
            };

            return formatter;
        }

        protected virtual IEnumerable<Type> GetAllowedTypesForSerialization()
        {
            // The default allows no extra types; derived classes list the types their preferences
            // contain.
            return Enumerable.Empty<Type>();
        }

        protected virtual void OnReadyToAddForms()
        {
            if (this.ReadyToAddFormsEventHandler != null)
            {
                this.ReadyToAddFormsEventHandler(this, EventArgs.Empty);
            }
        }

        protected virtual Form GetMainForm()
        {
            // The main form is the first one registered; asking before any AddForm call throws.
            if (this.applicationForms == null || this.applicationForms.Count == 0)
            {
                throw new ApplicationStubException("Missing main form for the application.");
            }

            return this.applicationForms[0];
        }

        private void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            this.OnUnhandledException(sender, e.Exception);
        }

        protected string GetUserPreferencesFileName()
        {
            // Example: for the name "Viewer" the file is Viewer.dat under LocalApplicationData.
            // For "My.App", ChangeExtension replaces ".App", giving My.dat. Instances sharing a
            // name share one file.
            string userPreferencesFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                ((IApplication)this).Name);

            userPreferencesFile = Path.ChangeExtension(userPreferencesFile, ".dat");

            return userPreferencesFile;
        }

        internal void ResetUserPreferences()
        {
            // Replaces the in-memory preferences only; nothing is written to disk until Unload.
            this.SetUserPreferences(new UserPreferences());
        }

        internal void ReloadUserPreferences()
        {
            this.SetUserPreferences(this.LoadUserPreferences());
        }

        private void SetUserPreferences(UserPreferences up)
        {
            // Rejects null. The event is raised after assignment, so handlers already read the new
            // preferences.
            ArgumentGuard.VerifyNullObject(up, nameof(up));
            this.UserPreferences = up;

            if (this.UserPreferencesLoadedEventHandler != null)
            {
                this.UserPreferencesLoadedEventHandler(this, EventArgs.Empty);
            }
        }

        private void ShowForms()
        {
            // At least one form must have been registered by the ReadyToAddForms phase.
            if (this.applicationForms.Count == 0)
            {
                string message =
                    string.Format("Application {0} does not have any forms to display. At least one form object should be added to the form collection.", ((IApplication)this).Name);

                throw new ApplicationStubException(message);
            }

            // A system colour change seen by the main form makes the shared Appearance raise its
            // changed event; this is hooked only on the first form.
            this.applicationForms[0].SystemColorsChanged += (sender, args) => Appearance.RaiseChangedEvent();

            foreach (var form in this.applicationForms)
            {
                // Each registered form funnels its close requests into Stop through Form_Closing.
                form.Closing += this.Form_Closing;

                //hide form in the first show; the form is already loaded
                //after this, form.Show() isn't creating a form in case of a restart, the form has to be overidden in the restart loop
                form.Visible = false;
                form.Show();
            }

            // Raised once after all forms exist, so each form applies the current appearance.
            this.Appearance.RaiseChangedEvent();
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            Logger.InfoFormat("Received Form.Closing event in Status: {0}", ((IApplication)this).Status);

            // Closing is cancelled while starting, so a form closed during startup stays open.
            if (((IApplication)this).Status == ApplicationStatus.Starting)
            {
                e.Cancel = true;
                Logger.Info("Ignoring Form.Closing event because Status is ApplicationStatus.Starting.");
                return;
            }

            using (ReentryGuard re = new ReentryGuard(this))
            {
                // In these early returns e.Cancel is left as received, so the form closes without
                // Stop being called.
                if (re.IsActive)
                {
                    Logger.Info("Ignoring Form.Closing event because ReentryGuard IsActive.");
                    return;
                }

                if (this.IsRestarting)
                {
                    Logger.Info("Ignoring Form.Closing event because application is restarting.");
                    return;
                }

                if (((IApplication)this).IsApplicationStopping())
                {
                    Logger.InfoFormat("Ignoring Form.Closing event because application is already in ApplicationStatus {0}", ((IApplication)this).Status);
                    return;
                }

                Logger.InfoFormat("Stop ...");
                // A failed Stop cancels the close and keeps the form open; a successful one lets
                // it close.
                bool stopResult = this.Stop();
                e.Cancel = !stopResult;
                Logger.InfoFormat("Stop - stopResult: {0}", stopResult);
            }
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are compiled only into DEBUG
        /// builds. The dialog's IgnoreException choice sets restartRequired.
        /// </summary>
        [Conditional("DEBUG")]
        private void OnUnhandledExceptionImp(Exception ex)
        {
            ShutdownMessageForm form = new ShutdownMessageForm(ex);
            form.ShowDialog();
            restartRequired = !form.IgnoreException;
        }

        /// <summary>
        /// Notifies the user about why operator client startup has failed.
        /// </summary>
        public static void NotifyStartingDisabled()
        {
            // A named mutex is shared across processes, so while one process is showing the
            // message, others skip it.
            using (Mutex mutex = new Mutex(false, "OperatorClient.NotificationSync"))
            {
                // A one-millisecond wait fails while another holder is showing the message.
                if (!mutex.WaitOne(1, false))
                {
                    // The message is already displayed on the screen
                    return;
                }

                System.Windows.Forms.MessageBox.Show(Resources.SingleInstanceAllowed, System.Windows.Forms.Application.ExecutablePath);
                // Released only after the user dismisses the message box, which keeps later
                // callers silent until then.
                mutex.ReleaseMutex();
            }
        }

        #region Private Fields

        /// <summary>
        /// Chosen at construction and passed to the progress indicator to select its splash screen.
        /// </summary>
        private readonly AuthApplicationType applicationType;
        private readonly IList<Form> applicationForms;
        /// <summary>
        /// Backing delegates for the protected events, invoked directly by the On... methods.
        /// </summary>
        private EventHandler ReadyToAddFormsEventHandler;
        private EventHandler FormsAddedEventHandler;
        private EventHandler UserPreferencesLoadedEventHandler;
        private readonly string guiThreadName;
        /// <summary>
        /// Set together with ignoreExceptionHandling on the first unhandled exception, so a failing
        /// restart cannot start another.
        /// </summary>
        private bool isInAccidentialRestartingMode;
        private bool ignoreExceptionHandling;
        #endregion
    }
}
