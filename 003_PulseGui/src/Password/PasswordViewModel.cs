/*
 * Holds the text typed into the password box and an error message. Ok checks the text against the
 * stored Password user setting. Success is signalled to subscribers by event, while failure clears
 * the box and sets the error. Typing flows in through PasswordChanged, and programmatic clears
 * flow back out to the box through the UserPassword setter.
 */
using System;
using System.Windows.Controls;
using Caliburn.Micro;
using Pulse.Gui.Extensions;

namespace Pulse.Gui.Password {
    /// <summary>
    /// The gate in front of every other screen: OK with the right password raises
    /// OnCorrectPasswordEntered, Cancel raises OnCancel.
    /// </summary>
    class PasswordViewModel : Screen {
        private string _userPassword = "";
        private string _errorText = "";

        public event EventHandler OnCancel;
        public event EventHandler OnCorrectPasswordEntered;

        public PasswordViewModel() {
            DisplayName = "Password";
        }

        /// <summary>
        /// What was typed; clearing it also clears the password box.
        /// </summary>
        public string UserPassword {
            get { return _userPassword; }
            set {
                // Null becomes an empty string, so the comparison in IsPasswordCorrect and the
                // write to the box never see null.
                _userPassword = value ?? "";
                // Before the view is attached, GetView gives null, and only the field changes.
                var passwordBox = (GetView() as PasswordView)?.PasswordBox;
                // The check stops the echo: a change that came from the box through
                // PasswordChanged is not written back into it.
                if (passwordBox != null && passwordBox.Password != _userPassword) {
                    passwordBox.Password = _userPassword;
                }
                NotifyOfPropertyChange(() => UserPassword);
            }
        }

        public string ErrorText {
            get { return _errorText; }
            set {
                _errorText = value;
                NotifyOfPropertyChange(() => ErrorText);
            }
        }

        public bool IsPasswordCorrect() {
            // The comparison is an exact, case-sensitive string match against the current value of
            // the user setting.
            return UserPassword == Properties.Settings.Default.Password;
        }

        public void PasswordChanged(PasswordBox passwordBox) {
            UserPassword = passwordBox.Password;
            // Any keystroke clears a previous error message.
            ErrorText = "";
        }

        public void Ok() {
            if (IsPasswordCorrect()) {
                OnCorrectPasswordEntered?.Invoke(this, EventArgs.Empty);
            } else {
                // Setting this to an empty string also empties the visible box through the setter.
                UserPassword = "";
                ErrorText = "Wrong password.";
            }
        }

        public void Cancel() {
            UserPassword = "";
            // The field is cleared before subscribers are told, so a later visit starts with an
            // empty box.
            OnCancel?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnViewLoaded(object view) {
            base.OnViewLoaded(view);
            this.SetFocus("PasswordBox");
        }
    }
}
