/*
 * Turns Win32 messages posted to a WPF window into event objects. Subscribe stores the window and
 * waits for its handle to exist. WndProc is then hooked in and decodes wParam and lParam for each
 * registered message. It builds a CP message or pound code event stamped with the current time,
 * logs it and raises ReceivedEvent.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Pulse.Core.Extensions;
using Pulse.Core.Log;
using Pulse.Core.Rules.Entities;

namespace Pulse.Core.Events
{
	internal class WindowsMessageHandler
	{
		/// <summary>
		/// RegisterWindowMessage gives the same id for the same string across processes, so senders
		/// that register these names reach this hook.
		/// </summary>
		static public uint CP_MESSAGE_EVENT = RegisterWindowMessage("CP_MESSAGE_EVENT");
		static public uint POUND_CODE_EVENT = RegisterWindowMessage("POUND_CODE_EVENT");

		private readonly Logger _logger;
		private Window _window;
		
		public event EventHandler<IEvent> ReceivedEvent;

		[DllImport("user32.dll")]
		private static extern IntPtr PostMessage(
			IntPtr hWnd,
			uint Msg,
			IntPtr wParam,
			IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern uint RegisterWindowMessage(string lpString);

		public WindowsMessageHandler(Logger logger)
		{
			_logger = logger;
		}

		public void Subscribe(Window window)
		{
			_window = window;
			if (_window != null)
				window.SourceInitialized += WindowOnSourceInitialized;
		}

		private void WindowOnSourceInitialized(object sender, EventArgs eventArgs)
		{
			// The HwndSource exists only after SourceInitialized, which is why the hook is added
			// here rather than in Subscribe.
			if (_window != null)
				((HwndSource) PresentationSource.FromVisual(_window)).AddHook(WndProc);
		}

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == CP_MESSAGE_EVENT)
			{
				// wParam carries the message type; values that map to Unknown are dropped without
				// logging.
				var cpMessageType = wParam.ToInt32().ToEnum(CpMessageType.Unknown);
				if (cpMessageType == CpMessageType.Unknown)
					return IntPtr.Zero;

				var cpMessageEvent = CpMessageEvent.FromCpMessage(cpMessageType);
				if (cpMessageEvent == null)
				{
					_logger.Log($"Received CP message without matching description: [{cpMessageType}]", LogLevel.Warning);
					return IntPtr.Zero;
				}

				cpMessageEvent.Time = DateTime.Now;
				// Only an lParam of 1 counts as set; 0 or 2 both give false.
				cpMessageEvent.IsSet = (lParam.ToInt32() == 1);

				_logger.Log($"Received CP message: [{cpMessageEvent.CpMessage.DisplayName}] [{cpMessageEvent.IsSet}]", LogLevel.Info);
				OnReceivedEvent(cpMessageEvent);
			}
			else if (msg == POUND_CODE_EVENT)
			{
				var poundCodeType = wParam.ToInt32().ToEnum(PoundCodeType.Unknown);
				if (poundCodeType == PoundCodeType.Unknown)
					return IntPtr.Zero;

				var poundCodeEvent = PoundCodeEvent.FromPoundCode(poundCodeType);
				if (poundCodeEvent == null)
				{
					_logger.Log($"Received #code without matching description: [{poundCodeType}]", LogLevel.Warning);
					return IntPtr.Zero;
				}

				poundCodeEvent.Time = DateTime.Now;
				
				_logger.Log($"Received #code: [{poundCodeEvent.DisplayName}]", LogLevel.Info);
				OnReceivedEvent(poundCodeEvent);
			}

			// Zero is returned and handled stays false, so WPF keeps routing every message,
			// including these.
			return IntPtr.Zero;
		}

		private void OnReceivedEvent(IEvent anEvent)
		{
			ReceivedEvent?.Invoke(this, anEvent);
		}
	}
}
