/*
 * Generates, encodes and checks 35-character license keys and the 15-character machine serial
 * numbers they are bound to. A client calls CreateSerialNumber, which reads a MAC address or
 * volume serial through WMI, scrambles it and tags it with bind-type and product characters.
 * CreateLicenseKey later takes that serial back, recovers its 12 binding characters and scatters
 * them over fixed key positions, together with license-type, bind-type and product marks and a
 * hex-encoded issue date, period and balance. GetLicenseInfo reverses that layout, and
 * EvaluateLicense strips the dashes added by GetFormattedLicenseKey, decodes the key, checks
 * product and machine binding and, for time-based keys, counts days since issue and writes a new
 * balance back into the key. Type and binding are recognized by which character set a key position
 * falls in, so those sets and the per-type numeric offsets must stay identical on the encoding and
 * decoding paths.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Security;
using System.Security.Cryptography;
using System.Management;


namespace ICClasses
{
    public class icLicense
    {
        /// <summary>
        /// Returns the VolumeSerialNumber of the first logical disk that reports a non-empty one,
        /// or an empty string when none does; Convert.ToString turns a missing (null) property into
        /// an empty string, so the loop moves on to the next disk.
        /// </summary>
        public static string GetHardDiskID()
        {

            ManagementClass oClass = new ManagementClass("Win32_LogicalDisk");
            ManagementObjectCollection oCollection = oClass.GetInstances();
            string strHardDiskID = string.Empty;
            foreach (ManagementObject oObject in oCollection)
            {
                strHardDiskID = Convert.ToString(oObject["VolumeSerialNumber"]);
                if (!string.IsNullOrEmpty(strHardDiskID))
                {
                    return strHardDiskID;
                }
            }
            return strHardDiskID;
        }

        /// <summary>
        /// Returns the MacAddress of the first adapter configuration that has one, or an empty
        /// string; an adapter without an address yields a null property whose ToString throws, and
        /// the empty catch lets the loop continue with the next adapter.
        /// </summary>
        public static string GetMACAddress()
        {

            ManagementClass oClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection oCollection = oClass.GetInstances();
            string macAddress = string.Empty;
            foreach (ManagementObject oObject in oCollection)
            {
                try
                {
                    macAddress = oObject["MacAddress"].ToString();
                }
                catch(Exception)
                {
                }
                if (!string.IsNullOrEmpty(macAddress))
                {
                    return macAddress;
                }
            }
            return macAddress;
        }

        /// <summary>
        /// Four license-type character sets; a key stores its type as any character from the
        /// matching set, and no character belongs to two sets, so one character is enough to
        /// identify the type.
        /// </summary>
        static string _strEvalType = "EA73";
        static string _strTimeEvalType = "2C59";
        static string _strPermanentType = "04BF";
        static string _strTimePermType = "168D";

        /// <summary>
        /// Three binding character sets, also sharing no character, used the same way for the bind
        /// type at key positions 0 and 17 and at serial positions 6 and 13.
        /// </summary>
        static string _strNotBound = "029DB";
        static string _strHDDSerial = "A3845";
        static string _strMACAdd = "617CFE";

        /// <summary>
        /// Shared counter advanced by every GetKeyCharacter call, so successive picks from the same
        /// set tend to land on different members.
        /// </summary>
        static int _nSequence = 4637;

        /// <summary>
        /// Decodes the license type from positions 7, 22 and 33: the first character picks a type
        /// and the other two must belong to the same set. Returns -1 for a key that is not 35
        /// characters, and 0 when the three disagree or the first fits no set.
        /// </summary>
        private static int GetLicenseType(string strLicenseKey)
        {
            if (strLicenseKey.Length != 35)
            {
                return -1;
            }
            char chLicType1 = strLicenseKey[7];
            char chLicType2 = strLicenseKey[22];
            char chLicType3 = strLicenseKey[33];

            int type1 = GetCharLicenseType(chLicType1);
            switch (type1)
            {
                case 1:
                    if (CheckKeyType(chLicType2, _strPermanentType)
                         && CheckKeyType(chLicType3, _strPermanentType))
                    {
                        return 1;
                    }
                    break;
                case 2:
                    if (CheckKeyType(chLicType2, _strTimePermType)
                         && CheckKeyType(chLicType3, _strTimePermType))
                    {
                        return 2;
                    }
                    break;
                case 3:
                    if (CheckKeyType(chLicType2, _strEvalType)
                        && CheckKeyType(chLicType3, _strEvalType))
                    {
                        return 3;
                    }
                    break;
                case 4:
                    if (CheckKeyType(chLicType2, _strTimeEvalType)
                        && CheckKeyType(chLicType3, _strTimeEvalType))
                    {
                        return 4;
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Set-membership test: true when chType is one of the characters of strKeyType. Every
        /// decoder in this class relies on it.
        /// </summary>
        private static bool CheckKeyType(char chType, string strKeyType)
        {
            int ct = strKeyType.Length;
            for (int i = 0; i < ct; i++)
            {
                if (chType == strKeyType[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps one character to the license type whose set holds it, or 0 if none; because the
        /// sets are disjoint, the order of the checks does not change the answer.
        /// </summary>
        private static int GetCharLicenseType(char chType)
        {
            if (CheckKeyType(chType, _strPermanentType))
            {
                return 1;
            }
            if (CheckKeyType(chType, _strTimePermType))
            {
                return 2;
            }
            if (CheckKeyType(chType, _strEvalType))
            {
                return 3;
            }
            if (CheckKeyType(chType, _strTimeEvalType))
            {
                return 4;
            }
            return 0;
        }

        /// <summary>
        /// Same as GetCharLicenseType but for the binding sets: 1 not bound, 2 MAC address, 3 disk
        /// serial, 0 otherwise.
        /// </summary>
        private static int GetCharBoundTo(char chType)
        {
            if (CheckKeyType(chType, _strNotBound))
            {
                return 1;
            }
            if (CheckKeyType(chType, _strMACAdd))
            {
                return 2;
            }
            if (CheckKeyType(chType, _strHDDSerial))
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Decodes binding from positions 0 and 17, which must fall in the same set; returns -1 for
        /// a wrong length and 0 on a mismatch.
        /// </summary>
        private static int GetLicenseBoundTo(string strLicenseKey)
        {
            if (strLicenseKey.Length != 35)
            {
                return -1;
            }
            char chLicType1 = strLicenseKey[0];
            char chLicType2 = strLicenseKey[17];

            switch(GetCharBoundTo(chLicType1))
            {
                case 1:
                    if (CheckKeyType(chLicType2, _strNotBound))
                    {
                        return 1;
                    }
                    break;
                case 2:
                    if (CheckKeyType(chLicType2, _strMACAdd))
                    {
                        return 2;
                    }
                    break;
                case 3:
                    if (CheckKeyType(chLicType2, _strHDDSerial))
                    {
                        return 3;
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }
        
        /// <summary>
        /// Product code 1 to 5 from the single character at position 29, the inverse of
        /// GetProductKeyCharacter; returns -1 for a wrong length and 0 for an unknown character.
        /// </summary>
        private static int GetLicensedProduct(string strLicenseKey)
        {
            if (strLicenseKey.Length != 35)
            {
                return -1;
            }
            char chType = strLicenseKey[29];
            switch (chType)
            {
                case 'E':
                    return 1;
                case 'C':
                    return 2;
                case '8':
                    return 3;
                case '6':
                    return 4;
                case '7':
                    return 5;
                default:
                    break;
            }
            return 0;
        }


        /// <summary>
        /// Builds the numeric part of a key: 7 hex digits of issue date, 4 of period and 4 of
        /// balance, each shifted by an offset so the stored digits are not the raw values, followed
        /// by the extra buffer below. CreateLicenseKey reads only the first 17 characters of the
        /// result.
        /// </summary>
        private static string GetTimeBasedDateString(int nEvalDays, int lictype, int bindtype)
        {
            // The period is clamped to 1..999, with zero or negative meaning 30. The largest sum,
            // 3102 + 999 = 4101 (hex 1005), still fits in four hex digits.
            if (nEvalDays <= 0)
            {
                nEvalDays = 30;
            }
            if (nEvalDays > 999)
            {
                nEvalDays = 999;
            }
            // Year offset per license type, 602 for an unknown type; GetLicenseInfo subtracts the
            // same numbers, so both tables must change together.
            int nDays = 602;
            switch (lictype)
            {
                case 1:   // permanent
                    nDays = 759;
                    break;
                case 2:   // time - permanent
                    nDays = 1903;
                    break;
                case 3:   // evaluation
                    nDays = 815;
                    break;
                case 4:   // time - evaluation
                    nDays = 1298;
                    break;
                default:
                    break;
            }
            
            // Period and balance offsets per bind type, repeated in GetLicenseInfo and
            // UpdateEvalInfo. The binding decoder never returns 4, but that case is kept identical
            // in all three places.
            int nEvalPeriod = 98;
            int nEvalBalance = 1307;
            switch(bindtype)
            {
                case 1:
                    nEvalPeriod = 493;
                    nEvalBalance = 3102;
                    break;
                case 2:
                    nEvalPeriod = 2043;
                    nEvalBalance = 1832;
                    break;
                case 3:
                    nEvalPeriod = 1357;
                    nEvalBalance = 934;
                    break;
                case 4:
                    nEvalPeriod = 1832;
                    nEvalBalance = 739;
                    break;
                default:
                    break;
            }

            // Both fields start from the same day count, so a new key carries a balance equal to
            // its full period.
            int nTrueEvalDays = nEvalPeriod + nEvalDays;
            int nTrueEvalBalance = nEvalBalance + nEvalDays;

            DateTime dtCurrent = System.DateTime.Now.Date;
            int nToday = dtCurrent.Year;
            int nDay = dtCurrent.DayOfYear;
            // The date packs years since 2009 plus the type offset into the thousands and the day
            // of year into the last three decimal digits. Example: permanent (759), five years
            // after the base, day 100 gives (5 + 759) * 1000 + 100 = 764100, which is hex BA8C4,
            // padded to 00BA8C4.
            int ncdays = (nToday - 2009) + nDays;
            ncdays *= 1000;
            ncdays += nDay;
            string strDate = ncdays.ToString("x");
            strDate = strDate.PadLeft(7,'0');
            strDate = strDate.ToUpper();

            // Example: MAC binding (2043) with 30 days gives 2073, which is hex 819, padded to
            // 0819. The balance gives 1832 + 30 = 1862, which is hex 0746.
            string strEvalPeriod = nTrueEvalDays.ToString("x");
            strEvalPeriod = strEvalPeriod.PadLeft( 4 , '0' );
            strEvalPeriod = strEvalPeriod.ToUpper();

            string strEvalBalance = nTrueEvalBalance.ToString("x");
            strEvalBalance = strEvalBalance.PadLeft( 4 , '0' );
            strEvalBalance = strEvalBalance.ToUpper();

            string strDateCode = strDate + strEvalPeriod + strEvalBalance;
            // Takes at most two digits from the second half of a Guid's string form into a 50-slot
            // buffer. The first two slots become the filler characters at key positions 20 and 6,
            // which no decoder reads.
            char [] arrExtra = new char[50];
            Guid guid = new Guid();
            string strTest = guid.ToString();
            int len = strTest.Length;
            int ix = 0;
            for (int i = len / 2; i < len; i++)
            {
                char ch = strTest[i];
                if (Char.IsDigit(ch))
                {
                    arrExtra[ix] = ch;
                    ix++;
                    if (ix > 1)
                    {
                        break;
                    }
                }
            }
            string strTemp = new string(arrExtra);
            strTemp = strTemp.PadLeft(2, 'E');

            strDateCode += strTemp;

            return strDateCode;
        }

        /// <summary>
        /// Picks one character of a set by (counter + current millisecond) mod set length. Example:
        /// the counter becomes 4638 and the millisecond is 250, so 4888 mod 4 = 0 selects the first
        /// character. The short sleep lets the millisecond move between consecutive picks.
        /// </summary>
        private static char GetKeyCharacter(string strKeyString)
        {
            System.Threading.Thread.Sleep(9);
            DateTime dtCurrent = System.DateTime.Now;
            _nSequence++;
            int nSecond = _nSequence + dtCurrent.Millisecond;
            int ksLen = strKeyString.Length;

            int index = nSecond % ksLen;
            char cKey = strKeyString[index];
            return cKey;
        }
        /// <summary>
        /// Encodes a license type as a character from its set; an unknown type gives '0'.
        /// </summary>
        private static char GetLicenseTypeKeyCharacter(int licType)
        {
            switch (licType)
            {
                case 1:
                    return GetKeyCharacter( _strPermanentType);
                case 2:
                    return GetKeyCharacter( _strTimePermType);
                case 3:
                    return GetKeyCharacter( _strEvalType);
                case 4:
                    return GetKeyCharacter( _strTimeEvalType );
                default:
                    break;
            }
            return '0';
        }

        /// <summary>
        /// Encodes a bind type as a character from its set; an unknown type gives '0'.
        /// </summary>
        private static char GetBindTypeKeyCharacter(int bindType)
        {
            switch (bindType)
            {
                case 1:
                    return GetKeyCharacter( _strNotBound );
                case 2:
                    return GetKeyCharacter( _strMACAdd );
                case 3:
                    return GetKeyCharacter( _strHDDSerial );
                default:
                    break;
            }
            return '0';
        }

        /// <summary>
        /// Maps product code 1 to 5 to its fixed character, mirrored by GetLicensedProduct; an
        /// unknown code gives '0'.
        /// </summary>
        private static char GetProductKeyCharacter(int prodType)
        {
            switch (prodType)
            {
                case 1:
                    return 'E';
                case 2:
                    return 'C';
                case 3:
                    return '8';
                case 4:
                    return '6';
                case 5:
                    return '7';
                default:
                    break;
            }
            return '0';
        }

        /// <summary>
        /// Yields the 12 binding characters placed in the key: a generated string for unbound
        /// licenses, otherwise the characters recovered from the client's serial number.
        /// </summary>
        private static string GetBindingString(int bindType, string strSerial )
        {
            if (bindType == 1)
            {
                return GetEncryptedString();
            }
            else
            {
                return GetEncryptedStringFromSerial(strSerial);
            }
        }

        /// <summary>
        /// Fills up to 12 letters or digits from the second half of a Guid string into a 15-slot
        /// buffer and returns the whole buffer; callers read only its first 12 characters.
        /// </summary>
        private static string GetEncryptedString()
        {
            char [] arrBuffer = new char[15];
                
            Guid guid = new Guid();
            string strTest = guid.ToString();
            int len = strTest.Length;
            int ix = 0;
            for (int i = len / 2; i < len; i++)
            {
                char ch = strTest[i];
                if (Char.IsLetterOrDigit(ch))
                {
                    arrBuffer[ix] = ch;
                    ix++;
                    if (ix > 11)
                    {
                        break;
                    }
                }
            }
            string strResult = new string(arrBuffer);
            strResult.PadLeft(12, 'B');
            return strResult;
        }

        /// <summary>
        /// Undoes the scatter in CreateSerialNumber: serial positions 8, 2, 9, 14, 7, 4, 12, 10, 3,
        /// 0, 1 and 5 hold binding characters 0 through 11, while positions 6, 11 and 13 hold
        /// bind-type and product marks and are skipped. A serial of any other length falls back to
        /// a generated string.
        /// </summary>
        private static string GetEncryptedStringFromSerial(string strSerial)
        {
            if (strSerial.Length != 15)
            {
                return GetEncryptedString();
            }
            char[] arrBuffer = new char[12];
            arrBuffer[0] = strSerial[8];
            arrBuffer[1] = strSerial[2];
            arrBuffer[2] = strSerial[9];
            arrBuffer[3] = strSerial[14];
            arrBuffer[4] = strSerial[7];
            arrBuffer[5] = strSerial[4];
            arrBuffer[6] = strSerial[12];
            arrBuffer[7] = strSerial[10];
            arrBuffer[8] = strSerial[3];
            arrBuffer[9] = strSerial[0];
            arrBuffer[10] = strSerial[1];
            arrBuffer[11] = strSerial[5];
            return new string(arrBuffer);
        }

        /// <summary>
        /// Builds the 15-character serial a client sends when requesting a key. It prefers the MAC
        /// address (bind type 2), then the disk serial (3), then a generated string (1). The 12
        /// binding characters are scattered in a fixed order, and the bind type at positions 6 and
        /// 13 and the product at 11 fill the remaining slots.
        /// </summary>
        public static string CreateSerialNumber(int prodType)
        {
            int nBindType = 2; // MAC-Address

            string mcAddr = GetUnformattedMACAddress();
            if (mcAddr.Length <= 0)
            {
                mcAddr = GetUnformattedHDDAddress();
                if (mcAddr.Length <= 0)
                {
                    nBindType = 1; // No bind
                    mcAddr = GetEncryptedString();
                }
                else
                {
                    nBindType = 3; // HDD
                    mcAddr.PadRight(12, 'D');
                }
            }
            
            char[] chKey = new char[15];
            // Each source supplies at least 12 characters here: the MAC form has 12, the disk form
            // is 8 characters filled with E up to 12, and the generated buffer has 15.
            chKey[8] = mcAddr[0];
            chKey[2] = mcAddr[1];
            chKey[9] = mcAddr[2];
            chKey[14] = mcAddr[3];
            chKey[7] = mcAddr[4];
            chKey[4] = mcAddr[5];
            chKey[12] = mcAddr[6];
            chKey[10] = mcAddr[7];
            chKey[3] = mcAddr[8];
            chKey[0] = mcAddr[9];
            chKey[1] = mcAddr[10];
            chKey[5] = mcAddr[11];

            chKey[6] = GetBindTypeKeyCharacter(nBindType);
            chKey[11] = GetProductKeyCharacter(prodType);
            chKey[13] = GetBindTypeKeyCharacter(nBindType);
            return new string(chKey);
        }

        /// <summary>
        /// Turns the 17-character WMI MAC form (six pairs joined by colons) into its 12 bare hex
        /// characters. Any other length, or no adapter at all, gives an empty string, which callers
        /// treat as not available.
        /// </summary>
        private static string GetUnformattedMACAddress()
        {
            string strMacAddr = "";
            string mcAddr = GetMACAddress();
            if (mcAddr.Length <= 0)
            {
                return strMacAddr;
            }
            if (mcAddr.Length != 17)
            {
                return strMacAddr;
            }

            int nLen = mcAddr.Length;
            char[] arrNewAddr = mcAddr.ToCharArray();
            char[] arrMacAddr = new char[12];
            int nIx = 0;
            for (int i = 0; i < nLen; i++)
            {
                if (arrNewAddr[i] != ':')
                {
                    arrMacAddr[nIx] = arrNewAddr[i];
                    nIx++;
                }
                if (nIx > 11)
                {
                    break;
                }
            }
            strMacAddr = new string(arrMacAddr);
            strMacAddr.PadRight(12, 'C');
            return strMacAddr;
        }

        /// <summary>
        /// Accepts only an 8-character volume serial, copies it into a 12-slot buffer and replaces
        /// the unused slots with E. Example: 1A2B3C4D becomes 1A2B3C4DEEEE. Any other length gives
        /// an empty string.
        /// </summary>
        private static string GetUnformattedHDDAddress()
        {
            string strMacAddr = "";
            string mcAddr = GetHardDiskID();
            if (mcAddr.Length <= 0)
            {
                return strMacAddr;
            }
            if (mcAddr.Length != 8)
            {
                return strMacAddr;
            }

            int nLen = mcAddr.Length;
            char[] arrNewAddr = mcAddr.ToCharArray();
            char[] arrMacAddr = new char[12];
            int nIx = 0;
            for (int i = 0; i < nLen; i++)
            {
                if (arrNewAddr[i] != '-')
                {
                    arrMacAddr[nIx] = arrNewAddr[i];
                    nIx++;
                }
                if (nIx > 7)
                {
                    break;
                }
            }
            strMacAddr = new string(arrMacAddr);
            strMacAddr = strMacAddr.Replace('\0','E');
            strMacAddr.PadRight(12, 'E');
            return strMacAddr;
        }


        /// <summary>
        /// Same as CreateLicenseKey, with dashes inserted for display.
        /// </summary>
        public static string CreateFormattedLicenseKey(int prodType, int licType, int bindType, int evalPeriod, string strSys)
        {
            string strKey = CreateLicenseKey(prodType, licType, bindType, evalPeriod, strSys);
            return GetFormattedLicenseKey( strKey );
        }

        /// <summary>
        /// Assembles the 35-character key from one-character type, binding and product marks plus
        /// scattered numeric and binding fields. strSys is the serial from CreateSerialNumber; its
        /// binding characters are recovered and moved to new positions.
        /// </summary>
        public static string CreateLicenseKey(int prodType, int licType, int bindType, int evalPeriod, string strSys)
        {
            char[] chKey = new char[35];

            // The license type is written three times and the binding twice, each with a fresh
            // pick from its set. GetLicenseInfo rejects the key unless all copies fall in the same
            // set.
            chKey[7] = GetLicenseTypeKeyCharacter(licType);
            chKey[22] = GetLicenseTypeKeyCharacter(licType);
            chKey[33] = GetLicenseTypeKeyCharacter(licType);

            chKey[0] = GetBindTypeKeyCharacter(bindType);
            chKey[17] = GetBindTypeKeyCharacter(bindType);

            chKey[29] = GetProductKeyCharacter(prodType);

            string strDateString = GetTimeBasedDateString(evalPeriod, licType, bindType);
            // Positions are fixed: date digits go to 26, 19, 5, 12, 9, 2 and 34, period to 21, 10,
            // 4 and 31, balance to 15, 24, 14 and 27, and fillers to 20 and 6. GetLicenseInfo and
            // UpdateEvalInfo read and write the same positions.
            strDateString = strDateString.PadLeft(15, 'E');
            char[] chDateString = strDateString.ToCharArray();
            chKey[26] = chDateString[0];
            chKey[19] = chDateString[1];
            chKey[5] = chDateString[2];
            chKey[12] = chDateString[3];
            chKey[9] = chDateString[4];
            chKey[2] = chDateString[5];
            chKey[34] = chDateString[6];
            chKey[21] = chDateString[7];
            chKey[10] = chDateString[8];
            chKey[4] = chDateString[9];
            chKey[31] = chDateString[10];
            chKey[15] = chDateString[11];
            chKey[24] = chDateString[12];
            chKey[14] = chDateString[13];
            chKey[27] = chDateString[14];
            chKey[20] = chDateString[15];
            chKey[6] = chDateString[16];

            // The binding characters fill the last twelve free slots; together with the six marks
            // and the 17 numeric characters, all 35 positions are set.
            string strSystem = GetBindingString(bindType, strSys);
            chKey[18] = strSystem[0];
            chKey[3] = strSystem[1];
            chKey[30] = strSystem[2];
            chKey[8] = strSystem[3];
            chKey[28] = strSystem[4];
            chKey[1] = strSystem[5];
            chKey[23] = strSystem[6];
            chKey[13] = strSystem[7];
            chKey[32] = strSystem[8];
            chKey[11] = strSystem[9];
            chKey[25] = strSystem[10];
            chKey[16] = strSystem[11];
            
            return new string(chKey);
            }


        /// <summary>
        /// Parses hex digits written without a prefix; any string that cannot be parsed decodes as
        /// 0 instead of throwing.
        /// </summary>
        public static int HexStringToInt(string strIn)
        {
            int intTest = 0;
            try
            {
                intTest = Int32.Parse(strIn, NumberStyles.AllowHexSpecifier);
            }
            catch (Exception)
            {
                return 0;
            }
            return intTest;
        }

        /// <summary>
        /// Decodes a bare 35-character key into its fields. Returns false for a wrong length or
        /// when type, binding or product fails to decode; the out values set after those checks
        /// come from reversing the encoding in CreateLicenseKey.
        /// </summary>
        public static bool GetLicenseInfo( string strLicKey,
                                    ref int prodType,
                                    ref int licType,
                                    ref int bindType,
                                    ref DateTime licDate,
                                    ref int evalPeriod,
                                    ref int evalBalance,
                                    ref string strSys)
        {
            if (strLicKey.Length != 35)
            {
                return false;
            }
            licType = GetLicenseType(strLicKey);
            bindType = GetLicenseBoundTo(strLicKey);
            prodType = GetLicensedProduct(strLicKey);
            if ((licType <= 0) || (licType > 4))
            {
                return false;
            }
            if ((bindType <= 0) || (bindType > 3))
            {
                return false;
            }
            if ((prodType <= 0) || (prodType > 5))
            {
                return false;
            }

            char [] chTemp = strLicKey.ToCharArray();
            char [] chDate = new char[7];
            char [] chEval = new char[4];
            char [] chBalance = new char[4];

            // These offsets must equal the ones in GetTimeBasedDateString, or the decoded date and
            // day counts shift.
            int nDays = 602;
            switch (licType)
            {
                case 1:   // permanent
                    nDays = 759;
                    break;
                case 2:   // time - permanent
                    nDays = 1903;
                    break;
                case 3:   // evaluation
                    nDays = 815;
                    break;
                case 4:   // time - evaluation
                    nDays = 1298;
                    break;
                default:
                    break;
            }
            
            int nEvalPeriod = 98;
            int nEvalBalance = 1307;
            switch (bindType)
            {
                case 1:
                    nEvalPeriod = 493;
                    nEvalBalance = 3102;
                    break;
                case 2:
                    nEvalPeriod = 2043;
                    nEvalBalance = 1832;
                    break;
                case 3:
                    nEvalPeriod = 1357;
                    nEvalBalance = 934;
                    break;
                case 4:
                    nEvalPeriod = 1832;
                    nEvalBalance = 739;
                    break;
                default:
                    break;
            }

            chDate[0] = chTemp[26];
            chDate[1] = chTemp[19];
            chDate[2] = chTemp[5];
            chDate[3] = chTemp[12];
            chDate[4] = chTemp[9];
            chDate[5] = chTemp[2];
            chDate[6] = chTemp[34];
            string strDate = new string( chDate );
            // Continuing the example, 00BA8C4 is 764100, which splits into 764 and day 100. Then
            // 764 - 759 + 2009 is the issue year, and the first of January plus 99 days is day
            // 100; the day is decremented because AddDays counts from the first of January itself.
            int ncdays =  HexStringToInt( strDate );
            int nAct = ncdays / 1000;			// Year
            int nDay = ncdays % 1000;			// Day
            nDay--;
            nAct -= nDays;
            nAct += 2009;

            
            DateTime dtStart = new DateTime( nAct , 1, 1);
            DateTime dtLicense = dtStart.AddDays(nDay);
            licDate = dtLicense;


            chEval[0] = chTemp[21];
            chEval[1] = chTemp[10];
            chEval[2] = chTemp[4];
            chEval[3] = chTemp[31];
            string strEvalPeriod = new string( chEval );
            // Example: 0819 is 2073, and subtracting the MAC offset 2043 gives 30 days.
            int nEval = HexStringToInt( strEvalPeriod );
            nEval -= nEvalPeriod;
            evalPeriod = nEval;

            chBalance[0] = chTemp[15];
            chBalance[1] = chTemp[24];
            chBalance[2] = chTemp[14];
            chBalance[3] = chTemp[27];
            string strBalance = new string( chBalance );
            // The balance decodes the same way: 0746 is 1862, and subtracting 1832 gives 30.
            int nBalance = HexStringToInt( strBalance );
            nBalance -= nEvalBalance;
            evalBalance = nBalance;

            // Reads the 12 binding characters back in the order CreateLicenseKey wrote them, so
            // strSys equals the binding string the key was made from.
            char [] chSys = new char[12];
            chSys[0] = chTemp[18];
            chSys[1] = chTemp[3];
            chSys[2] = chTemp[30];
            chSys[3] = chTemp[8];
            chSys[4] = chTemp[28];
            chSys[5] = chTemp[1];
            chSys[6] = chTemp[23];
            chSys[7] = chTemp[13];
            chSys[8] = chTemp[32];
            chSys[9] = chTemp[11];
            chSys[10] = chTemp[25];
            chSys[11] = chTemp[16];
            
            strSys = new string( chSys );

            return true;
        }


        /// <summary>
        /// Inserts a dash after every fifth character except the last, turning 35 characters into
        /// seven groups of five, 41 characters in all, for example ABCDE-FGHIJ-...
        /// </summary>
        public static string GetFormattedLicenseKey( string strLicenseKey)
        {
            if (strLicenseKey.Length != 35)
            {
                return "";
            }
            
            char[] chTemp = new char[41];
            int ix = 0;
            for (int i = 0; i < 35; i++)
            {
                chTemp[ix] = strLicenseKey[i];
                ix++;
                int k = (i + 1) % 5;
                if ((k == 0) && (i < 34))
                {
                    chTemp[ix] = '-';
                    ix++;
                }
            }
            return new string(chTemp);
        }

        /// <summary>
        /// Accepts only the 41-character dashed form produced by GetFormattedLicenseKey, with
        /// dashes at 5, 11, 17, 23, 29 and 35, and returns the 35 characters between them; anything
        /// else gives an empty string.
        /// </summary>
        public static string GetUnFormattedLicenseKey( string strLicenseKey)
        {
            if (strLicenseKey.Length != 41)
            {
                return "";
            }

            bool blFormatted;
            blFormatted = strLicenseKey[5] == '-';
            blFormatted = blFormatted && strLicenseKey[11] == '-';
            blFormatted = blFormatted && strLicenseKey[17] == '-';
            blFormatted = blFormatted && strLicenseKey[23] == '-';
            blFormatted = blFormatted && strLicenseKey[29] == '-';
            blFormatted = blFormatted && strLicenseKey[35] == '-';

            if (blFormatted == false)
            {
                return "";
            }

            char[] chTemp = new char[35];
            int ix = 0;
            for (int i = 0; i < 41; i++)
            {
                if (strLicenseKey[i] != '-')
                {
                    chTemp[ix] = strLicenseKey[i];
                    ix++;
                    if (ix > 34)
                    {
                        break;
                    }
                }
            }
            string rsLicenseKey = new string(chTemp);
            if (rsLicenseKey.Length != 35)
            {
                return "";
            }
            return rsLicenseKey;
        }

        /// <summary>
        /// Rewrites the period and balance fields in place for time-based keys (types 2 and 4) and
        /// returns an empty string for any other type. A negative argument leaves its field
        /// unchanged, so a caller passes -1 to update only the other field.
        /// </summary>
        public static string UpdateEvalInfo(string strLicKey, int evalPeriod, int evalBalance)
        {
            if (strLicKey.Length != 35)
            {
                return "";
            }
            int licType = GetLicenseType(strLicKey);
            int bindType = GetLicenseBoundTo(strLicKey);

            switch (licType)
            {
                case 2:
                case 4:
                    {
                        char[] chKey = strLicKey.ToCharArray();
                        // Same per-binding offsets as the encoder; they are needed so the
                        // rewritten digits decode back to the given values.
                        int nEvalPeriod = 98;
                        int nEvalBalance = 1307;
                        switch (bindType)
                        {
                            case 1:
                                nEvalPeriod = 493;
                                nEvalBalance = 3102;
                                break;
                            case 2:
                                nEvalPeriod = 2043;
                                nEvalBalance = 1832;
                                break;
                            case 3:
                                nEvalPeriod = 1357;
                                nEvalBalance = 934;
                                break;
                            case 4:
                                nEvalPeriod = 1832;
                                nEvalBalance = 739;
                                break;
                            default:
                                break;
                        }

                        if (evalPeriod >= 0)
                        {
                            int nTrueEvalDays = nEvalPeriod + evalPeriod;
                            string strEvalPeriod = nTrueEvalDays.ToString("x");
                            strEvalPeriod = strEvalPeriod.PadLeft( 4 , '0' );
                            strEvalPeriod = strEvalPeriod.ToUpper();
                            chKey[21] = strEvalPeriod[0];
                            chKey[10] = strEvalPeriod[1];
                            chKey[4] = strEvalPeriod[2];
                            chKey[31] = strEvalPeriod[3];
                        }

                        if (evalBalance >= 0)
                        {
                            // Example: MAC binding with 12 days left gives 1832 + 12 = 1844, which
                            // is hex 0734, written to positions 15, 24, 14 and 27.
                            int nTrueEvalBalance = evalBalance + nEvalBalance;
                            string strEvalBalance = nTrueEvalBalance.ToString("x");
                            strEvalBalance = strEvalBalance.PadLeft( 4 , '0' );
                            strEvalBalance = strEvalBalance.ToUpper();
                            chKey[15] = strEvalBalance[0];
                            chKey[24] = strEvalBalance[1];
                            chKey[14] = strEvalBalance[2];
                            chKey[27] = strEvalBalance[3];
                        }
                        return new string(chKey);
                    }
                default:
                    return "";
            }
        }

        /// <summary>
        /// Checks a dashed key for product nProduct and returns a negative code with strMessage set
        /// on failure: -11 empty, -10 wrong format, -20 undecodable, -30 product number outside
        /// 1..5, -40 key for another product, -50 binding mismatch. Otherwise it returns the
        /// license type 1 to 4, except that a time-based key may instead return -1, -2 or -3.
        /// </summary>
        public static int EvaluateLicense(int nProduct, ref string strLicKey, ref string strMessage)
        {
            // Product names indexed by product code minus one; they are used only in the mismatch
            // message.
            string [] arrSymbol = 
                     {
                         "iCapture",
                         "iSearch",
                         "iCapture FileNet Connector",
                         "iCapture SharePoint Connector",
                         "iCapture Alfresco Connector"
                    };

            if (strLicKey.Length <= 0)
            {
                strMessage = "No license key found";
                return -11;
            }
            string sKey = GetUnFormattedLicenseKey(strLicKey);
            if (sKey.Length <= 0)
            {
                strMessage = "Invalid license format";
                return -10;
            }

            int prodType = 0;
            int licType = 0;
            int bindType = 0;
            DateTime licDate = new DateTime();
            int evalPeriod = 0;
            int evalBalance = 0;
            string strSys = ""; 

            if (GetLicenseInfo( sKey,
                            ref prodType,
                            ref licType,
                            ref bindType,
                            ref licDate,
                            ref evalPeriod,
                            ref evalBalance,
                            ref strSys) == false)
            {
                strMessage = "Invalid license key";
                return -20;
            }

            // The range of nProduct is checked only on a mismatch, just before nProduct is used as
            // an index.
            if (prodType != nProduct)
            {
                if ((nProduct < 1) || (nProduct > 5))
                {
                    strMessage = "Invalid Product Requested";
                    return -30;
                }
                strMessage = "Invalid " + arrSymbol[nProduct - 1] + " license key";
                return -40;
            }
            // Unbound keys skip the machine check.
            if ((bindType == 2) || (bindType == 3))
            {
                if (EvaluateBinding(bindType, strSys, ref strMessage) == false)
                {
                    return -50;
                }
			}

            // For time-based keys, nRem is the number of whole days since the issue date. Negative
            // gives -1 (clock before issue), more than the period gives -2 (expired), and more
            // than the stored balance gives -3. The checks are exclusive and run in that order.
            int nEvalDays = licType;
            if ((licType == 2) || (licType == 4))
            {
                DateTime dtCurrent = System.DateTime.Now;
                TimeSpan tspan = dtCurrent.Subtract(licDate);
                int nRem = tspan.Days;
                if (nRem < 0)
                {
                    nEvalDays = -1;
                    strMessage = "Cannot proceed. System date might have been tampered";
                }
                else if (nRem > evalPeriod)
                {
                    nEvalDays = -2;
                    strMessage = "License key has expired";
                }
                else if (nRem > evalBalance)
                {
                    nEvalDays = -3;
                    strMessage = "Cannot proceed. System date might have been tampered";
                }
                // Whatever the outcome, the balance field is rewritten to the period minus the
                // elapsed days, and the new dashed key comes back through strLicKey. When that
                // difference is negative, UpdateEvalInfo leaves the old balance in place. Carrying
                // the balance forward depends on the caller keeping the returned key.
                string strCurrKey = UpdateEvalInfo(sKey, -1, evalPeriod - nRem);
                strLicKey = GetFormattedLicenseKey(strCurrKey);
            }
                
            return nEvalDays;
        }

        /// <summary>
        /// Compares the stored binding characters with the current machine, ignoring case: MAC
        /// binding uses all 12, and disk binding uses the first 8 of the stored string. A machine
        /// without a usable MAC or disk serial fails with its own message, and bind types other
        /// than 1, 2 and 3 fail with a generic one.
        /// </summary>
        private static bool EvaluateBinding(int bindType, string strSys, ref string strMessage)
        {
            if (bindType == 1)
            {
                return true;
            }
            if (bindType == 2) // MACAddress
            {
                string mcAddr = GetUnformattedMACAddress();
                if (mcAddr.Length <= 0)
                {
                    strMessage = "Invalid license information for this installation";
                    return false;
                }
                if (strSys.ToUpper() != mcAddr.ToUpper())
                {
                    strMessage = "Invalid license key for this installation";
                    return false;
                }
                return true;
            }
            if (bindType == 3)  // Hard Disk Serial
            {
                string mcAddr = GetUnformattedHDDAddress();
                if (mcAddr.Length <= 0)
                {
                    strMessage = "Invalid license information for this product installation";
                    return false;
                }
                string testStr = strSys.Remove(8);
                if (testStr.ToUpper() != mcAddr.ToUpper())
                {
                    strMessage = "Invalid license key for this product installation";
                    return false;
                }
                return true;
            }
            strMessage = "Unknown error while evaluating license";
            return false;
        }

    }
}
