/*
 * Declares Win32 imports as static externs: hotkey registration and release in User32, and global
 * atom creation and deletion plus global memory lock and unlock in Kernel32. Callers pass raw
 * handles and ints straight through, and each result comes back unchanged.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace CodeProject.Win32
{
	public class User32
	{
		// In winuser.h
		[DllImport("user32.dll")]
		public static extern bool RegisterHotKey(
			IntPtr hWnd, 
			int id, 
			int fsModifiers, 
			int vlc); 

		[DllImport("user32.dll")]
		public static extern bool UnregisterHotKey(
			IntPtr hWnd,                
			int id);                      
	}

	public class Kernel32
	{

		[DllImport("kernel32")]
		public static extern int GlobalAddAtom(string Name); 

		[DllImport("kernel32")]
		public static extern int GlobalDeleteAtom(int atom);

		[DllImport("kernel32",EntryPoint ="GlobalLock")]
		public static extern IntPtr GlobalLock (IntPtr hMem);

		[DllImport("kernel32",EntryPoint ="GlobalUnlock")]
		public static extern bool GlobalUnlock (IntPtr hMem);

	}
}
