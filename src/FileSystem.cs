/*
 * Reads the XML config and registration files from a given folder and lists that folder's
 * contents, returning everything as flat strings. appendDelimitedList joins entries with ';'.
 * Config entries take the form id=path, and directory listings use fullpath|name|extension. Unless
 * the caller passes a registered flag, the lists are cut short: five config folders, four files
 * and four subfolders. The config parser also pushes the title and subtitle back into the MyLinks
 * object it is handed.
 */
using System;
using System.IO;
using System.Xml;

namespace MyLinksActiveX {
    public class FileSystem {

    	private static String sMYLINKSCFG = "mylinks.xml"; // Config file name
    	private static String sREGCFG = "reg.xml"; // Reg file
	    private static String sFOLDERELEMENT = "folder";
	    private static String sMYLINKSELEMENT = "mylinks";
	    private static String sREGISTERELEMENT = "register";
	    private static String sTITLEATT = "title";
	    private static String sSUBTITLEATT = "subtitle";
	    private static String sPATHATT = "path";
	    private static String sIDATT = "id";
	    private static String sCODEATT = "code";
	    private static String sNAMEATT = "name";

	    public FileSystem() {
	    }
        
	    /// <summary>
	    /// Appends the config file name to the folder, inserting a backslash only when the folder
	    /// lacks one. A missing or unreadable file raises an IOException subclass, which is logged
	    /// and yields an empty string.
	    /// </summary>
	    public String getConfigFileValues(MyLinks oMyLinksClass, String sLocation, bool lRegistered) {
	        String sFile;
	        Stream oData;
	        String sFoldersInfo = "";
	    
		if (sLocation.EndsWith("\\")) {
	            sFile = sLocation + sMYLINKSCFG;
	        } else {
	            sFile = sLocation + "\\" + sMYLINKSCFG;
	        }

	        try {
	            oData = File.OpenRead(sFile);
	        try {
			sFoldersInfo = parseConfigFile(oMyLinksClass,oData,lRegistered);
	        }
	        finally {
	            oData.Close();
	            oData = null;
	        }
	        } catch (IOException ex) {
	                Console.WriteLine("error occured: " + ex.Message);
	        }
		
		return sFoldersInfo;
	    }

		/// <summary>
		/// Each register element's name and code are checked with Reg, and a later element
		/// overwrites an earlier result, so the last one decides. Malformed XML stops the reading
		/// and returns the result reached so far.
		/// </summary>
		private bool parseRegFile(Stream oStream) {
	    	String sCode = "";
	    	XmlTextReader oReader;
	    	Reg oReg;
	    	bool lAppRegistered = false;
	    
	    	try {
	    	oReader = new XmlTextReader(oStream);
	    	// With a null resolver the reader does not fetch external DTDs or entities.
	    	oReader.XmlResolver = null;
	    	
	    	while (oReader.Read()) {
	    		XmlNodeType nType = oReader.NodeType;
	    		
	    		// Only handle elements;
	    		if (nType != XmlNodeType.Element)
	    			continue;

    			// Handle Reg Element
		    	if (oReader.Name.Equals(sREGISTERELEMENT)) {
		    		oReader.MoveToAttribute(sCODEATT);
		    		sCode=oReader.Value;
		    		oReader.MoveToAttribute(sNAMEATT);
					oReg = new Reg();
		    		lAppRegistered=oReg.checkCodes(oReader.Value, sCode);
				}
			}
	        } catch (XmlException ex) {
	                Console.WriteLine("error occured: " + ex.Message);
	        }
	        return lAppRegistered;		    
		}

	    /// <summary>
	    /// nCount counts every folder element, kept or not, so an unregistered run keeps only the
	    /// first five; for example, folders a to g yield "a=p1;b=p2;c=p3;d=p4;e=p5".
	    /// </summary>
	    private String parseConfigFile(MyLinks oMyLinksClass,Stream oStream, bool lRegistered) {
	    	String sFolders = "";
	    	
	    try {
	    	XmlTextReader oReader;
	    	String sFolderId, sFolderPath;
	    	int nCount=0;

	    	oReader = new XmlTextReader(oStream);
	    	oReader.XmlResolver = null;
	    	
	    	while (oReader.Read()) {
	    		XmlNodeType nType = oReader.NodeType;
	    		
	    		// Only handle elements;
	    		if (nType != XmlNodeType.Element)
	    			continue;

    			// Handle MyLinks Element
		    	if (oReader.Name.Equals(sMYLINKSELEMENT)) {
		    		oReader.MoveToAttribute(sTITLEATT);
		    		oMyLinksClass.setTitle(oReader.Value);
		    		oReader.MoveToAttribute(sSUBTITLEATT);
					oMyLinksClass.setSubtitle(oReader.Value);
				}

    			// Handle Folder Element
		    	if (oReader.Name.Equals(sFOLDERELEMENT)) {
		    		oReader.MoveToAttribute(sIDATT);
		    		sFolderId=oReader.Value;
		    		oReader.MoveToAttribute(sPATHATT);
		    		sFolderPath=oReader.Value;
					if (lRegistered) {
				    		sFolders=appendDelimitedList(sFolders,sFolderId + "=" + sFolderPath,";");
				    } else {
					    if (nCount<5) {
					    		sFolders=appendDelimitedList(sFolders,sFolderId + "=" + sFolderPath,";");
					    }
					}
					nCount++;
				}
	        }
	        } catch (XmlException ex) {
	                Console.WriteLine("error occured: " + ex.Message);
	        }
		return sFolders;
	    }

	    /// <summary>
	    /// An empty list is taken to hold no item yet, so the first item goes in without a leading
	    /// delimiter: "" plus "x" gives "x", then adding "y" gives "x;y".
	    /// </summary>
	    private String appendDelimitedList(String sString,String sNew,String sDelim) {
		if (sString.Equals("")) {
		    	return sNew;
		} else {
		    return sString + sDelim + sNew;
		}
	    }

	    private bool checkFileExists(String sPath) {
	        if (System.IO.File.Exists(sPath)) {
	            return true;
	        } else {
	            return false;
	        }
	    }

    	/// <summary>
    	/// Returns false when the file is absent or cannot be opened, and otherwise returns the
    	/// result of parsing it.
    	/// </summary>
    	public bool checkRegFile(String sLocation) {
	        String sFile;
	        
	        if (sLocation.EndsWith("\\")) {
	            sFile = sLocation + sREGCFG;
	        } else {
	            sFile = sLocation + "\\" + sREGCFG;
	        }
	        
	        if (checkFileExists(sFile)) {
		        try {
		            Stream oData = File.OpenRead(sFile);
		        try {
				return parseRegFile(oData);
		        }
		        finally {
		            oData.Close();
		            oData = null;
		        }
		        } catch (IOException ex) {
		                Console.WriteLine("error occured: " + ex.Message);
		                return false;
		        }
			} else {
				return false;
			}
		}

		/// <summary>
		/// Each entry is the full path, the name without its last extension, and the extension,
		/// separated by '|'. When unregistered, only the first four files that GetFiles returns are
		/// kept.
		/// </summary>
		public String getFiles(String sPath, bool lRegistered) {
        	DirectoryInfo oDirectory = new DirectoryInfo(sPath);

        	FileInfo[] oFiles;
        	String sFiles = "";
        	int nCount = 0;

	        oFiles = oDirectory.GetFiles("*.*");
	        foreach (FileInfo myFile in oFiles) {
				if (lRegistered) {
		        		sFiles=appendDelimitedList(sFiles,myFile.FullName + "|" + getShortName(myFile.Name) + "|" + myFile.Extension,";");
			        } else {
				        if (nCount<4) {
			        		sFiles=appendDelimitedList(sFiles,myFile.FullName + "|" + getShortName(myFile.Name) + "|" + myFile.Extension,";");
				        }
			        }
				nCount++;
			}
			return sFiles;

		}

		/// <summary>
		/// Uses the same shape as getFiles, with the literal ".***" in the third field where a file
		/// would carry its extension, and the same four-entry limit when unregistered.
		/// </summary>
		public String getFolders(String sPath, bool lRegistered) {
        	DirectoryInfo oDirectory = new DirectoryInfo(sPath);
        	DirectoryInfo[] oFolders;
        	String sFolders = "";
        	int nCount = 0;

			oFolders = oDirectory.GetDirectories("*.*");
			foreach (DirectoryInfo myFolder in oFolders) {
				if (lRegistered) {
		            sFolders=appendDelimitedList(sFolders,myFolder.FullName + "|" + myFolder.Name + "|.***",";");
				} else {
				        if (nCount<4) {
                                sFolders=appendDelimitedList(sFolders,myFolder.FullName + "|" + myFolder.Name + "|.***",";");
				        }
				}
		        nCount++;
			}
			return sFolders;
		}

		/// <summary>
		/// Splits on '.' and rejoins all but the last part, so "a.b.txt" becomes "a.b" and a name
		/// with no dot comes back unchanged; ".cfg" splits into "" and "cfg" and returns "".
		/// </summary>
		private String getShortName(String sFilePath) {
        
			String sFileParts;
			String[] sArray;
        
			sArray=sFilePath.Split(".".ToCharArray());
			if (sArray.Length == 1) {
				return sFilePath;
			}
			sFileParts="";
			for (int nCount=0;nCount < sArray.Length-1;nCount++) {
				sFileParts=appendDelimitedList(sFileParts,sArray[nCount],".");
			}
			return sFileParts;
		}

    }
}
