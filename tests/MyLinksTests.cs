/*
 * Checks each job of the control against fresh temporary folders that hold settings files,
 * subfolders, files or a script. The settings XML feeds the title, the subtitle and a capped
 * folder list, and folder contents come back as four entries of each kind. Terminate is checked on
 * the example host run as a child process. Registration repeats regasm's key order under a random
 * CLSID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using MyLinksActiveX;
using Xunit;

// Each job of the control, called as its host page calls it, in folders the test makes. Every test runs unregistered.
public class MyLinksTests {

	private static string newFolder() {
		string sPath = Path.Combine(Path.GetTempPath(), "mylinks-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(sPath);
		return sPath;
	}

	private static string folderWithSettings() {
		string sPath = newFolder();
		string sFolders = "";
		// Six folders are written so the tests can show that only the first five come back.
		for (int n = 1; n <= 6; n++) {
			sFolders += "<folder id=\"f" + n + "\" path=\"/p" + n + "\"/>";
		}
		File.WriteAllText(Path.Combine(sPath, "mylinks.xml"), "<mylinks title=\"T\" subtitle=\"S\">" + sFolders + "</mylinks>");
		return sPath;
	}

	[Fact]
	public void SettingsGiveTitleSubtitleAndFiveFoldersUnregistered() {
		MyLinks oMyLinks = new MyLinks();
		oMyLinks.setLocation(folderWithSettings());
		Assert.Equal("T", oMyLinks.getTitle());
		Assert.Equal("S", oMyLinks.getSubtitle());
		Assert.Equal("f1=/p1;f2=/p2;f3=/p3;f4=/p4;f5=/p5", oMyLinks.getFolders());
		Assert.False(oMyLinks.getRegistered());
	}

	[Fact]
	public void SettingsErrorPaths() {
		string sPath = folderWithSettings();
		File.WriteAllText(Path.Combine(sPath, "reg.xml"), "<reg><register name=\"Someone\" code=\"12345\"/></reg>");
		MyLinks oMyLinks = new MyLinks();
		oMyLinks.setLocation(sPath);
		Assert.False(oMyLinks.getRegistered());
		// Adding a reg.xml entry still leaves the control unregistered, and the five folders stay
		// intact.
		Assert.Equal(5, oMyLinks.getFolders().Split(';').Length);

		oMyLinks = new MyLinks();
		// An empty folder has no mylinks.xml, so the built-in defaults and an empty folder list
		// are expected.
		oMyLinks.setLocation(newFolder());
		Assert.Equal("my links", oMyLinks.getTitle());
		Assert.Equal("Available Links", oMyLinks.getSubtitle());
		Assert.Equal("", oMyLinks.getFolders());
	}

	[Fact]
	public void FolderContentsListFourFoldersThenFourFiles() {
		string sPath = newFolder();
		string[] sFiles = { "a.b.txt", "c.txt", "d.doc", "e.sh", "f.md" };
		string[] sFileEntries = { "a.b.txt|a.b|.txt", "c.txt|c|.txt", "d.doc|d|.doc", "e.sh|e|.sh", "f.md|f|.md" };
		for (int n = 0; n < 5; n++) {
			Directory.CreateDirectory(Path.Combine(sPath, "sub" + n));
			File.WriteAllText(Path.Combine(sPath, sFiles[n]), "");
		}

		string[] sEntries = new MyLinks().getFolderContents(sPath).Split(';');

		// Five subfolders and five files are made, yet only four of each are expected. Directories
		// come first as path|name|.***, then files as path|stem|extension, where "a.b.txt" gives
		// the stem "a.b" and ".txt". Distinct keeps a repeated entry from counting twice, and the
		// order within each group is not checked.
		Assert.Equal(8, sEntries.Length);
		Assert.Equal(4, sEntries.Take(4).Distinct().Count(s => Enumerable.Range(0, 5).Any(n => s == sPath + "/sub" + n + "|sub" + n + "|.***")));
		Assert.Equal(4, sEntries.Skip(4).Distinct().Count(s => sFileEntries.Any(e => s == sPath + "/" + e)));
		Assert.Equal("", new MyLinks().getFolderContents(newFolder()));
	}

	[Fact]
	public void RunStartsTheProgram() {
		string sPath = newFolder();
		string sScript = Path.Combine(sPath, "run.sh");
		File.WriteAllText(sScript, "#!/bin/sh\ntouch \"" + sPath + "/marker\"\n");
		Process.Start("chmod", "+x " + sScript).WaitForExit();

		new MyLinks().runApplication(sScript, true);

		// Polls up to 100 times at 100 ms, about ten seconds in all, because the started program
		// runs on its own.
		for (int n = 0; n < 100 && !File.Exists(Path.Combine(sPath, "marker")); n++) {
			Thread.Sleep(100);
		}
		Assert.True(File.Exists(Path.Combine(sPath, "marker")));
	}

	[Fact]
	public void MinimiseReturns() {
		new MyLinks().minimiseMCE();
	}

	[Fact]
	public void TerminateKillsTheHost() {
		ProcessStartInfo oInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MyLinksExample.exe") + "\" " + newFolder());
		oInfo.UseShellExecute = false;
		oInfo.RedirectStandardInput = true;
		oInfo.RedirectStandardOutput = true;
		Process oProcess = Process.Start(oInfo);
		// Stdin is closed after the two commands, so the host's read loop would end at EOF. A
		// non-zero exit code and no About text show that terminate killed the host before "about"
		// was read.
		oProcess.StandardInput.Write("terminate\nabout\n");
		oProcess.StandardInput.Close();
		string sOutput = oProcess.StandardOutput.ReadToEnd();
		oProcess.WaitForExit();

		Assert.NotEqual(0, oProcess.ExitCode);
		Assert.DoesNotContain(new MyLinks().getAboutText(), sOutput);
	}

	[Fact]
	public void RegisterAndUnregisterAsRegasmDoes() {
		string sKey = @"CLSID\{" + Guid.NewGuid() + "}";
		Registry.ClassesRoot.CreateSubKey(sKey + @"\InprocServer32").Close();
		try {
			MyLinks.RegisterClass(@"HKEY_CLASSES_ROOT\" + sKey);
			Assert.NotNull(Registry.ClassesRoot.OpenSubKey(sKey + @"\Control"));
			Assert.Equal(typeof(MyLinks).Assembly.CodeBase, Registry.ClassesRoot.OpenSubKey(sKey + @"\InprocServer32").GetValue("CodeBase"));

			MyLinks.UnregisterClass(@"HKEY_CLASSES_ROOT\" + sKey);
			Assert.Null(Registry.ClassesRoot.OpenSubKey(sKey + @"\Control"));
			// The InprocServer32 key itself must survive unregistering; only its CodeBase value is
			// removed.
			Assert.Null(Registry.ClassesRoot.OpenSubKey(sKey + @"\InprocServer32").GetValue("CodeBase"));
		} finally {
			Registry.ClassesRoot.DeleteSubKeyTree(sKey, false);
		}
	}
}
