/*
 * Derives a registration code from a name and a fixed application code and compares it with a
 * stored code. The name and the application code each pass through three mutations, and
 * appNameMutation then combines them. The later steps parse each character as a single digit.
 */
using System;

namespace MyLinksActiveX {
     public class Reg {

        private static String sAPPCODE = "MYLS";

        public Reg() {
        }

        public bool checkCodes(String sName, String sCode) {
        
        	if (makeRegCode(sName, sAPPCODE).Equals(sCode)) {
        		return true;
        	} else {
        		return false;
        	}
	}

	public String makeRegCode(String sName, String sAppCode) {
        	String sNameReg;
		sNameReg = firstMutation(sName);
		sNameReg = secondMutation(sNameReg);
		sNameReg = thirdMutation(sNameReg);

		String sAppReg;
		sAppReg = firstMutation(sAppCode);
		sAppReg = secondMutation(sAppReg);
		sAppReg = thirdMutation(sAppReg);

		return appNameMutation(sNameReg, sAppReg);
	}
	
	private String firstMutation(String sString) {
		int nCount;
		char[] cArray;
		String sString2;
		
		cArray=sString.ToCharArray();
		sString2 = "";
		// The loop stops before index 0, so the first character is dropped: "abc" becomes "CB",
		// and an empty or one-character string gives "".
		for (nCount = sString.Length-1; nCount > 0; nCount--) {
			sString2 = sString2 + cArray[nCount];
		}
		return sString2.ToUpper();
	}
	
	private String secondMutation(String sString) {
		String sString2 = "";
		int nCount;
		char[] cArray;
		
		cArray=sString.ToCharArray();
		for (nCount = 0; nCount < sString.Length; nCount++) {
			sString2 = sString2 + cArray[nCount].GetHashCode();
		}
		return sString2;
	}

	private String thirdMutation(String sString) {
		int nCount;
		char[] cArray;
		String sString2 = "";
		
		cArray = sString.ToCharArray();
		// Only int.Parse a string!
		for (nCount=0; nCount < cArray.Length-1; nCount++) {
			// Each adjacent digit pair is summed and multiplied by its position, so "123" gives
			// (1+2)*0 then (2+3)*1, that is "05"; the first term is always 0.
			sString2=sString2 + ((int.Parse(""+cArray[nCount])+int.Parse(""+cArray[nCount+1]))*nCount);
		}
		return sString2;	
	}

	private String appNameMutation(String sString, String sAppCode) {
		int nCount1, nCount2;
		char[] cArray1;
		char[] cArray2;
		String sString2 = "";
		
		cArray1=sString.ToCharArray();
		cArray2=sAppCode.ToCharArray();
		
		// Every digit is raised by the sum of the application digits and then multiplied by its
		// own index.
		for (nCount1 = 0; nCount1 < cArray1.Length; nCount1++) {
			int nNum = int.Parse(""+cArray1[nCount1]);
			for (nCount2=0; nCount2 < cArray2.Length; nCount2++) {
				nNum=nNum+int.Parse(""+cArray2[nCount2]);
			}
			sString2=sString2+(nNum*nCount1);
		}
		return sString2;
	}
   
    }
}
