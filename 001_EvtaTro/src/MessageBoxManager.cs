using System;
using System.Runtime.InteropServices;
using System.Text;

namespace EvtaTro
{
	/// <summary>
	/// Puts the localized captions on the buttons of the message boxes this thread shows.
	/// </summary>
	public static class MessageBoxManager
	{
		public static string OK = "OK";
		public static string Cancel = "Cancel";
		public static string Abort = "Abort";
		public static string Retry = "Retry";
		public static string Ignore = "Ignore";
		public static string Yes = "Yes";
		public static string No = "No";

		private const int WH_CALLWNDPROCRET = 12;
		private const int WM_INITDIALOG = 0x0110;

		private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);
		private delegate bool EnumChildProc(IntPtr hWnd, IntPtr lParam);

		// Kept in fields so that the garbage collector does not take the callbacks from user32.
		private static readonly HookProc hookProc = MessageBoxHookProc;
		private static readonly EnumChildProc enumProc = MessageBoxEnumProc;
		private static IntPtr hHook = IntPtr.Zero;

		[StructLayout(LayoutKind.Sequential)]
		private struct CWPRETSTRUCT
		{
			public IntPtr lResult;
			public IntPtr lParam;
			public IntPtr wParam;
			public uint message;
			public IntPtr hwnd;
		}

		[DllImport("user32.dll")]
		private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport("user32.dll")]
		private static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildProc lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll")]
		private static extern int GetDlgCtrlID(IntPtr hWnd);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern bool SetWindowText(IntPtr hWnd, string lpString);

		[DllImport("kernel32.dll")]
		private static extern int GetCurrentThreadId();

		/// <summary>
		/// Hooks the calling thread's dialogs on Windows. Other platforms (Mono on Linux) have no
		/// user32: there the message boxes keep their own captions and the start goes on.
		/// </summary>
		public static void Register()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT || hHook != IntPtr.Zero)
			{
				return;
			}
			hHook = SetWindowsHookEx(WH_CALLWNDPROCRET, hookProc, IntPtr.Zero, GetCurrentThreadId());
		}

		private static IntPtr MessageBoxHookProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode >= 0)
			{
				var msg = (CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPRETSTRUCT));
				// "#32770" is the window class of the dialog that MessageBox.Show opens.
				if (msg.message == WM_INITDIALOG && GetWindowClass(msg.hwnd) == "#32770")
				{
					EnumChildWindows(msg.hwnd, enumProc, IntPtr.Zero);
				}
			}
			return CallNextHookEx(hHook, nCode, wParam, lParam);
		}

		/// <summary>
		/// The buttons' control ids are the DialogResult values: IDOK 1 to IDNO 7.
		/// </summary>
		private static bool MessageBoxEnumProc(IntPtr hWnd, IntPtr lParam)
		{
			if (GetWindowClass(hWnd) == "Button")
			{
				var captions = new[] { null, OK, Cancel, Abort, Retry, Ignore, Yes, No };
				var id = GetDlgCtrlID(hWnd);
				if (id > 0 && id < captions.Length)
				{
					SetWindowText(hWnd, captions[id]);
				}
			}
			return true;
		}

		private static string GetWindowClass(IntPtr hWnd)
		{
			var className = new StringBuilder(16);
			GetClassName(hWnd, className, className.Capacity);
			return className.ToString();
		}
	}
}
