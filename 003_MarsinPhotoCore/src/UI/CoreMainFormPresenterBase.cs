/*
 * Abstract presenter that runs the main window of an image-capture application. SetMainForm builds
 * the menus, tray menu, main panel and command buttons on the form it is given. It then hooks
 * settings-change streams, the form's own events and the TWAIN messenger events, and from then on
 * the form's Load, Shown, FormClosing and FormClosed events drive start-up and shutdown. The
 * shared state is appMode and startedMode (Standalone, TWAIN or Terminating): TWAIN events and the
 * exit paths change it, and it decides whether the TWAIN capture command is enabled and whether
 * closing hides to the tray or really closes. Subclasses supply the menu, panel and buttons and do
 * the actual CaptureImage work, and the base class routes the capture commands to the file, TWAIN
 * and clipboard destinations. OnCaptureCompleted ends a one-shot auto capture and may close the
 * window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Forms;
using Autofac.Features.Metadata;
using Mars.Common;
using Mars.Common.Controls;
using Mars.Common.Exceptions;
using Mars.Common.FormState;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.CaptureDestinations;
using Mars.inPhoto.Core.Concurrency;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Messaging.Twain;
using Mars.inPhoto.Core.Options;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Protection;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI.HotKeys;
using Autofac;
using ImageProcessorModule;
using Resources = Mars.inPhoto.Core.Properties.Resources;
using TxtRes = Mars.inPhoto.Core.Protection.TxtRes;
using ControlScheduler = Mars.inPhoto.Core.Concurrency.ControlScheduler;

namespace Mars.inPhoto.Core.UI
{
    [ServiceMeta(Shared = true)]
    public abstract class CoreMainFormPresenterBase : IService, IMainFormPresenter, Mars.inPhoto.Core.Messaging.IMessageHandler, ICaptureCommandsHandler, IUIUpdater, IApplicationStateManager
    {
        protected List<MenuItemAdapter> menuItems = new List<MenuItemAdapter>();
        /// <summary>
        /// This class never assigns these menu items. LockedModeChanged, SetCompactMode and
        /// ChangeAppMode dereference them, so they must be set before those run, for example in
        /// BuildMainMenu, which InitControls calls first.
        /// </summary>
        protected MenuItemAdapter miAdminLockSettings;
        protected MenuItemAdapter miAdminPassword;
        protected MenuItemAdapter miCaptureToTwain;
        protected MenuItemAdapter miCaptureToFile;
		protected MenuItemAdapter miCaptureToClipboard;
        protected MenuItemAdapter miWindowMode;
        protected MenuItemAdapter miCompactMode;
        protected MenuItemAdapter miNewProfile;
        protected MenuItemAdapter miUpdateProfile;
        protected MenuItemAdapter miProfileManager;
        protected MenuItemAdapter miOptions;
        protected MenuItemAdapter miProcessingSettings;
        protected MenuItemAdapter miLockOnExit;

        /// <summary>
        /// These buttons are not assigned in this class either. FixCaptureButtonsText,
        /// ChangeAppMode, LockedModeChanged and ShowProfileName all read them.
        /// </summary>
        protected CommandLink btnCaptureToTwain;
        protected CommandLink btnCaptureToFile;
        protected CommandLink btnProcessingSettings;
        protected CommandLink btnClose;
        protected CommandLink btnSelectProfile;
		protected CommandLink btnCaptureToClipboard;

        /// <summary>
        /// Created in BuildButtons and parented to the form's RightPanel. ConfigureDynamicButton
        /// and ApplyTouchscreenInterface use it, so neither can run before BuildButtons.
        /// </summary>
        protected CommandsPanel commandsPanel;

        /// <summary>
        /// OnSizeChanged pushes the current state on every resize. Started subscribes later with
        /// DistinctUntilChanged, so WindowStateChanged fires only on real changes after start-up;
        /// values pushed before then are lost because a Subject does not replay.
        /// </summary>
        protected readonly Subject<FormWindowState> windowState = new Subject<FormWindowState>();
        /// <summary>
        /// Nothing in this class pushes values into this subject. The constructor turns its stream
        /// into isCapturingLatest and captureCompleted.
        /// </summary>
        protected readonly Subject<bool> isCapturing = new Subject<bool>();

        protected IMainForm mainForm;

        protected Control mainPanel;
        /// <summary>
        /// Set in OnLoad from SetMinimumSizeByChild, which is given a minimum main-panel size of
        /// 320 by 240.
        /// </summary>
        protected Size sizeWithoutMainPanel;

        /// <summary>
        /// The mode the application was launched in. Only SetTwainMode turns it to TWAIN, and
        /// ChangeAppMode reads it to decide whether the end of a TWAIN session closes the window.
        /// </summary>
        private ApplicationMode startedMode;
        private ApplicationMode appMode;

        protected bool isCompactMode;
        /// <summary>
        /// Set by Capture and cleared by OnCaptureCompleted. While it is true, the saved window
        /// location and the update check are both skipped.
        /// </summary>
        protected bool isAutoCaptureMode;

        protected IImageSourceConnector imageSourceConnector;

        private string profileName;

        protected bool isCapturingLatest = false;

        private readonly IObservable<Unit> captureCompleted;

        protected CoreMainFormPresenterBase()
        {
            appMode = startedMode = ApplicationMode.Standalone;
            // Emits once each time capturing switches to false. For pushes true, true, false,
            // false, true, false, DistinctUntilChanged passes true, false, true, false, and two
            // completions are emitted. A first push of false emits as well, because
            // DistinctUntilChanged always lets its first value through.
            captureCompleted = isCapturing.DistinctUntilChanged().Where(x => !x).Select(_ => Unit.Default);

            // Subscribed in the constructor so that the cached flag follows every push, including
            // those made before any outside subscriber exists.
            isCapturing.Subscribe(x => { isCapturingLatest = x; });
        }

        protected bool IsTwainMode => appMode == ApplicationMode.TWAIN;

        public IObservable<bool> IsCapturing => isCapturing;

        public IObservable<Unit> CaptureCompleted => captureCompleted;

        /// <summary>
        /// A minimized window counts as not visible even though its Visible flag is true.
        /// </summary>
        protected bool IsMainFormVisible => mainForm.Visible && mainForm.WindowState != FormWindowState.Minimized;

        /// <summary>
        /// Enablement is read from the menu items only. A capture command is refused when its menu
        /// item is disabled, whatever state the matching button is in.
        /// </summary>
        public bool IsCaptureToFileEnabled => miCaptureToFile.Enabled;

        public bool IsCaptureToTwainEnabled => miCaptureToTwain.Enabled;

        public Icon Icon { get; set; }

        public IBusyIndicatorService BusyIndicator { get; set; }

        public IScheduler UIScheduler { get; set; }

        public IMessagingService MessagingService { get; set; }

        public IAuthorizationService AuthService { get; set; }

        public IProfilesUI ProfilesUI { get; set; }

        public Func<IHelpService> HelpServiceFactory { get; set; }

        public Func<IUpdaterService> UpdaterServiceFactory { get; set; }

        public Func<IAboutService> AboutServiceFactory { get; set; }

        public Func<IOptionsService> OptionsServiceFactory { get; set; }

        public IVoiceService VoiceService { get; set; }

        public Func<bool, string, IImageSourceConnector> ImageSourceConnectorFactory { get; set; }

        public Func<IImageProcessorService> ImageProcessorService { get; set; }

        public FileCaptureDestination FileCaptureDestination { get; set; }

        public TwainCaptureDestination TwainCaptureDestination { get; set; }

        public ClipboardCaptureDestination ClipboardCaptureDestination { get; set; }

        public IHotKeyManager HotKeyManager { get; set; }

        protected abstract bool IsCaptureEnabled { get; }

        protected abstract void BuildMainMenu();

        protected abstract Control CreateMainPanel();

        protected abstract List<ButtonInfo> GetButtons();

        protected abstract void OnOptionsClick(object sender, EventArgs e);

        protected abstract void CompactModeChanged();

        protected abstract void UpdateInterface(bool enable);

        protected abstract void CaptureImage(ICaptureDestination destination);

        protected abstract void OnCaptureBefore();

        protected abstract void OnCaptureAfter();

        /// <summary>
        /// Routes the mode change through UIScheduler, because ChangeAppMode sets control
        /// properties and may close the form.
        /// </summary>
        private void OnTwainStart()
        {
            UIScheduler.Schedule(() =>
            {
                ChangeAppMode(ApplicationMode.TWAIN);
            });
        }

        private void OnTwainEnd()
        {
            // After exit has begun, a TWAIN end must not switch the mode back to Standalone. That
            // would lose Terminating, which OnFormClosing relies on, and could lead to
            // CloseMainForm being called again.
            if (appMode == ApplicationMode.Terminating)
                return;

            UIScheduler.Schedule(() =>
            {
                ChangeAppMode(ApplicationMode.Standalone);
            });
        }

        private void OnUnexpectedTwainEnd()
        {
            // The session counts as aborted only if an image processor form is still open. In that
            // case the error is logged and shown, and the form is closed before the normal end
            // handling runs.
            if (GetOpenImageProcessorForm() != null)
            {
                Log.Error("'TwainEnd' event was received before TWAIN Transfer was done. Current capture operation will be aborted.");
                MessagingService.Error(Resources.UnexpectedTwainEnd);
                CloseImageProcessorForm();
            }

            OnTwainEnd();
        }

        /// <summary>
        /// The TWAIN capture menu item and button are enabled only in TWAIN mode and when
        /// IsCaptureEnabled is true, so Standalone and Terminating both disable them. When the
        /// application was launched for TWAIN and a session returns to Standalone, the
        /// CloseOnCapture setting closes the main window.
        /// </summary>
        private void ChangeAppMode(ApplicationMode mode)
        {
            Log.DebugFormat("Changing AppMode to {0}", Enum.GetName(typeof(ApplicationMode), mode));

            appMode = mode;
            var enabled = IsTwainMode && IsCaptureEnabled;
            miCaptureToTwain.Enabled = btnCaptureToTwain.Enabled = enabled;

            if (startedMode == ApplicationMode.TWAIN && appMode == ApplicationMode.Standalone && Core.Properties.Settings.Default.CloseOnCapture)
            {
                CloseMainForm();
            }
        }

        /// <summary>
        /// Sets both modes directly rather than going through ChangeAppMode, so no control is
        /// updated and no close is triggered here.
        /// </summary>
        public void SetTwainMode()
        {
            appMode = startedMode = ApplicationMode.TWAIN;
        }

        public void Activate()
        {
            UIScheduler.Schedule(ShowMainForm);
        }

        /// <summary>
        /// Only prepares an automatic capture: it sets the flag and creates a connector from the
        /// auto flag and the source, and starts no capture itself. Because OnLoad keeps an existing
        /// connector, a call made before load makes the form use this one. A null or empty source
        /// is logged as the current source.
        /// </summary>
        public virtual void Capture(string source)
        {
            isAutoCaptureMode = true;
            imageSourceConnector = ImageSourceConnectorFactory(isAutoCaptureMode, source);
            var sourceName = source.IsNullOrEmpty() ? "current source" : source;
            Log.InfoFormat("Automatically capturing from {0}", sourceName);
        }

        public void Shutdown()
        {
            // The processor form is closed before the message loop is told to exit. The main form
            // is closed first, as Mono's Application.Exit does not raise FormClosed.
            CloseImageProcessorForm();
            ExitApplication();
            Application.Exit();
        }

        /// <summary>
        /// ScheduleAndWait runs Close on the processor form's own control scheduler and blocks
        /// until it has run, so the form is gone before the caller goes on.
        /// </summary>
        private static void CloseImageProcessorForm()
        {
            var frm = GetOpenImageProcessorForm();
            if (frm != null)
            {
                new ControlScheduler(frm).ScheduleAndWait(frm.Close);
            }
        }

        private static ImageProcessorForm GetOpenImageProcessorForm()
        {
            // SingleOrDefault returns null when no processor form is open and throws if more than
            // one is open.
            return Application.OpenForms.OfType<ImageProcessorForm>().SingleOrDefault();
        }

        private void ShowMainForm()
        {
            if (!mainForm.Visible)
                mainForm.Show();
            // The form is shown if it is hidden, then brought to the front in either case.
            UnmanagedUtilities.BringAppToFront(mainForm.Handle);
        }

        /// <summary>
        /// Controls are built before the text, icon and subscriptions, because those touch the
        /// menus, tray icon and buttons. The form events are hooked last, so OnLoad finds mainPanel
        /// and the controls already in place.
        /// </summary>
        public void SetMainForm(IMainForm form)
        {
            mainForm = form;
            InitControls();
            InitTextAndIcon();
            SubscribeToSettingsChanges();
            SubscribeToMainFormEvents();
            SubscribeToTwainEvents();
        }

        protected virtual void SubscribeToMainFormEvents()
        {
            mainForm.Load += OnLoad;
            mainForm.Shown += OnShown;
            mainForm.FormClosing += OnFormClosing;
            mainForm.FormClosed += OnFormClosed;
            mainForm.VisibleChanged += OnFormVisibleChanged;
            mainForm.SizeChanged += OnSizeChanged;
        }

        private void SubscribeToTwainEvents()
        {
            // These handlers are attached to the shared messenger instance and are never detached.
            TwainMessenger.Instance.TwainStart += (s, e) => OnTwainStart();
            TwainMessenger.Instance.TwainEnd += (s, e) => OnTwainEnd();
            TwainMessenger.Instance.UnexpectedTwainEnd += (s, e) => OnUnexpectedTwainEnd();
        }

        private void SubscribeToSettingsChanges()
        {
            Observable.FromEventPattern<EventArgs<string>>(h => CoreModuleAppSettings.ProfileChanged += h, h => CoreModuleAppSettings.ProfileChanged -= h)
                .Select(args => args.EventArgs.Data)
                .ObserveOn(UIScheduler).Subscribe(ProfileChanged);
            // The name filter runs on the thread that raised the event, before ObserveOn. It
            // compares against profileName as it is at that moment, so only updates to the current
            // profile refresh the caption.
            Observable.FromEventPattern<EventArgs<string>>(h => CoreModuleAppSettings.ProfileUpdated += h, h => CoreModuleAppSettings.ProfileUpdated -= h)
                .Select(args => args.EventArgs.Data)
                .Where(name => profileName == name)
                .ObserveOn(UIScheduler).Subscribe(_ => CurrentProfileUpdated());
            Observable.FromEventPattern(h => CoreModuleAppSettings.ProfileSaving += h, h => CoreModuleAppSettings.ProfileSaving -= h)
                .ObserveOn(UIScheduler).Subscribe(_ => ProfileSaving());
            Observable.FromEventPattern(h => CoreModuleAppSettings.LatestProfileModified += h, h => CoreModuleAppSettings.LatestProfileModified -= h)
                .ObserveOn(UIScheduler).Subscribe(_=>ProfileModified());

            // Reacts only when the Profile setting becomes null or empty, which clears the shown
            // profile name. Other Profile values are handled through ProfileChanged.
            Observable.FromEventPattern<PropertyChangedEventArgs>(Core.Properties.Settings.Default, "PropertyChanged")
                .Where(e => e.EventArgs.PropertyName == "Profile")
                .ObserveOn(UIScheduler)
                .Select(_ => Core.Properties.Settings.Default.Profile)
                .Where(string.IsNullOrEmpty)
                .Subscribe(_ => CurrentProfileReset());
            Observable.FromEventPattern<PropertyChangedEventArgs>(Core.Properties.Settings.Default, "PropertyChanged")
                .Where(e => e.EventArgs.PropertyName == "TouchscreenInterface")
                .ObserveOn(UIScheduler)
                .Subscribe(_ => ApplyTouchscreenInterface());
        }

        private void InitControls()
        {
            // CustomizeUI runs last so a subclass sees every control that the earlier steps built.
            BuildMainMenu();
            BuildTrayMenu();
            InitMainPanel();
            BuildButtons();
            CustomizeUI(mainForm);
        }

        protected virtual void InitMainPanel()
        {
            mainPanel = CreateMainPanel();
            mainForm.MainPanel.Controls.Add(mainPanel);
            // The voice service is given both the form's main panel container and the created
            // panel, so it can add its countdown control.
            VoiceService.AddCountDownControl(mainForm.MainPanel, mainPanel);
        }

        private void BuildTrayMenu()
        {
            mainForm.TrayMenu.Items.Add(Resources.Tray_Restore, null, OnRestoreClick);
			mainForm.TrayMenu.Items.Add(new ToolStripSeparator());
			mainForm.TrayMenu.Items.Add(Resources.Tray_Close, null, OnExitClick);
			// Double-clicking the tray icon restores the form in the same way as the Restore menu
			// entry.
			mainForm.TrayIcon.DoubleClick += OnRestoreClick;
        }

        protected virtual void CustomizeUI(IMainForm mainForm)
        {
        }

        private void InitTextAndIcon()
        {
            mainForm.Icon = mainForm.TrayIcon.Icon = Icon;
            var text = AppInfo.ProductName;
			// In demo mode the title and tray tooltip get a demo suffix after the product name.
			if (ProtectionStatus.DemoMode){			
				text += " - " + TxtRes.DemoMode;
			}
			mainForm.Text = mainForm.TrayIcon.Text = text;
        }

        private void BuildButtons()
        {
            commandsPanel = new CommandsPanel()
            {
                Dock = DockStyle.Fill,
                Parent = mainForm.RightPanel,
                UseFlatTheme = Core.Properties.Settings.Default.UseWindows10Theme
            };

            // Each ButtonInfo supplies a caption, a click handler and a configure callback, and
            // the buttons are added in the order GetButtons returns them.
            GetButtons().ForEach(x => commandsPanel.AddPanelButton(x.Caption, x.Handler, x.Configure));

			// Sets the initial border style from the setting. Later changes arrive through the
			// TouchscreenInterface PropertyChanged subscription.
			ApplyTouchscreenInterface();
        }

        private void ApplyTouchscreenInterface()
        {
            commandsPanel.BorderedButtons = Core.Properties.Settings.Default.TouchscreenInterface;
        }

        /// <summary>
        /// Binds the button's Visible property to a boolean setting. Each visibility change makes
        /// the panel reposition its buttons and recomputes the capture captions.
        /// </summary>
        protected void ConfigureDynamicButton(CommandLink button, Expression<Func<Core.Properties.Settings, bool>> settingsProperty)
        {
            button.AddBinding(c => c.Visible, Core.Properties.Settings.Default, settingsProperty);
            button.VisibleChanged += (s, e) => commandsPanel.RepositionButtons();
            button.VisibleChanged += (s, e) => FixCaptureButtonsText();
        }

        /// <summary>
        /// When both capture buttons are visible, each gets its specific caption; when only one is
        /// visible, it gets the generic Main_Capture caption. For example, hiding the file button
        /// leaves the TWAIN button reading Main_Capture.
        /// </summary>
        protected virtual void FixCaptureButtonsText()
        {
            if (btnCaptureToTwain.Visible)
                btnCaptureToTwain.HeaderText = btnCaptureToFile.Visible ? Resources.Main_CaptureToTwain : Resources.Main_Capture;
            if (btnCaptureToFile.Visible)
                btnCaptureToFile.HeaderText = btnCaptureToTwain.Visible ? Resources.Main_CaptureToFile : Resources.Main_Capture;
        }

        protected virtual void ApplySettings()
        {
            ApplyMainFormLocation();
            SetCompactMode(Core.Properties.Settings.Default.CompactMode);
        }

        private void ApplyMainFormLocation()
        {
            // In auto capture the saved location is not applied. OnCaptureCompleted applies it
            // once the capture has finished.
            if (isAutoCaptureMode)
                return;	
				
			MainFormSettings mfs = new MainFormSettings(mainForm);
			mfs.Load();
        }

        protected virtual void OnLoad(object sender, EventArgs e)
        {
            // The lock state is applied before anything else so that menus and buttons start out
            // in the right state, and the AuthService streams handle later changes.
            LockedModeChanged(AuthService.LockedMode);
            LockOnExitChanged(AuthService.LockOnExit);

            sizeWithoutMainPanel = mainForm.SetMinimumSizeByChild(mainPanel, new Size(320, 240));

            ApplySettings();

            AuthService.LockedModeChanged.Subscribe(LockedModeChanged);
            AuthService.LockOnExitChanged.Subscribe(LockOnExitChanged);

            BusyIndicator.SetParent(mainPanel);

            // ?? keeps a connector that Capture already created, and otherwise creates an
            // interactive one with no source.
            imageSourceConnector = imageSourceConnector ?? ImageSourceConnectorFactory(false, null);
        }

        /// <summary>
        /// The busy indicator is disposed and the wait cursor reset even if StartApplication throws
        /// an exception that is not a MarsException.
        /// </summary>
        protected virtual void OnShown(object sender, EventArgs e)
        {
            mainForm.UseWaitCursor = true;
            var busy = BusyIndicator.Show(Resources.Main_Loading);
            try
            {
                StartApplication();
            }
            finally
            {
                busy.Dispose();
                mainForm.ResetWaitCursor();
            }
        }

        /// <summary>
        /// A MarsException from Starting or Start is logged and reported, and Started is skipped,
        /// so window-state tracking and the update check never begin. Other exceptions propagate to
        /// OnShown.
        /// </summary>
        private void StartApplication()
        {
            try
            {
                Starting();
                Start();
            }
            catch (MarsException ex)
            {
                Log.Error(ex.ToString());
                MessagingService.Error(Resources.Main_FatalError);
                return;
            }
            Started();
        }

        protected virtual void Starting()
        {
        }

        protected virtual void Start()
        {
            VoiceService.Start();
        }

        protected virtual void Started()
        {
            windowState.DistinctUntilChanged().Subscribe(WindowStateChanged);
            if (!isAutoCaptureMode)
            {
                // The update check is scheduled on the UI scheduler and does not run during auto
                // capture.
                Observable.Start(() => UpdaterServiceFactory().CheckUpdate(true), UIScheduler);
            }
        }

        protected void OnExitClick(object sender, EventArgs eventArgs)
        {
            ExitApplication();
        }

        /// <summary>
        /// Terminating is set before closing so that OnFormClosing really closes the form instead
        /// of hiding it to the tray.
        /// </summary>
        protected void ExitApplication()
        {
            appMode = ApplicationMode.Terminating;
            CloseMainForm();
        }

        protected void CloseMainForm()
        {
            mainForm.Close();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            Log.Debug("Closing main form");

            // The form is hidden only when the user closes it, HideToTray is on and exit has not
            // begun. For example, clicking the close box with HideToTray on hides the form, while
            // Application.Exit or a system shutdown closes it.
            if (e.CloseReason != CloseReason.UserClosing || !Core.Properties.Settings.Default.HideToTray || appMode == ApplicationMode.Terminating)
            {
                // The mode is marked Terminating so that a later TWAIN end does not schedule a
                // switch back to Standalone.
                appMode = ApplicationMode.Terminating;
                return;
            }

            Log.Debug("Hiding main form");

            e.Cancel = true;
            mainForm.TrayIcon.Visible = true;
            mainForm.Hide();
        }

        protected virtual void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            Log.Debug("Main form closed");

            // Authorization exit handling runs before the window settings are saved.
            AuthService.HandleApplicationExit();

            SaveSettings();
            Log.Info("Exit");
        }

        protected void SaveSettings()
        {
            MainFormSettings mfs = new MainFormSettings(mainForm);
            mfs.Save();
        }

        private void OnRestoreClick(object sender, EventArgs e)
        {
            mainForm.Show();
        }

        protected virtual void OnFormVisibleChanged(object sender, EventArgs e)
        {
            // The tray icon is shown exactly while the form is hidden. Hiding the form in TWAIN
            // mode also notifies the TWAIN side that the window has closed.
            mainForm.TrayIcon.Visible = !mainForm.Visible;
            if (!mainForm.Visible && IsTwainMode)
                TwainMessenger.Instance.NotifyTwainClose();
        }

        protected virtual void WindowStateChanged(FormWindowState state)
        {
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            // The state is pushed before the SizeChanged hook runs, so any WindowStateChanged
            // reaction comes first.
            windowState.OnNext(mainForm.WindowState);
            SizeChanged();
        }

        protected virtual void SizeChanged()
        {
        }

        protected void StoreWindowProperties()
        {
            var mfs = new MainFormSettings(mainForm);
            mfs.StoreWindowProperties();
        }

        protected void ShowProcessingSettings()
        {
            ImageProcessorService().Configure();
        }

        private void ProfileChanged(string profileName)
        {
            // Settings are applied before the new name is stored, and the caption is then shown as
            // unmodified.
            ApplySettings();
            this.profileName = profileName;
            ShowProfileName(false);
        }

        /// <summary>
        /// Builds the profile button caption from Main_Profile, a colon and the name, with a
        /// trailing asterisk when the profile is modified. With no profile name, the caption is
        /// Main_Profile alone.
        /// </summary>
        private void ShowProfileName(bool isModified)
        {
            if (string.IsNullOrEmpty(profileName))
            {
                btnSelectProfile.HeaderText = Resources.Main_Profile;
                return;
            }

            btnSelectProfile.HeaderText = string.Format("{0}: {1}", Resources.Main_Profile, profileName);

            if (isModified)
                btnSelectProfile.HeaderText += "*";
        }

        private void CurrentProfileUpdated()
        {
            ShowProfileName(false);
        }

        private void ProfileSaving()
        {
            SaveSettings();
        }

        private void ProfileModified()
        {
            ShowProfileName(true);
        }

        private void CurrentProfileReset()
        {
            profileName = String.Empty;
            ShowProfileName(false);
        }

        public virtual void SetCompactMode(bool isCompactMode)
        {
            // Returns early when the mode is unchanged. Since the field starts as false, a first
            // call with false sets neither the menu checks nor the form's mode.
            if (this.isCompactMode == isCompactMode)
                return;

            this.isCompactMode = isCompactMode;

            miWindowMode.Checked = !isCompactMode;
            miCompactMode.Checked = isCompactMode;

            mainForm.SetCompactMode(isCompactMode);

            // The setting is written and saved only when it differs, so applying a value that was
            // read from the settings does not save it again.
            if (Core.Properties.Settings.Default.CompactMode != isCompactMode)
            {
                Core.Properties.Settings.Default.CompactMode = isCompactMode;
                Core.Properties.Settings.Default.Save();
            }

            CompactModeChanged();
        }

        protected void NewProfile()
        {
            ProfilesUI.NewProfile();
        }

        protected void ShowSelectProfileMenu()
        {
            // The profile menu opens just below the select-profile button's bottom edge.
            var location = new Point(btnSelectProfile.Location.X, btnSelectProfile.Location.Y + btnSelectProfile.Height);
            ProfilesUI.ShowSelectProfileMenu(location);
        }

        protected void UpdateProfile()
        {
            ProfilesUI.ShowUpdateProfile();
        }

        protected void ShowProfileManager()
        {
            ProfilesUI.ShowManager();
        }

        protected void ChangePassword()
        {
            AuthService.ChangePassword();
        }

        protected void ToggleLockedMode()
        {
            AuthService.ToggleLockedMode();
        }

        /// <summary>
        /// While locked, the admin, profile, options and processing commands are disabled and the
        /// lock item shows the unblock text. UpdateInterface(true) then lets the subclass refresh
        /// the rest.
        /// </summary>
        protected virtual void LockedModeChanged(bool isLocked)
        {
            mainForm.SetLocked(isLocked);
            var lockText = isLocked ? Resources.Main_UnblockParameters : Resources.Main_BlockParameters;
            miAdminLockSettings.Text = lockText;
            miAdminPassword.Enabled = !isLocked;
            miLockOnExit.Enabled = !isLocked;
            miNewProfile.Enabled = !isLocked;
            miUpdateProfile.Enabled = !isLocked;
            miProfileManager.Enabled = !isLocked;
            miOptions.Enabled = !isLocked;
            miProcessingSettings.Enabled = !isLocked;
            btnProcessingSettings.Enabled = !isLocked;
            UpdateInterface();
        }

        protected void ToggleBlockOnExit()
        {
            AuthService.ToggleLockOnExit();
        }

        protected void LockOnExitChanged(bool lockOnExit)
        {
            miLockOnExit.Checked = lockOnExit;
        }

        public void UpdateInterface()
        {
            UpdateInterface(true);
        }

        public void CaptureToFile()
        {
            // Silently does nothing when the file capture menu item is disabled. CaptureToTwain
            // and CaptureToClipboard follow the same rule with their own items.
            if(!IsCaptureToFileEnabled)
                return;

            CaptureImage(FileCaptureDestination);
        }

        public void CaptureToTwain()
        {
            if (!IsCaptureToTwainEnabled)
                return;

            CaptureImage(TwainCaptureDestination);
        }
		
		public void CaptureToClipboard()
        {
			if (!miCaptureToClipboard.Enabled)
				return;
			
			CaptureImage(ClipboardCaptureDestination);
        }

        /// <summary>
        /// Chooses TWAIN in TWAIN mode and file capture otherwise, so this path never chooses the
        /// clipboard.
        /// </summary>
        protected void CaptureInCurrentMode()
        {
            if (IsTwainMode)
            {
                CaptureToTwain();
            }
            else
            {
                CaptureToFile();
            }
        }

        protected void OnCaptureCompleted(CaptureResult result)
        {
            OnCaptureAfter();

            // Auto capture is one-shot. The flag is cleared, the interactive connector is back and
            // the window hidden, then the saved location is applied, which OnLoad skipped while
            // auto capture was on.
            if (isAutoCaptureMode)
            {
                isAutoCaptureMode = false;
                imageSourceConnector = ImageSourceConnectorFactory(false, null);
                mainForm.Hide();
                ApplyMainFormLocation();
            }

            // Closes the window after a successful capture when CloseOnCapture is on, and always
            // closes it when the result is CloseApp, whatever the setting.
            if ((Core.Properties.Settings.Default.CloseOnCapture && result.IsSuccessful()) || result == CaptureResult.CloseApp)
            {
                CloseMainForm();
            }
        }

        protected void ConnectToSource()
        {
            // Uses whichever connector is current, which is the auto-capture one until
            // OnCaptureCompleted replaces it.
            imageSourceConnector.Connect();
        }

        protected void ReconnectToSource()
        {
            imageSourceConnector.Reconnect();
        }

        public void Exit()
        {
            // Public entry point for exit. It goes through ExitApplication, so the form closes
            // instead of hiding to the tray.
            ExitApplication();
        }
    }
}
