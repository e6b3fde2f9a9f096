/*
 * Declares user32's SetForegroundWindow, which brings a window to the front.
 */
using System;
using System.Runtime.InteropServices;

namespace EdgeWrite.FourSensor {
	internal class Win32 {
		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);
	}
}
