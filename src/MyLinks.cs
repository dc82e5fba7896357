/*
 * Provides a COM-visible object that gives a script host the title, subtitle, folder list, folder
 * contents and registration state, plus control over the hosting process. setLocation must be
 * called first. It reads the registration file and then the config file from that folder, and the
 * registration result limits every later listing.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using Microsoft.Win32;

namespace MyLinksActiveX {
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ProgId("MyLinksActiveX.MyLinks")]
	public class MyLinks {

		// Cutom members
    	private String sRoot;
    	private String sFolders;
    	private String sTitle;
    	private String sSubtitle;
    	private bool lRegistered;
    	private static String sABOUTTEXT="My Links Version 1.01beta\n\nSample Softworks 2005";
    	private ExecuteApplication oEA;

		[ComRegisterFunction()]
		public static void RegisterClass(String key) {
			// COM passes the full registry path of the class key, so the hive prefix is stripped
			// before the key is opened under ClassesRoot.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(key);
			sb.Replace(@"HKEY_CLASSES_ROOT\", "");
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
			// The Control subkey marks the class as an ActiveX control, and the CodeBase value
			// lets COM locate the assembly file.
			RegistryKey controlKey = rk.CreateSubKey("Control");
			controlKey.Close();
			RegistryKey inprocServer32 = rk.OpenSubKey("InprocServer32",true);
			inprocServer32.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
			inprocServer32.Close();
			rk.Close();
		}

		[ComUnregisterFunction()]
		public static void UnregisterClass(String key) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder(key);
			sb.Replace(@"HKEY_CLASSES_ROOT\", "");
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
			// Deletes with throwOnMissing set to false, so removing a value that is not there does
			// not throw.
			rk.DeleteSubKey("Control", false);
			RegistryKey inprocServer32 = rk.OpenSubKey("InprocServer32",true);
			inprocServer32.DeleteValue("CodeBase", false);
			inprocServer32.Close();
			rk.Close();
		}

		public MyLinks() {
			oEA = new ExecuteApplication();
			
        	sRoot = "";
        	sTitle="my links";
        	sSubtitle="Available Links";
        	lRegistered=false;
		}

        public void setLocation(string sLocation) {

			sRoot = sLocation;
			
			FileSystem oFS = new FileSystem();
			
			try {
				// Registration must be read first because readConfigFile passes lRegistered on to
				// cap the folder list.
				readRegFile(oFS, sLocation);
				readConfigFile(oFS, sLocation);
			} finally {
				oFS = null;
			}
        }

        private void readConfigFile(FileSystem oFS, String sLocation) {
			sFolders=oFS.getConfigFileValues(this, sLocation, lRegistered);
    	}

    	private void readRegFile(FileSystem oFS, String sLocation) {
        	lRegistered = oFS.checkRegFile(sLocation);
        }

		public string getFolderContents(String sPath) {
			String sContents;
			
			FileSystem oFS = new FileSystem();
			
			sContents=oFS.getFolders(sPath, lRegistered);
			
			// Append a ';' if required.
			if (sContents.Length > 0) {
				sContents=sContents + ";";
			}
			
			sContents=sContents + oFS.getFiles(sPath, lRegistered);

			return sContents;
		}

		public string getFolders() {
			return sFolders;
		}

        public string getTitle() {
            return sTitle;
        }

        public void setTitle(string sString) {
            sTitle = sString;

        }

        public string getSubtitle() {
            return sSubtitle;
        }

        public void setSubtitle(string sString) {
            sSubtitle = sString;
        }

        public bool getRegistered() {
            return lRegistered;
        }

        public string getAboutText() {
            return sABOUTTEXT;
        }
        
        public void terminateMCE() {
        	oEA.killMCE();
        }

        public void minimiseMCE() {
            oEA.minimiseMCE();
        }
        
	    public void runApplication(String sApp,bool lMax) {
    		// Starts the program with no arguments and ignores whether a process started.
    		oEA.doExecute(sApp, "", lMax);
	    }
	}
}
