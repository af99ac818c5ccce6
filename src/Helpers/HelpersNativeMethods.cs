/*
 * Collects Win32 declarations from kernel32 and user32 for loading libraries and resolving
 * functions at run time, sending window messages, and enabling or graying system-menu items, along
 * with the flag values those calls take.
 */
using System;
using System.Runtime.InteropServices;

namespace Rentano.Utils.Helpers
{
	internal static class HelpersNativeMethods
	{
		public const int BCM_FIRST = 0x1600;
		/// <summary>
		/// Works out to 0x160C, the button message that shows the elevation shield when sent with
		/// SendMessage.
		/// </summary>
		public const int BCM_SETSHIELD = (BCM_FIRST + 0x000C);

		public const int SC_CLOSE = 0xF060;

		public const int MF_GRAYED = 0x00000001;
		public const int MF_ENABLED = 0x00000000;
		public const int MF_DISABLED = 0x00000002;

		public const int MF_BYCOMMAND = 0x00000000;
		public const int MF_BYPOSITION = 0x00000400;


		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		public extern static IntPtr LoadLibrary(String lpFileName);

		[DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Ansi)]
		public static extern IntPtr GetProcAddress(IntPtr hmodule, string procName);

		[DllImport("user32.dll")]	// for buttons
		public static extern uint SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);


		/// <summary>
		/// EnableMenuItem on this handle with SC_CLOSE and MF_BYCOMMAND | MF_GRAYED grays the
		/// window's Close command.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("user32.dll")]
		public static extern int EnableMenuItem(IntPtr hMenu, int wIDEnableItem, int wEnable);

	}
}
