/*
 * Wraps control of the process that hosts this object, which the constructor captures once, and
 * launches other programs. doExecute reuses one start-info object, so each call overwrites the
 * file name, arguments and window style left by the previous call.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MyLinksActiveX {
	public class ExecuteApplication {

		private ProcessStartInfo pProcessInfo;
		private Process pMCEProcess;

        [DllImport("User32.dll")]
        private static extern IntPtr ShowWindow(IntPtr hWnd, int nCmdShow);

        public ExecuteApplication() {
			pProcessInfo = new ProcessStartInfo();
		    getMCEProcessID();
		}

	    private void getMCEProcessID() {
		    pMCEProcess = Process.GetCurrentProcess();
		}
		
		public void killMCE() {
		    pMCEProcess.Kill();
		}
		
		public void minimiseMCE() {
    		ShowWindow(pMCEProcess.MainWindowHandle, 6);
		}

		public bool doExecute(String sFile, String sArguments, bool lStartMaximised) {
		    Process myProcess;
		
			pProcessInfo.FileName = sFile;
			pProcessInfo.Arguments = sArguments;
			
			if (lStartMaximised) {
    			pProcessInfo.WindowStyle=ProcessWindowStyle.Maximized;
	    	} else {
    			pProcessInfo.WindowStyle=ProcessWindowStyle.Normal;
	    	}

			// Process.Start can return null when no new process is started, and that case becomes
			// false here.
			myProcess = Process.Start(pProcessInfo);

			if (myProcess != null) {
				return true;
			} else {
				return false;
			}
		}

	}
}
