/*
 * Main window conductor that keeps one screen active at a time behind a password gate and lives in
 * the system tray. The constructor wires the logger to the log screen and the password screen's
 * cancel and success events, logs startup and creates the tray icon. OnActivate then fetches the
 * window, hands it to the core manager and requests the password screen. ActivateItem lets a
 * screen through only when the password is correct, and each processed activation refreshes the
 * title. The window is hidden once loaded and whenever minimized, and is brought back from the
 * tray icon or its menu.
 */
using Caliburn.Micro;
using Pulse.Core;
using Pulse.Core.Log;
using Pulse.Gui.Password;
using Pulse.Gui.Properties;
using Pulse.Gui.Log;
using Pulse.Gui.Test;
using Pulse.Gui.Rules;
using Pulse.Gui.Settings;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Application = System.Windows.Application;

namespace Pulse.Gui {
    class ShellViewModel : Conductor<IScreen>.Collection.OneActive {

        private readonly Logger _logger;
        private readonly RulesViewModel _rulesViewModel;
        private readonly LogViewModel _logViewModel;
        private readonly TestViewModel _testViewModel;
        private readonly SettingsViewModel _settingsViewModel;
        private readonly PasswordViewModel _passwordViewModel;
        private readonly CoreManager _coreManager;
        private Window _window;

        private const string APP_DISPLAY_NAME = "Pulse";

        private string _displayedItemTitle;

        public ShellViewModel(
            Logger logger,
            RulesViewModel rulesViewModel,
            LogViewModel logViewModel,
            TestViewModel testViewModel,
            SettingsViewModel settingsViewModel,
            PasswordViewModel passwordViewModel,
            CoreManager coreManager) {

            // Runs before any screen is active, so the title starts as the plain app name with an
            // empty item title.
            UpdateDisplayName();

            _logViewModel = logViewModel;


            _logger = logger;
            // Log entries the logger raises for display are forwarded to the shared log screen.
            _logger.OnLogItemToDisplay += (sender, item) => { _logViewModel.AddLogItem(item); };
            _rulesViewModel = rulesViewModel;
            _testViewModel = testViewModel;
            _settingsViewModel = settingsViewModel;
            _passwordViewModel = passwordViewModel;
            // Cancelling at the password prompt hides the window to the tray, and a correct
            // password opens the rules screen.
            _passwordViewModel.OnCancel += (sender, args) => { HideWindow(); };
            _passwordViewModel.OnCorrectPasswordEntered += (sender, args) => { ShowRules(); };
            _coreManager = coreManager;

            // Blank file lines separate this session from the previous one in the log file, and
            // OnDeactivate writes the same separator on close.
            _logger.LogToFile("", LogLevel.Info);
            _logger.LogToFile("", LogLevel.Info);
            _logger.LogToFile("", LogLevel.Info);
            _logger.Log($"Application started (Rev {GetApplicationVersion()})");

            InitializeTrayIcon();
        }

        private string GetApplicationVersion() {
            return FileVersionInfo.GetVersionInfo(
                Assembly.GetExecutingAssembly().Location).FileVersion;
        }


        protected override void OnActivate() {
            // The view is attached by the time the conductor activates, so the window is fetched
            // here rather than in the constructor.
            this._window = this.GetWindow();
            this._window.Loaded += this._window_Loaded;
            this._coreManager.SubscribeToWindowsMessages(_window);
            base.OnActivate();
            ShowPassword();

        }

        protected override void OnDeactivate(bool close) {
            if (close) {
                _logger.LogToFile("Application closed.", LogLevel.Info);
                _logger.LogToFile("", LogLevel.Info);
                _logger.LogToFile("", LogLevel.Info);
                _logger.LogToFile("", LogLevel.Info);

                // The tray icon is hidden before disposing so it is removed from the notification
                // area when the app closes.
                _trayIcon.Visible = false;
                _trayIcon.Dispose();
                _trayIcon = null;
            }
            base.OnDeactivate(close);
        }


        private Window GetWindow() {
            return ((IViewAware)this).GetView(null) as Window;
        }

        private void _window_Loaded(object sender, RoutedEventArgs e) {
            // Hiding on load means the app starts in the tray. The minimize handler is attached
            // only after that.
            _window.Hide();
            _window.StateChanged += WindowOnStateChanged;
        }

        public void ShowRules() {
            ActivateItem(this._rulesViewModel);
        }

        public void ShowLog() {
            ActivateItem(_logViewModel);
        }

        public void ShowTest() {
            ActivateItem(this._testViewModel);
        }

        public void ShowSettings() {
            ActivateItem(_settingsViewModel);
        }

        public void ShowPassword() {
            ActivateItem(this._passwordViewModel);
        }

        public override void ActivateItem(IScreen screen) {
            // Every screen request goes through this check, so without a correct password any
            // request lands on the password screen instead.
            if (this._passwordViewModel.IsPasswordCorrect()) {
                base.ActivateItem(screen);
            } else {
                base.ActivateItem(this._passwordViewModel);
            }
        }

        protected override void OnActivationProcessed(IScreen item, bool success) {
            base.OnActivationProcessed(item, success);
            UpdateDisplayName();
        }
        public void Lock() {
            // Clears the entered password, then calls the base directly, skipping the password
            // check, so the password screen is activated unconditionally.
            _passwordViewModel.UserPassword = "";
            base.ActivateItem(this._passwordViewModel);
        }
        private void UpdateDisplayName() {
            if (this.ActiveItem == null) {
                DisplayName = APP_DISPLAY_NAME;
                DisplayedItemTitle = "";
            } else {
                DisplayName = APP_DISPLAY_NAME + " - " + ActiveItem.DisplayName;
                DisplayedItemTitle = ActiveItem.DisplayName;
            }
        }

        public string DisplayedItemTitle {
            get { return _displayedItemTitle; }
            // Raises change notification on every assignment, even when the value is unchanged.
            set {
                _displayedItemTitle = value;
                NotifyOfPropertyChange(() => DisplayedItemTitle);
            }
        }



        private void WindowOnStateChanged(object sender, EventArgs eventArgs) {
            // Minimizing hides the window, sending it to the tray instead of the taskbar.
            if (this._window.WindowState == WindowState.Minimized) {
                this.HideWindow();
            }
        }

        private System.Windows.Forms.NotifyIcon _trayIcon;
        private System.Windows.Forms.ContextMenu _trayMenu;

        private void InitializeTrayIcon() {
            this._trayMenu = new System.Windows.Forms.ContextMenu();
            this._trayMenu.MenuItems.Add("Show", this.OnShow);
            this._trayMenu.MenuItems.Add("Hide", this.OnHide);

            this._trayIcon = new System.Windows.Forms.NotifyIcon();
            SetTrayIcon("pulse.ico");
            this._trayIcon.ContextMenu = this._trayMenu;
            this._trayIcon.MouseClick += this._trayIcon_MouseClick;
            this._trayIcon.Visible = true;
        }

        void _trayIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
            this.ShowWindow();
        }

        private void OnShow(object sender, EventArgs e) {
            this.ShowWindow();
        }

        private void OnHide(object sender, EventArgs e) {
            this.HideWindow();
        }

        private void ShowWindow() {
            this._window.Show();
            // A window hidden on minimize keeps its Minimized state, so it is restored to Normal
            // before being activated.
            this._window.WindowState = WindowState.Normal;
            this._window.Activate();
        }

        private void HideWindow() {
            this._window.Hide();
        }

        public void SetTrayIcon(string iconName) {
            try {
                // The icon is loaded by file name at 48 by 48. If the file is missing, the error
                // is logged and rethrown, which aborts InitializeTrayIcon and the shell
                // constructor.
                this._trayIcon.Icon = new System.Drawing.Icon(iconName, 48, 48);
            }
            catch (System.IO.FileNotFoundException) {
                this._logger.Log("Missing icon: " + iconName, LogLevel.Error);
                throw;
            }
        }
    }
}
