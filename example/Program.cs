/*
 * Drives a MyLinks control from the console. The folder given as the first argument becomes its
 * location, and its title, subtitle, registration state and folder list are printed. Each
 * standard-input line is then read as a command plus an optional argument until input ends. The
 * register and unregister commands write and remove the control's CLSID key under
 * HKEY_CLASSES_ROOT.
 */
using System;
using Microsoft.Win32;
using MyLinksActiveX;

// Does the host's part: what the media-centre page does with the control, and what regasm does to register it.
class Program {

	private static String sCLSID = @"CLSID\{5C1B8B4E-3D1A-4F6B-9A52-7E0C2D4A6B11}";

	static void Main(string[] args) {
		MyLinks oMyLinks = new MyLinks();
		oMyLinks.setLocation(args[0]);
		Console.WriteLine(oMyLinks.getTitle());
		Console.WriteLine(oMyLinks.getSubtitle());
		Console.WriteLine("registered: " + oMyLinks.getRegistered());
		printList(oMyLinks.getFolders());

		String sLine;
		while ((sLine = Console.ReadLine()) != null) {
			// Splitting into at most two parts keeps the spaces inside a path argument. "open
			// C:\My Files" gives "open" and "C:\My Files", and a bare command gets an empty
			// argument.
			String[] sParts = sLine.Trim().Split(new char[] {' '}, 2);
			String sArg = sParts.Length > 1 ? sParts[1] : "";
			switch (sParts[0]) {
				case "open": printList(oMyLinks.getFolderContents(sArg)); break;
				case "run": oMyLinks.runApplication(sArg, true); break;
				case "about": Console.WriteLine(oMyLinks.getAboutText()); break;
				case "minimise": oMyLinks.minimiseMCE(); break;
				case "terminate": oMyLinks.terminateMCE(); break;
				case "register": register(); break;
				case "unregister":
					MyLinks.UnregisterClass(@"HKEY_CLASSES_ROOT\" + sCLSID);
					// Passing false means a missing key raises no error, so unregistering twice
					// does not throw.
					Registry.ClassesRoot.DeleteSubKeyTree(sCLSID, false);
					break;
				default: Console.WriteLine("commands: open PATH, run PATH, about, minimise, terminate, register, unregister"); break;
			}
		}
	}

	private static void printList(String sList) {
		foreach (String sItem in sList.Split(';')) {
			if (sItem.Length > 0) {
				Console.WriteLine(sItem);
			}
		}
	}

	private static void register() {
		Registry.ClassesRoot.CreateSubKey(sCLSID + @"\InprocServer32").Close();
		MyLinks.RegisterClass(@"HKEY_CLASSES_ROOT\" + sCLSID);
		RegistryKey rk = Registry.ClassesRoot.OpenSubKey(sCLSID);
		Console.WriteLine("subkeys: " + String.Join(", ", rk.GetSubKeyNames()));
		Console.WriteLine("CodeBase: " + rk.OpenSubKey("InprocServer32").GetValue("CodeBase"));
		rk.Close();
	}
}
