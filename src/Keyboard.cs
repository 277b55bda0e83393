using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace PIC {
	/// <summary>
	/// Decides whether a hardware keyboard is present, using the OS, the registry or the user
	/// preferences.
	/// </summary>
	class Keyboard {
		internal enum CheckMethod {
			kOS = 0,
			kRegistry,
			kPreferences };

		public static CheckMethod DefaultCheckMethod {
			// Preferences are used by default, not the OS or registry checks.
			get { return CheckMethod.kPreferences; }
		}

		public static bool HasKeyboard(CheckMethod method) {
			if (method == CheckMethod.kRegistry) {
				RegistryKey lCurrentUser = Registry.CurrentUser;
				RegistryKey lShell = lCurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Shell");
				// A missing value counts as no keyboard.
				bool lHasKeyboard = (int) lShell.GetValue("HasKeyBoard", 0) == 1;
				lShell.Close();
				lCurrentUser.Close();
				return lHasKeyboard;
			} else  if (method == CheckMethod.kOS) {
				// Return bitfield of keyboard properties for the system.
				// Here's an example of what might be returned:
				//
				// KBDI_KEYBOARD_PRESENT | KBDI_KEYBOARD_ENABLED | KBDI_KEYBOARD_ALPHA_NUM
				//
				//This value is only valid on Windows CE 4.2 and greater on 
				// Pocket PCs.
				uint lKeyboardProperties = KBDI_KEYBOARD_PRESENT |
					KBDI_KEYBOARD_ENABLED;
				// Both the present and enabled bits must be set, while alphanumeric is not
				// required.
				return (GetKeyboardStatus() & lKeyboardProperties) == lKeyboardProperties;
			} else
				return ! Preferences.Singleton.UseSIP;
		}

		[DllImport("coredll.dll")]
		private static extern uint GetKeyboardStatus();

		public const uint KBDI_KEYBOARD_PRESENT = 0x00000001;
		public const uint KBDI_KEYBOARD_ENABLED = 0x00000002;
		public const uint KBDI_KEYBOARD_ENTER_ESC = 0x00000004;
		public const uint KBDI_KEYBOARD_ALPHA_NUM = 0x00000008;
	}
}
