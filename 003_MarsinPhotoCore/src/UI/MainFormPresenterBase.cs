/*
 * Runs the main camera window: it builds the live-view panel, menus, command buttons and hot keys,
 * and keeps their enabled, checked and visible states in step with the camera connection, capture
 * progress, locked mode and saved settings. The constructor picks overlay and interaction
 * controllers by edition, CreateMainPanel makes the live-view surface they draw on, and
 * BuildMainMenu fills the menu bar. Starting subscribes to controller and camera-list streams on
 * the UI scheduler before calling Initialize. Connection changes arrive in CameraConnected, which
 * calls UpdateInterface to set the enabled state of capture, rotation and settings controls. A
 * capture runs OnCaptureBefore, ApplicationController.CaptureImage and OnCaptureAfter, while
 * camera switching and reconnecting go through DisconnectThenExecute, which waits for the
 * disconnect before acting.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Forms;
using System.Drawing;
using Mars.inPhoto.Core.Overlay;
using Mars.inPhoto.Core.Processing;
using Mars.Common.Tools;
using Mars.Common.Controls;
using Mars.inPhoto.Core.Properties;
using Mars.Common;
using Mars.Common.Logging;

namespace Mars.inPhoto.Core.UI
{
    public abstract class MainFormPresenterBase : CoreMainFormPresenterBase, IPreviewContainer,
        IUICommandsHandler, ICaptureCommandsHandler
    {
        /// <summary>
        /// menuView and menuCamera are kept as fields because AddCameraSwitchCommands,
        /// AddTimerCommands and AddTlcCommands append items to menuCamera after CreateMainMenuItems
        /// has built it.
        /// </summary>
        protected MenuItemAdapter menuView = null;
        protected MenuItemAdapter menuCamera = null;

        /// <summary>
        /// The mi and btn fields below are null until CreateMainMenuItems or GetButtons has run,
        /// and UpdateInterface writes to them without checks, so it must not run before both have
        /// filled them.
        /// </summary>
        protected MenuItemAdapter miLiveViewExposureControl = null;
        protected MenuItemAdapter miUpdateAeAf = null;
        protected MenuItemAdapter miReconnect = null;
        protected MenuItemAdapter miRotateRight = null;
        protected MenuItemAdapter miRotateLeft = null;
        protected MenuItemAdapter miRotationReset = null;
        protected MenuItemAdapter miCameraSettings = null;
        protected MenuItemAdapter miPreviewWindow = null;
        protected MenuItemAdapter miSelectCamera = null;
        protected MenuItemAdapter miTimer = null;
        protected MenuItemAdapter miPrevCamera = null;
        protected MenuItemAdapter miNextCamera = null;
        /// <summary>
        /// Its Checked and Enabled flags together gate the automatic switch to the next camera
        /// after each successful capture.
        /// </summary>
        protected MenuItemAdapter miNextCameraAuto = null;
        protected MenuItemAdapter miTimeLapseCapture = null;
        /// <summary>
        /// This item stays null unless AddBackgroundCorrectionOptionsItem runs in the capture
        /// edition, which is why UpdateInterface checks it before use.
        /// </summary>
        protected MenuItemAdapter miBackgroundCorrectionOptions = null;
        protected CommandLink btnRotateRight = null;
        protected CommandLink btnRotateLeft = null;
        protected CommandLink btnUpdateAeAf = null;
        protected CommandLink btnCameraSettings = null;

        /// <summary>
        /// Set in CreateMainPanel. The measurements lambda in the constructor and LiveViewSize read
        /// it, so neither may be used before the panel exists.
        /// </summary>
        private LiveViewSurface liveViewSurface;

        protected abstract void UpdateInterfaceInternal(bool enable, bool allowCameraOperations);

        /// <summary>
        /// Capture is allowed whenever a camera is connected; locked mode and busy states are
        /// handled separately through UpdateInterface.
        /// </summary>
        protected override bool IsCaptureEnabled { get { return IsCameraConnected; } }

        protected bool IsCameraConnected { get { return ApplicationController.IsCameraConnected; } }

        public Size PreviewFrameSize { get { return ApplicationController.PreviewFrameSize; } }

        /// <summary>
        /// Reads the live-view panel, so calling it before CreateMainPanel dereferences a null
        /// field.
        /// </summary>
        public Size LiveViewSize { get { return liveViewSurface.Size; } }

        public IApplicationController ApplicationController { get; set; }

        public ICameraList CameraList { get; set; }

        public Services.IStatusService StatusService { get; set; }

        public System.Lazy<UI.InfoBar.CommonInfoUpdater> InfoBarUpdater { get; set; }

        public Services.IPreviewWindow PreviewWindow { get; set; }

        public Services.ICameraSettingsUI CameraSettingsUI { get; set; }

        public Tlc.ITimeLapseCaptureUI TimeLapseCaptureUI { get; set; }

        /// <summary>
        /// A factory rather than an instance: ShowBackgroundCorrectionSettings calls it on every
        /// click to get the options object it shows.
        /// </summary>
        public Func<Processors.IBackgroundCorrectionOptions> BackgroundCorrectionOptions { get; set; }

        public Services.ITimerService TimerService { get; set; }

        public ICameraSelector CameraSelector { get; set; }

        public Profiles.IProfilesService ProfilesService { get; set; }

        /// <summary>
        /// The overlay controller draws over the live view and contributes the Live View menu
        /// items. The interaction controller receives mouse input on the panel. The measurements
        /// controller supplies the Measurements menu and applies its own settings.
        /// </summary>
        private readonly IOverlayController overlayController;
        private readonly IInteractionController interactionController;
        private readonly MainMeasurementsOverlayController measurementsController;

        protected MainFormPresenterBase()
        {
            // The composite always holds the base OverlayController, and in the capture edition
            // the measurements controller is added after it.
            CompositeOverlay overlay = new CompositeOverlay(
                new OverlayController()
            );

            if (AppInfo.IsCapture)
            {
                // Both arguments are deferred on purpose. liveViewSurface is created later in
                // CreateMainPanel, and ProfilesService is a settable property that is still
                // unassigned while the constructor runs, so reading either one here directly would
                // capture null.
                measurementsController = new MainMeasurementsOverlayController(
                    () => liveViewSurface.CalcPreviewRect(),
                    new Lazy<Profiles.IProfilesService>(() => ProfilesService)
                );
                overlay.Add(measurementsController);

                // In the capture edition, mouse interaction on the live view is handled by the
                // annotations part of the measurements controller.
                interactionController = measurementsController.AnnotationsController;
            }
            else
            {
                // Outside the capture edition, placeholder controllers are used so the rest of the
                // class can call measurementsController and interactionController without edition
                // checks.
                measurementsController = new NoMeasurementsOverlayController();
                interactionController = new NoInteractionController();
            }

            overlayController = overlay;
        }


        #region Events subscription and window initialization

        protected override void SubscribeToMainFormEvents()
        {
            base.SubscribeToMainFormEvents();

            // The resize handlers pause the live view while the user drags the frame and resume it
            // when the drag ends; see OnResizeBegin and OnResizeEnd.
            mainForm.ResizeBegin += OnResizeBegin;
            mainForm.Resize += OnResize;
            mainForm.ResizeEnd += OnResizeEnd;
        }

        #endregion



        #region Initialization

        protected override Control CreateMainPanel()
        {
            // The surface fills the main area on a black background. The overlay and interaction
            // controllers from the constructor are attached before it is stored and returned.
            LiveViewSurface panel = new LiveViewSurface()
            {
                IsAutoresizable = false,
                BackColor = Color.Black,
                ForeColor = Color.Black,
                Dock = DockStyle.Fill
            };
            panel.SetOverlay(new DrawOverlay(overlayController.DrawOverlay));
            panel.SetInteractionController(interactionController);
            liveViewSurface = panel;
            return liveViewSurface;
        }

        protected override void BuildMainMenu()
        {
            // The order matters. CreateMainPanel-independent items must exist first, because the
            // three Add calls below append to menuCamera. The complete menuItems list is only then
            // turned into tool strip items for the form's menu bar.
            CreateMainMenuItems();

            AddCameraSwitchCommands();
            AddTimerCommands();
            AddTlcCommands();

            mainForm.MainMenu.Items.AddRange(menuItems.Select(x => x.GetToolStripItem()).ToArray());
            // Hot keys are registered after the menu so the handlers they call find the menu items
            // already created.
            RegisterStandardHotKeys();
        }

        protected virtual void CreateMainMenuItems()
        {
            // Each item that other methods enable, check or toggle is assigned to its field inside
            // the initializer with (field = new ...), so the reference is kept while the menu tree
            // is built in one expression.
            MenuItemAdapter menuFile = new MenuItemAdapter(Resources.Main_MenuFile)
            {
                Items =
                {
                    (miOptions = new MenuItemAdapter(Resources.Main_MenuOptions, null, OnOptionsClick)
                    {
                        ShortcutKeys = Keys.O|Keys.Alt
                    }),
                    (miProcessingSettings = new MenuItemAdapter(Resources.Main_MenuProcessingSettings, null, (s, e) =>
                    {
                        // The Processing Settings entry opens the same dialog as the processing
                        // settings button in GetButtons.
                        ShowProcessingSettings();
                    })),
                    new MenuItemSeparator(),
                    new MenuItemAdapter(Resources.Main_MenuExit, null, OnExitClick)
                    {
                         ShortcutKeys = Keys.X|Keys.Alt
                    }
                }
            };
            // The check marks start from saved settings: the preview window item follows
            // PreviewWindowVisible, and exactly one of Window mode and Compact mode is checked
            // depending on CompactMode.
            menuView = new MenuItemAdapter(Resources.Main_MenuView)
            {
                Items =
                {
                    (miCameraSettings = new MenuItemAdapter(Resources.Main_MenuCameraSettings, null, (s, e) => ToggleCameraSettings())
                    {
                         ShortcutKeys = Keys.F3,
                    }),
                    (miPreviewWindow = new MenuItemAdapter(Resources.Main_PreviewWindow, null, (s, e) => TogglePreviewWindow())
                    {
                         Checked = Settings.Default.PreviewWindowVisible
                    }),
                    new MenuItemSeparator(),
                    (miWindowMode = new MenuItemAdapter(Resources.Main_WindowMode, null, (s, e) => SetCompactMode(false))
                    {
                        Checked = !Settings.Default.CompactMode
                    }),
                    (miCompactMode = new MenuItemAdapter(Resources.Main_CompactMode, null, (s, e) => SetCompactMode(true))
                    {
                        Checked = Settings.Default.CompactMode
                    }),
                    new MenuItemSeparator(),
                    new MenuItemAdapter("10%", null, (s, e) => SetPreviewSize(10))
                    {
                        ShortcutKeys = Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter("25%", null, (s, e) => SetPreviewSize(25))
                    {
                        ShortcutKeys = Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter("33%", null, (s, e) => SetPreviewSize(33))
                    {
                        ShortcutKeys = Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter("50%", null, (s, e) => SetPreviewSize(50))
                    {
                        ShortcutKeys = Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter("75%", null, (s, e) => SetPreviewSize(75))
                    {
                        ShortcutKeys = Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter(Resources.Main_MenuActualSize, null, (s, e) => SetPreviewSize(100))
                    {
                        ShortcutKeys = Keys.Multiply|Keys.Alt,
                        ShortcutKeyDisplayString = "Alt+*",
                    },
                    new MenuItemAdapter("150%", null, (s, e) => SetPreviewSize(150))
                    {
                        ShortcutKeys = Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter("200%", null, (s, e) => SetPreviewSize(200))
                    {
                        ShortcutKeys = Keys.LButton | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter("250%", null, (s, e) => SetPreviewSize(250))
                    {
                        ShortcutKeys = Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter("300%", null, (s, e) => SetPreviewSize(300))
                    {
                        ShortcutKeys = Keys.LButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Alt
                    },
                    new MenuItemAdapter("400%", null, (s, e) => SetPreviewSize(400))
                    {
                        ShortcutKeys = Keys.ShiftKey | Keys.Space | Keys.Alt
                    }
                }
            };
            menuCamera = new MenuItemAdapter(Resources.Main_MenuCamera)
            {
                Items =
                {
                    (miUpdateAeAf = new MenuItemAdapter(Resources.Main_UpdateAeAf, null, ((s, e) => UpdateAeAf()))
                    {
                        // F2 to F6 are also registered through HotKeyManager in
                        // RegisterStandardHotKeys, calling the same methods as these menu entries.
                        ShortcutKeys = Keys.F2
                    }),

                    (miCaptureToTwain = new MenuItemAdapter(Resources.Main_CaptureToTwain, null, (s, e) => CaptureToTwain())
                    {
                        ShortcutKeys = Keys.F4
                    }),

                    (miCaptureToFile = new MenuItemAdapter(Resources.Main_CaptureToFile, null, (s, e) => CaptureToFile())
                    {
                        ShortcutKeys = Keys.F5
                    }),

                    (miCaptureToClipboard = new MenuItemAdapter(Resources.Main_CaptureToClipboard, null, (s, e) => CaptureToClipboard())
                    {
                        ShortcutKeys = Keys.F6
                    }),

                    new MenuItemSeparator(),

                    (miSelectCamera = new MenuItemAdapter(Resources.Main_MenuSelectCamera, null, (s, e) => SelectCamera())
                    {
                        ShortcutKeys = Keys.E | Keys.Control
                    }),

                    (miReconnect = new MenuItemAdapter(Resources.Main_MenuReconnectCamera, null, (s, e) => ReconnectCamera())),
                }
            };

            // Rotation goes straight to the application controller. The overlay controller then
            // appends its own items to this menu.
            var menuLiveView = new MenuItemAdapter(Resources.Main_MenuLiveView)
            {
                Items =
                {
                    (miRotateRight = new MenuItemAdapter(Resources.Main_RotateRight, null, (s, e) => ApplicationController.RotateRight())),

                    (miRotateLeft = new MenuItemAdapter(Resources.Main_RotateLeft, null, (s, e) => ApplicationController.RotateLeft())),

                    (miRotationReset = new MenuItemAdapter(Resources.Main_ResetRotation, null, (s, e) => ApplicationController.RotationReset())),

                    new MenuItemSeparator(),

                    (miLiveViewExposureControl = new MenuItemAdapter(Resources.Main_ExposureControl, null, (s, e) =>
                    {
                        // The check mark is toggled first and its new value is sent to the
                        // controller, so the menu state and exposure control always change
                        // together.
                        miLiveViewExposureControl.Checked = !miLiveViewExposureControl.Checked;
                        ApplicationController.EnableExposureControl(miLiveViewExposureControl.Checked);
                    })),
                }
            };
            menuLiveView.Items.AddRange(overlayController.MenuItems);

            // The Measurements menu is built in both editions but is only visible in the capture
            // edition; outside it, the items come from the placeholder controller.
            var menuMeasurements = new MenuItemAdapter(Resources.Main_Measurements)
            {
                 Visible = AppInfo.IsCapture,
            };
            menuMeasurements.Items.AddRange(measurementsController.MainMenuItems);

            // Right alignment places Admin, the separator and Help at the far end of the menu bar.
            var menuAdmin = new MenuItemAdapter(Resources.Main_MenuAdmin)
            {
                Alignment = ToolStripItemAlignment.Right,
                Items =
                {
                    (miAdminLockSettings = new MenuItemAdapter(Resources.Main_BlockParameters, null, (s, e) => ToggleLockedMode())),
                    (miLockOnExit = new MenuItemAdapter(Resources.Main_BlockOnExit, null, (s, e) => ToggleBlockOnExit())),

                    (miAdminPassword = new MenuItemAdapter(Resources.Main_Password, Resources.AdminPasswordImage, (s, e) => ChangePassword())),
                    new MenuItemSeparator(),

                    (miNewProfile = new MenuItemAdapter(Resources.Main_MenuNewProfile, null, (s, e) => NewProfile())),
                    (miUpdateProfile = new MenuItemAdapter(Resources.Main_MenuUpdateProfile, null, (s, e) => UpdateProfile())),
                    (miProfileManager = new MenuItemAdapter(Resources.ProfileManager, null, (s, e) => ShowProfileManager())),
                }
            };

            // The Help menu appears as an image; ContextMenuText gives it a caption when the menus
            // are shown as a context menu in compact mode.
            var menuHelp = new MenuItemAdapter(Resources.HelpImage)
            {
                ContextMenuText = Resources.Main_Help,
                Alignment = ToolStripItemAlignment.Right,
                ImageAlign = ContentAlignment.MiddleCenter,
                TextImageRelation = TextImageRelation.TextBeforeImage,
                Items =
                {
                    new MenuItemAdapter(Resources.Main_Help, null, (s, e) => HelpServiceFactory.Invoke().ShowHelpContent())
                    {
                        ShortcutKeys = Keys.F1
                    },
                    new MenuItemAdapter(Resources.Main_SendErrorReport, null, (s, e) => HelpServiceFactory.Invoke().SendErrorReport()),
                    new MenuItemSeparator(),
                    new MenuItemAdapter(Resources.Main_CheckForUpdates, null, (s, e) => UpdaterServiceFactory.Invoke().CheckUpdate(false)),
                    new MenuItemAdapter(Resources.Main_About, null, (s, e) => AboutServiceFactory.Invoke().Show()),
                }
            };

            // The order of this list is relied on elsewhere: AddBackgroundCorrectionOptionsItem
            // takes menuItems[0] as the File menu, and CompactModeChanged builds the context menu
            // from the same list.
            menuItems = new System.Collections.Generic.List<MenuItemAdapter>
            {
                menuFile,
                menuView,
                menuCamera,
                menuLiveView,
                menuMeasurements,
                menuAdmin,
                new MenuItemSeparator
                {
                    Alignment = ToolStripItemAlignment.Right
                },
                menuHelp
            };
        }

        /// <summary>
        /// Each ButtonInfo carries a caption, a click handler and a callback that receives the
        /// created button. The callback stores the button in its field and, for most buttons, binds
        /// its visibility to a settings flag through ConfigureDynamicButton. The rotate and
        /// processing buttons have no such binding; they are the ones CompactModeChanged hides.
        /// </summary>
        protected override System.Collections.Generic.List<ButtonInfo> GetButtons()
        {
            return new System.Collections.Generic.List<ButtonInfo>
            {
                new ButtonInfo(Resources.Main_CaptureToTwain, (s, e) => CaptureToTwain(),
                    button =>
                    {
                        btnCaptureToTwain = button;
                        ConfigureDynamicButton(btnCaptureToTwain, s => s.ShowCaptureToTwainButton);
                    }),

                new ButtonInfo(Resources.Main_CaptureToFile, (s, e) => CaptureToFile(),
                    button =>
                    {
                        btnCaptureToFile = button;
                        ConfigureDynamicButton(btnCaptureToFile, s => s.ShowCaptureToFileButton);
                    }),

                new ButtonInfo(Resources.Main_CaptureToClipboard, (s, e) => CaptureToClipboard(),
                    button =>
                    {
                        btnCaptureToClipboard = button;
                        ConfigureDynamicButton(btnCaptureToClipboard, s => s.ShowCaptureToClipboardButton);
                    }),

                new ButtonInfo(Resources.Main_RotateRight, (s, e) => ApplicationController.RotateRight(),
                    button => { btnRotateRight = button; }),

                new ButtonInfo(Resources.Main_RotateLeft, (s, e) => ApplicationController.RotateLeft(), 
                    button => { btnRotateLeft = button; }),

                new ButtonInfo(Resources.Main_UpdateAeAf, (s, e) => UpdateAeAf(),
                    button =>
                    {
                        btnUpdateAeAf = button;
                        ConfigureDynamicButton(btnUpdateAeAf, s => s.ShowUpdateAeAfButton);
                    }),

                new ButtonInfo(Resources.Main_CameraSettings, (s, e) => ToggleCameraSettings(),
                    button =>
                    {
                        btnCameraSettings = button;
                        ConfigureDynamicButton(btnCameraSettings, s => s.ShowCameraSettingsButton);
                    }),

                new ButtonInfo(Resources.Main_ProcessingSettings, (s, e) => ShowProcessingSettings(),
                    button => { btnProcessingSettings = button; }),

                new ButtonInfo(Resources.Main_Profile, (s, e) => ShowSelectProfileMenu(),
                    button => { btnSelectProfile = button; 
                        ConfigureDynamicButton(btnSelectProfile, s => s.ShowProfileButton); 
                    }),

                new ButtonInfo(Resources.Main_Close, (s, e) => CloseMainForm(),
                    button =>
                    {
                        btnClose = button;
                        ConfigureDynamicButton(btnClose, s => s.ShowCloseButton);
                    }),
            };
        }

        private void RegisterStandardHotKeys()
        {
            // ToggleCameraSettings and UpdateAeAf check their control's Enabled state themselves,
            // so these keys do nothing while the matching menu item or button is disabled.
            HotKeyManager.RegisterHotKey(Keys.F2, _ => UpdateAeAf());
            HotKeyManager.RegisterHotKey(Keys.F3, _ => ToggleCameraSettings());
            HotKeyManager.RegisterHotKey(Keys.F4, _ => CaptureToTwain());
            HotKeyManager.RegisterHotKey(Keys.F5, _ => CaptureToFile());
            HotKeyManager.RegisterHotKey(Keys.F6, _ => CaptureToClipboard());
        }

        #endregion



        /// <summary>
        /// Rotation and measurement settings are applied after the base settings.
        /// </summary>
        protected override void ApplySettings()
        {
            base.ApplySettings();

            ApplicationController.ApplyRotationSettings();
            measurementsController.ApplySettings();
        }



        protected override void Starting()
        {
            base.Starting();
            // The status starts at "no camera" and the info bar is refreshed before any camera
            // event arrives.
            StatusService.Update(() => Resources.Status_NoCamera);
            InfoBarUpdater.Value.Update();

            // Every controller stream is observed on the UI scheduler, because the handlers touch
            // WinForms controls. All subscriptions are made before Initialize, so any notification
            // it raises already has a handler.
            ApplicationController.PreviewStarted
                .ObserveOn(UIScheduler).Subscribe(_ => PreviewStarted());

            ApplicationController.NextPreviewFrame
                .ObserveOn(UIScheduler).Subscribe(OnNextPreviewFrame);

            ApplicationController.ImageCaptured
                .ObserveOn(UIScheduler)
                .Subscribe(OnImageCaptured);

            ApplicationController.CaptureCompleted
                .ObserveOn(UIScheduler).Subscribe(OnCaptureCompleted);

            ApplicationController.CameraConnected
                .ObserveOn(UIScheduler).Subscribe(CameraConnected);

            ApplicationController.ReconnectRequested
                .ObserveOn(UIScheduler).Subscribe(_ => ReconnectToSource());

            ApplicationController.ImageCaptureRequested
                .ObserveOn(UIScheduler).Subscribe(_ => CaptureInCurrentMode());

            ApplicationController.Initialize();

            // The menu check always mirrors the settings window. The saved preference changes only
            // while a camera is connected, so a window closed because no camera is present, as
            // CameraConnected(false) does, keeps the user's choice for the next connection. Saving
            // is skipped when the value is unchanged.
            cameraSettingsVisibleSubscription = CameraSettingsUI.FormVisible.Subscribe(visible =>
            {
                miCameraSettings.Checked = visible;
                if (!IsCameraConnected)
                    return;

                if (Settings.Default.CameraSettingsVisible != visible)
                {
                    Settings.Default.CameraSettingsVisible = visible;
                    Settings.Default.Save();
                }
            });

            // Same rule as the camera settings subscription: the check mark always follows, but
            // the stored PreviewWindowVisible is written only while a camera is connected and only
            // on change.
            previewWindowVisibleSubscription = PreviewWindow.IsVisible.Subscribe(visible =>
            {
                miPreviewWindow.Checked = visible;
                if (!IsCameraConnected)
                    return;

                if (Settings.Default.PreviewWindowVisible != visible)
                {
                    Settings.Default.PreviewWindowVisible = visible;
                    Settings.Default.Save();
                }
            });

            // CameraFound carries whether the found camera is supported. One stream is split by
            // that flag: true updates the status line, and false shows an information message.
            CameraList.CameraFound
                .ObserveOn(UIScheduler)
                .Where(supported => supported)
                .Subscribe(_ => StatusService.Update(() => Resources.Main_CameraFound));

            CameraList.CameraFound
                .ObserveOn(UIScheduler)
                .Where(supported => !supported)
                .Subscribe(_ => MessagingService.Info(
                    Resources.Main_UnsupportedCameraConnected, false));

            // CameraReady also has two filtered subscriptions. With no camera connected, a ready
            // camera triggers a connection. With one already connected, only the status text is
            // cleared.
            CameraList.CameraReady
                .ObserveOn(UIScheduler)
                .Where(_ => !IsCameraConnected)
                .Subscribe(_ => ConnectToSource());

            CameraList.CameraReady
                .ObserveOn(UIScheduler)
                .Where(_ => IsCameraConnected)
                .Subscribe(_ => StatusService.Update(() => string.Empty));
        }

        protected override void Start()
        {
            base.Start();
            // Connecting at start covers a camera that was already attached before the CameraReady
            // subscriptions existed.
            ConnectToSource();
        }

        protected override void Started()
        {
            base.Started();
        }


        protected override void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Teardown runs inside a catch-all, so a failure in any of these steps skips the
                // remaining ones but still reaches base.OnFormClosed. The camera list is disposed
                // only when it implements IDisposable.
                cameraSettingsVisibleSubscription.Dispose();
                previewWindowVisibleSubscription.Dispose();
                ApplicationController.Stop();
                (CameraList as IDisposable)?.Dispose();
            }
            catch { }

            base.OnFormClosed(sender, e);
        }

        protected override void OnFormVisibleChanged(object sender, EventArgs e)
        {
            base.OnFormVisibleChanged(sender, e);

            // Hiding the form pauses the live view. Showing it resumes the view and reopens camera
            // settings if they were open and a camera is connected.
            if (!mainForm.Visible)
            {
                ApplicationController.Pause();
            }
            else
            {
                ApplicationController.Resume();

                if (Settings.Default.CameraSettingsVisible && IsCameraConnected)
                {
                    CameraSettingsUI.Show();
                }
            }

            CameraSettingsUI.SetVisible(mainForm.Visible);

            // The preview window is shown only when all three hold: the form is visible, the user
            // left it on, and a camera is connected. Otherwise it is hidden.
            var previewVisible = mainForm.Visible && Settings.Default.PreviewWindowVisible
                && IsCameraConnected;
            PreviewWindow.SetVisible(previewVisible);
        }

        protected override void WindowStateChanged(FormWindowState state)
        {
            // Minimizing pauses like hiding does; any other state resumes and reopens camera
            // settings under the same conditions as OnFormVisibleChanged.
            if (state == FormWindowState.Minimized)
            {
                ApplicationController.Pause();
            }
            else
            {
                ApplicationController.Resume();

                if (Settings.Default.CameraSettingsVisible && IsCameraConnected)
                {
                    CameraSettingsUI.Show();
                    CameraSettingsUI.SetVisible(mainForm.Visible);
                }
            }

            // The rule matches OnFormVisibleChanged, with an extra condition: the preview window
            // stays hidden while the form is minimized.
            var previewVisible = mainForm.Visible && state != FormWindowState.Minimized
                && Settings.Default.PreviewWindowVisible && IsCameraConnected;
            PreviewWindow.SetVisible(previewVisible);
        }

        #region Window state management

        private void OnResizeBegin(object sender, EventArgs e)
        {
            // Frames stop during the drag; OnResizeEnd resumes them. OnResize only runs the
            // subclass hook and refreshes the info bar.
            ApplicationController.Pause();
            ResizeBegin();
        }

        protected virtual void ResizeBegin() { }

        private void OnResize(object sender, EventArgs e)
        {
            Resizing();
            InfoBarUpdater.Value.Update();
        }

        protected virtual void Resizing() { }

        private void OnResizeEnd(object sender, EventArgs e)
        {
            ApplicationController.Resume();
            ResizeEnd();
            // The new bounds are stored only once the drag ends, not on every intermediate Resize.
            StoreWindowProperties();
        }

        protected virtual void ResizeEnd() { }

        #endregion

        private void SetPreviewSize(int scalePercents)
        {
            // Dividing by 100.0 keeps the division in floating point: 33 gives 0.33, where integer
            // division would give 0 for every value below 100.
            double coef = scalePercents / 100.0;
            var newSize = ApplicationController.PreviewFrameSize.Scale(coef);
            PreviewSizeChanged(newSize);
        }

        private void PreviewSizeChanged(Size newSize)
        {
            // A maximized form does not take a new Size, so it is restored to normal first.
            if (mainForm.WindowState == FormWindowState.Maximized)
            {
                mainForm.WindowState = FormWindowState.Normal;
            }
            // sizeWithoutMainPanel is the window chrome around the live view. Adding the scaled
            // frame size sets the outer size so the live-view panel itself comes out at the chosen
            // scale.
            mainForm.Size = sizeWithoutMainPanel + newSize;
        }

        private IDisposable cameraSettingsVisibleSubscription;
        private IDisposable initializingCameraIndicator;
        private IDisposable capturingIndicator;
        private IDisposable previewWindowVisibleSubscription;

        public virtual void ToggleCameraSettings()
        {
            // The F3 hot key calls this too, so this check keeps it inert whenever UpdateInterface
            // has disabled the menu item, such as without a camera or in locked mode.
            if (!miCameraSettings.Enabled)
                return;

            // The menu check mark, not the window itself, decides whether to open or close. The
            // FormVisible subscription in Starting keeps the two in line.
            if (!miCameraSettings.Checked)
            {
                CameraSettingsUI.Show();
                miCameraSettings.Checked = true;
            }
            else
            {
                CameraSettingsUI.Close();
                miCameraSettings.Checked = false;
            }
        }

        private void TogglePreviewWindow()
        {
            // The check mark flips first and its new value drives visibility. The IsVisible
            // subscription then stores the preference if a camera is connected.
            miPreviewWindow.Checked = !miPreviewWindow.Checked;
            PreviewWindow.SetVisible(miPreviewWindow.Checked);
        }

        protected override void OnOptionsClick(object sender, EventArgs e)
        {
            // Face detection settings are reapplied only when the options dialog reports true.
            if (OptionsServiceFactory.Invoke().Show())
            {
                ApplicationController.ApplyFaceDetectionSettings();
            }
        }

        protected override void CompactModeChanged()
        {
            // In compact mode the rotate and processing buttons are hidden and the full menu is
            // offered as a context menu on the live view. That menu is rebuilt from menuItems on
            // each switch. Leaving compact mode shows the buttons again and removes the context
            // menu.
            var buttons = new[]
            {
                btnRotateLeft,
                btnRotateRight,
                btnProcessingSettings
            };
            if (isCompactMode)
            {
                commandsPanel.HideButtons(buttons);
                liveViewSurface.ContextMenu = new ContextMenu(menuItems
                    .Select(x => x.GetMenuItem()).ToArray());
            }
            else
            {
                commandsPanel.ShowButtons(buttons);
                liveViewSurface.ContextMenu = null;
            }
        }



        private void SelectCamera()
        {
            CameraSelector.SelectCamera();
        }



        #region GUI Callbacks

        protected override void UpdateInterface(bool enable)
        {
            // Camera operations need both the enable flag and a connected camera. Controls that
            // change settings additionally require that locked mode is off. For example, enable
            // true with no camera disables capture and rotation but keeps profile and camera
            // selection available.
            var allowCameraOperations = enable && IsCameraConnected;

            // TWAIN capture also needs TWAIN mode, so it can be disabled while file and clipboard
            // capture are enabled.
            btnCaptureToTwain.Enabled = miCaptureToTwain.Enabled = allowCameraOperations && IsTwainMode;
            btnCaptureToFile.Enabled = miCaptureToFile.Enabled = allowCameraOperations;
            btnCaptureToClipboard.Enabled = miCaptureToClipboard.Enabled = allowCameraOperations;

            btnRotateRight.Enabled = miRotateRight.Enabled = allowCameraOperations && !AuthService.LockedMode;
            btnRotateLeft.Enabled = miRotateLeft.Enabled = allowCameraOperations && !AuthService.LockedMode;
            miRotationReset.Enabled = allowCameraOperations && !AuthService.LockedMode;

            btnUpdateAeAf.Enabled = miUpdateAeAf.Enabled = allowCameraOperations;
            btnCameraSettings.Enabled = miCameraSettings.Enabled = allowCameraOperations && !AuthService.LockedMode;

            btnSelectProfile.Enabled = enable;
            btnProcessingSettings.Enabled = miProcessingSettings.Enabled = enable && !AuthService.LockedMode;

            miSelectCamera.Enabled = enable;
            miOptions.Enabled = enable && !AuthService.LockedMode;
            if (miBackgroundCorrectionOptions != null)
                miBackgroundCorrectionOptions.Enabled = enable && !AuthService.LockedMode;

            miWindowMode.Enabled = miCompactMode.Enabled = enable && !AuthService.LockedMode;

            // Subclass controls are updated with the same two flags. The camera settings window is
            // locked whenever camera operations are not allowed.
            UpdateInterfaceInternal(enable, allowCameraOperations);

            InfoBarUpdater.Value.Update();
            CameraSettingsUI.SetLocked(!allowCameraOperations);
        }

        protected virtual void CameraConnected(bool connected)
        {
            // The interface is refreshed for both outcomes before the branch, so controls reflect
            // the new connection state at once.
            UpdateInterface(true);

            if (connected)
            {
                // The busy indicator stays until PreviewStarted disposes it when the first preview
                // begins.
                initializingCameraIndicator = BusyIndicator.Show(Resources.Main_InitializingCamera);
                if (Settings.Default.PreviewWindowVisible && IsMainFormVisible)
                {
                    PreviewWindow.SetVisible(true);
                }
            }
            else
            {
                // On disconnect the capture flag is cleared and both busy indicators are closed,
                // because OnCaptureAfter or PreviewStarted may never run for this camera. The
                // stale frame is cleared, and the preview and settings windows are closed.
                isCapturing.OnNext(false);
                capturingIndicator?.Dispose();
                initializingCameraIndicator?.Dispose();
                liveViewSurface.Image = null;
                PreviewWindow.SetVisible(false);
                CameraSettingsUI.Close();
            }
        }

        private void PreviewStarted()
        {
            // This closes the indicator opened in CameraConnected(true). In auto-capture mode a
            // capture follows as soon as the preview is running.
            initializingCameraIndicator.Dispose();
            if (isAutoCaptureMode)
            {
                CaptureInCurrentMode();
            }
        }

        /// <summary>
        /// Subscribes before calling Stop so the disconnect notification cannot be missed. Take(1)
        /// runs the action once, on the first "not connected" value only, and then drops the
        /// subscription, so later disconnects do not repeat it. With no camera connected there is
        /// nothing to stop and no such value comes, so the action runs at once.
        /// </summary>
        protected void DisconnectThenExecute(Action action)
        {
            if (!IsCameraConnected)
            {
                action();
                return;
            }

            ApplicationController.CameraConnected
                .ObserveOn(UIScheduler)
                .Where(connected => !connected)
                .Take(1)
                .Subscribe(_ => action());

            ApplicationController.Stop();
        }

        /// <summary>
        /// At start the main window's load connects through the auto-capture connector; a running
        /// program (which has a connector already) connects through it here, after the current
        /// camera has gone.
        /// </summary>
        public override void Capture(string source)
        {
            // Read before base.Capture, so the test reflects whether a connector existed on entry.
            var running = imageSourceConnector != null;
            base.Capture(source);
            if (running)
                DisconnectThenExecute(ConnectToSource);
        }

        protected void ReconnectCamera()
        {
            // Reconnecting goes through a full disconnect first, so ReconnectToSource runs only
            // after the current camera reports it is gone.
            DisconnectThenExecute(ReconnectToSource);
        }

        private void OnNextPreviewFrame(Bitmap frame)
        {
            // Every frame goes to the live view. The preview window gets live frames only while
            // isCapturingLatest is false, so otherwise it keeps the image passed in by
            // OnImageCaptured.
            liveViewSurface.Image = frame;
            if (!isCapturingLatest)
            {
                PreviewWindow.ShowImage(frame);
            }
        }

        private void OnImageCaptured(Bitmap image)
        {
            PreviewWindow.ShowImage(image);
        }

        public virtual void UpdateAeAf()
        {
            // The guard reads the button's Enabled state. The interface is disabled for the
            // duration of the call and re-enabled in finally, even if UpdateAeAf throws, so a
            // second F2 press during the update returns here.
            if (!IsUpdateAeAfEnabled)
                return;

            try
            {
                UpdateInterface(false);
                ApplicationController.UpdateAeAf();
            }
            finally
            {
                UpdateInterface(true);
            }
        }

        /// <summary>
        /// Follows whatever UpdateInterface last set on the button, so it is false during captures,
        /// during an AE/AF update and without a camera.
        /// </summary>
        public bool IsUpdateAeAfEnabled => btnUpdateAeAf.Enabled;

        protected override void CaptureImage(ICaptureDestination destination)
        {
            // nothingPending starts true, so if OnCaptureBefore, the indicator or CaptureImage
            // throws, finally still runs OnCaptureAfter and re-enables the interface. When
            // CaptureImage returns false, OnCaptureAfter is skipped here: the interface stays
            // disabled, the capturing flag stays set and the busy indicator stays open.
            var nothingPending = true;
            try
            {
                OnCaptureBefore();
                capturingIndicator = BusyIndicator.Show(Resources.Main_Capturing);

            	nothingPending = ApplicationController.CaptureImage(destination);
            }
            finally
            {
                if (nothingPending)
                {
                    OnCaptureAfter();
                }
            }
        }

        protected override void OnCaptureBefore()
        {
            // These steps mark capture as running, disable the interface, start the timer service
            // and start the voice informant. OnCaptureAfter undoes the flag and the interface
            // state.
            isCapturing.OnNext(true);
            UpdateInterface(false);
            TimerService.Start();
            VoiceService.RunInformant();
        }

        protected override void OnCaptureAfter()
        {
            // A failure while clearing the status or resetting the voice informant is only logged.
            // The finally block always re-enables the interface, clears the capturing flag and
            // closes the busy indicator.
            try
            {
                StatusService.Update(() => string.Empty);
                VoiceService.ResetInformant();
            }
            catch (Exception exc)
            {
                Log.WarnFormat("Error in OnCaptureAfter: {0}", exc);
            }
            finally
            {
                UpdateInterface(true);
                isCapturing.OnNext(false);
                capturingIndicator?.Dispose();
            }
        }

        protected void AddCameraSwitchCommands()
        {
            // Camera switching exists only in the capture edition. The items are appended to the
            // Camera menu after CreateMainMenuItems has built it.
            if (!AppInfo.IsCapture)
                return;

            menuCamera.Items.Add(miPrevCamera = new MenuItemAdapter(Resources.PreviousCamera, null,
                (s, e) => PrevCamera())
            {
                ShortcutKeys = Keys.LButton | Keys.Space | Keys.Control
            });
            menuCamera.Items.Add(miNextCamera = new MenuItemAdapter(Resources.NextCamera, null,
                (s, e) => NextCamera())
            {
                ShortcutKeys = Keys.RButton | Keys.Space | Keys.Control
            });
            menuCamera.Items.Add(miNextCameraAuto = new MenuItemAdapter(
                Resources.NextCameraAuto, null, (s, e) => ToggleNextCameraAuto()));

            // The enabled state is set now from the current list and again on each CameraReady,
            // because cameras can appear after startup.
            UpdateSwitchControls();

            CameraList.CameraReady
                .ObserveOn(UIScheduler)
                .Subscribe(_ => UpdateSwitchControls());

            // Only successful captures advance the camera, and only while auto-switch is checked
            // and enabled, i.e. there is another camera to switch to.
            ApplicationController.CaptureCompleted
                .ObserveOn(UIScheduler)
                .Where(_ => miNextCameraAuto.Checked && miNextCameraAuto.Enabled)
                .Where(result => result.IsSuccessful())
                .Subscribe(_ => NextCamera());

            // The saved preference is applied after the items exist. ToggleNextCameraAuto keeps
            // the setting in step with later clicks.
            miNextCameraAuto.Checked = Settings.Default.NextCameraAuto;
        }

        private void ToggleNextCameraAuto()
        {
            miNextCameraAuto.Checked = !miNextCameraAuto.Checked;
            Settings.Default.NextCameraAuto = miNextCameraAuto.Checked;
        }

        private void UpdateSwitchControls()
        {
            // Switching is enabled only with two or more cameras. With zero or one, the previous,
            // next and auto items are all disabled, which also stops the auto-switch subscription.
            var enabled = (CameraList.Get().Count > 1);
            miPrevCamera.Enabled = miNextCamera.Enabled = miNextCameraAuto.Enabled = enabled;
        }

        private void PrevCamera()
        {
            SwitchCamera(-1);
        }

        private void NextCamera()
        {
            SwitchCamera(1);
        }

        private void SwitchCamera(int step)
        {
            var cameras = CameraList.Get();
            var curCamera = cameras.FirstOrDefault(ci => ci.ID == ApplicationController.CurrentCameraID);
            // The index wraps around the list. Adding Count keeps the left side non-negative,
            // since C# % keeps the sign of the dividend. For example, with 3 cameras and the
            // current one at index 0, step -1 gives (0 - 1 + 3) % 3 = 2, the last camera. If the
            // current ID is not in the list, IndexOf returns -1, so step +1 lands on index 0.
            var index = (cameras.IndexOf(curCamera) + step + cameras.Count) % cameras.Count;

            var newCamera = cameras[index];
            // The new camera is connected only after the current one reports disconnected; see
            // DisconnectThenExecute.
            DisconnectThenExecute(() => ApplicationController.ConnectCamera(newCamera));
        }
        #endregion

        protected void AddBackgroundCorrectionOptionsItem()
        {
            if (!AppInfo.IsCapture)
                return;

            // This depends on menuItems[0] being the File menu, as built in CreateMainMenuItems.
            // The new item goes right after Processing Settings. If that item were missing,
            // IndexOf would return -1 and the insert would go to index 0.
            var menuFile = menuItems[0];
            var insertIndex = menuFile.Items.IndexOf(miProcessingSettings) + 1;
            menuFile.Items.Insert(insertIndex, miBackgroundCorrectionOptions = new MenuItemAdapter(
                Resources.Main_MenuBackgroundCorrectionOptions, null,
                (s, e) => ShowBackgroundCorrectionSettings()));
        }

        private void ShowBackgroundCorrectionSettings()
        {
            // A fresh options object is taken from the factory on each call. The controller's
            // apply method is passed in as the callback the options view uses to apply its
            // settings.
            BackgroundCorrectionOptions()
                .Show(ApplicationController.ApplyBackgroundProcessingSettings);
        }

        #region Timer commands

        /// <summary>
        /// Timer menu items keep their mode in Tag: 0 means off, -1 means custom, and any positive
        /// value is a delay in seconds.
        /// </summary>
        const int TimerOff = 0;
        const int TimerCustom = -1;

        protected void AddTimerCommands()
        {
            if (!AppInfo.IsCapture)
                return;

            // Off starts checked. The other timer items are unchecked until OnTimerChanged checks
            // one.
            var menuTimerOff = new MenuItemAdapter(Resources.Main_TimerOff, null, OnTimerChanged)
            {
                Tag = TimerOff,
                Checked = true
            };
            var menuTimer2sec = new MenuItemAdapter(Resources.Main_Timer2sec, null, OnTimerChanged)
            {
                Tag = 2
            };
            var menuTimer3sec = new MenuItemAdapter(Resources.Main_Timer3sec, null, OnTimerChanged)
            {
                Tag = 3
            };
            var menuTimer5sec = new MenuItemAdapter(Resources.Main_Timer5sec, null, OnTimerChanged)
            {
                Tag = 5
            };
            var menuTimer10sec = new MenuItemAdapter(Resources.Main_Timer10sec, null, OnTimerChanged)
            {
                Tag = 10
            };
            var menuTimerCustom = new MenuItemAdapter(Resources.Main_TimerCustom, null, OnTimerChanged)
            {
                Tag = TimerCustom
            };

            menuCamera.Items.Add(new MenuItemSeparator());
            miTimer = new MenuItemAdapter(Resources.Main_Timer)
            {
                Items =
                {
                    menuTimerOff,
                    menuTimer2sec,
                    menuTimer3sec,
                    menuTimer5sec,
                    menuTimer10sec,
                    menuTimerCustom,
                }
            };
            menuCamera.Items.Add(miTimer);
        }

        private void OnTimerChanged(object sender, EventArgs e)
        {
            // All timer items share this handler, so the clicked one is found by matching each
            // adapter's tool strip item against the sender.
            var menuItem = miTimer.Items.Find(
                a => a.GetToolStripItem() == sender);

            var timerModeTag = (int)menuItem.Tag;
            // Clicking the item that is already checked does nothing, except Custom, which always
            // reopens the dialog so a new number can be entered.
            if (menuItem.Checked && timerModeTag != TimerCustom)
                return;

            if (timerModeTag == TimerCustom)
            {
                const int maxSeconds = 999;
                const int minSeconds = 1;

                // The dialog starts at the current delay but never below 1. With the timer off
                // (Seconds 0), it opens at 1, and input is limited to the range 1 to 999.
                var currentSeconds = Math.Max(minSeconds, TimerService.Seconds);

                var result = MessagingService.NumberInputDialog(Resources.Main_Timer,
                   Resources.Main_EnterTimerSeconds, minSeconds, maxSeconds, currentSeconds);

                // Cancelling leaves both the check marks and the timer service unchanged.
                if (result.IsNothing)
                    //the action was cancelled
                    return;

                timerModeTag = result.Value;
            }

            // Exactly one timer item ends up checked. Custom keeps its Tag of -1; the entered
            // seconds live only in TimerService.
            miTimer.Items.ForEach(a => a.Checked = false);
            menuItem.Checked = true;

            // The service takes the chosen seconds and is enabled for any value except off.
            // Choosing 5 sets Seconds 5 and Enabled true, a custom 7 sets Seconds 7 and Enabled
            // true, and Off sets Seconds 0 and Enabled false.
            TimerService.Seconds = timerModeTag;
            TimerService.Enabled = (timerModeTag != TimerOff);
        }

        private void AddTlcCommands()
        {
            // Time-lapse capture, like the timer and camera switching, is added to the Camera menu
            // only in the capture edition.
            if (!AppInfo.IsCapture)
                return;

            miTimeLapseCapture = new MenuItemAdapter(
                Resources.Main_TimeLapseCapture, null, (s, e) => ShowTlcView());
            menuCamera.Items.Add(miTimeLapseCapture);
        }

        private void ShowTlcView()
        {
            TimeLapseCaptureUI.Show();
        }
        #endregion
    }
}
