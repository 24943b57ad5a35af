/*
 * Validates and decodes digit-only licence strings: a 24-character serial number, a 34-character
 * activation number and a 29-character authentication code, each with a separator slot every fifth
 * character that is skipped. The parsing methods read the remaining characters into a 1-based
 * digit array, then rebuild small values from one chosen bit of several digits and compare them
 * with XOR sums over other digits. CheckSN and CheckProductCode go through
 * ExtractProductCodesFormSN, and CheckCodes goes through ExtractDataFromAcceptCode. The bit
 * helpers read the shared Bits table, which LoadBits fills; only ExtractProductCodesFormSN calls
 * LoadBits.
 */
using System;
using System.Globalization;
using Mars.Common;
using Mars.Common.Logging;

namespace Mars.inPhoto.Core.Protection
{
    public class Codes
    {
        /// <summary>
        /// Fills Bits so that Bits[i] is 2 to the power i, e.g. Bits[3] = 8 and Bits[31] =
        /// 2147483648, the highest power that fits in a uint; rerunning it writes the same values.
        /// </summary>
        private static void LoadBits()
        {
            Bits[0] = 1;
            for (int i = 1; i <= 31; i++)
                Bits[i] = Bits[i - 1] * 2;
        }

        /// <summary>
        /// Returns one of three 6-bit product codes (0 to 63) from a serial, chosen by num 1 to 3;
        /// num 0 gives 0 and a larger num throws IndexOutOfRangeException. A malformed serial
        /// yields uint.MaxValue, which a real code can never equal.
        /// </summary>
        public static uint ExtractProductCodesFormSN(string SerialNumber, int num)
        {
            int i, j;
            uint m, m0, m1, m2, m3, m4, m5, b;
            var r = new uint[21];
            var p = new uint[4];

            if (SerialNumber.Length != 24)
                return uint.MaxValue;

            try
            {
                j = 1;
                for (i = 1; i <= 24; i++)
                {
                    // Characters 5, 10, 15 and 20 are separators and are skipped unchecked, so 20
                    // digits land in r[1] to r[20].
                    if (i == 5 || i == 10 || i == 15 || i == 20)
                        continue;
                    // uint.Parse throws on anything but a decimal digit, which the catch turns
                    // into uint.MaxValue, so each r value is 0 to 9.
                    r[j] = uint.Parse(new string(SerialNumber[i - 1], 1));
                    j++;
                }
            }
            catch
            {
                return uint.MaxValue;
            }

            // Must run before the GetBit and SetBit calls below, which read Bits.
            LoadBits();
            // These swaps trade digits between checksum slots 17-20 and data slots 3, 8, 12 and
            // 15, so every check below reads the swapped order, not the typed order.
            m = r[20]; r[20] = r[3]; r[3] = m;
            m = r[19]; r[19] = r[8]; r[8] = m;
            m = r[18]; r[18] = r[12]; r[12] = m;
            m = r[17]; r[17] = r[15]; r[15] = m;
            m0 = 0;
            m1 = 0;
            m2 = 0;
            // Each of m0, m1 and m2 collects one bit plane of the four checksum digits, digit
            // r[16+i] giving bit i-1; e.g. r[17..20] = 4, 0, 5, 7 have bit 2 set in 4, 5 and 7, so
            // m0 = 1 + 4 + 8 = 13.
            for (i = 1; i <= 4; i++)
                if (GetBit(r[i + 16], 2) == 1)
                    m0 = SetBit(m0, (uint)(i - 1));
            for (i = 1; i <= 4; i++)
                if (GetBit(r[i + 16], 1) == 1)
                    m1 = SetBit(m1, (uint)(i - 1));
            for (i = 1; i <= 4; i++)
                if (GetBit(r[i + 16], 0) == 1)
                    m2 = SetBit(m2, (uint)(i - 1));

            m3 = 0;
            m4 = 0;
            m5 = 0;
            // m3 is the XOR of all 16 data digits, m4 and m5 that of each half; each stays within
            // 0 to 15, the same 4-bit range as m0 to m2.
            for (i = 1; i <= 16; i++)
                m3 ^= r[i];
            for (i = 1; i <= 8; i++)
                m4 ^= r[i];
            for (i = 9; i <= 16; i++)
                m5 ^= r[i];

            // A checksum digit above 7 would need bit 3, which no plane reads, so it is rejected
            // together with any plane that differs from its XOR sum.
            if (r[17] > 7 || r[18] > 7 || r[19] > 7 || r[20] > 7
                || m0 != m3 || m1 != m4 || m2 != m5)
                return uint.MaxValue;

            // p[1] takes bit 0 of digits 1-6, p[2] bit 0 of digits 7-12, p[3] bit 1 of even digits
            // 2-12; digits 1-6 = 1, 2, 3, 4, 5, 6 give p[1] = 1 + 4 + 16 = 21.
            for (i = 1; i <= 6; i++)
                if (GetBit(r[i], 0) == 1)
                    p[1] = SetBit(p[1], (uint)(i - 1));
            for (i = 1; i <= 6; i++)
                if (GetBit(r[i + 6], 0) == 1)
                    p[2] = SetBit(p[2], (uint)(i - 1));
            for (i = 1; i <= 6; i++)
                if (GetBit(r[2 * i], 1) == 1)
                    p[3] = SetBit(p[3], (uint)(i - 1));
            b = p[num];

            return b;
        }

        /// <summary>
        /// Returns false for a wrong length, a non-digit outside the six separator slots, or a
        /// failed checksum; the 28 digits are 20 data digits followed by 8 check digits.
        /// </summary>
        public static bool CheckActivationNumber(string ActivationNumber)
        {
            int i, j;
            uint m0, m1, m2, m3, m4, m5, m6, m7;
            var r = new uint[29];

            if (ActivationNumber.Length != 34)
                return false;

            try
            {
                j = 1;
                for (i = 1; i <= 34; i++)
                {
                    if (i == 5 || i == 10 || i == 15 || i == 20 || i == 25 || i == 30)
                        continue;
                    r[j] = uint.Parse(ActivationNumber[i - 1].ToString());
                    j++;
                }
            }
            catch
            {
                return false;
            }

            m0 = 0;
            m1 = 0;
            m2 = 0;
            m3 = 0;
            m4 = 0;
            m5 = 0;
            m6 = 0;
            m7 = 0;
            // Eight XOR sums over the data digits (even positions, odd positions, all twenty,
            // every fourth, and the four blocks of five) are matched in order against r[21] to
            // r[28].
            for (i = 1; i <= 10; i++)
                m0 ^= r[i * 2];
            for (i = 1; i <= 10; i++)
                m1 ^= r[(i - 1) * 2 + 1];
            for (i = 1; i <= 20; i++)
                m2 ^= r[i];
            for (i = 1; i <= 5; i++)
                m3 ^= r[i * 4];
            for (i = 1; i <= 5; i++)
                m4 ^= r[i];
            for (i = 6; i <= 10; i++)
                m5 ^= r[i];
            for (i = 11; i <= 15; i++)
                m6 ^= r[i];
            for (i = 16; i <= 20; i++)
                m7 ^= r[i];
            // Bit 3 is cleared on both sides first, so only the low three bits count: a sum of 13
            // becomes 5 and matches a check digit of 5, and check digits 8 and 0 are
            // interchangeable.
            if (SetBitTo0(m0, 3) != SetBitTo0(r[21], 3))
                return false;
            if (SetBitTo0(m1, 3) != SetBitTo0(r[22], 3))
                return false;
            if (SetBitTo0(m2, 3) != SetBitTo0(r[23], 3))
                return false;
            if (SetBitTo0(m3, 3) != SetBitTo0(r[24], 3))
                return false;
            if (SetBitTo0(m4, 3) != SetBitTo0(r[25], 3))
                return false;
            if (SetBitTo0(m5, 3) != SetBitTo0(r[26], 3))
                return false;
            if (SetBitTo0(m6, 3) != SetBitTo0(r[27], 3))
                return false;
            if (SetBitTo0(m7, 3) != SetBitTo0(r[28], 3))
                return false;

            return true;
        }

        /// <summary>
        /// Returns one field of a 29-character code as uppercase hex, one character per 4-bit
        /// group: DataType 1 gives 7 characters, 2 gives 8, 3 gives 3, any other an empty string. A
        /// wrong length returns "E_LENGHT" and a non-digit "E_SIMBOLS", so the result is hex only
        /// when the input parsed.
        /// </summary>
        private static string ExtractDataFromAcceptCode(string AcceptCode, int DataType)
        {
            string Result;
            int i, j;
            var f = new uint[4];
            var r = new uint[25];
            var c = new uint[9];
            var d = new uint[8];

            if (AcceptCode.Length != 29)
                return "E_LENGHT";

            try
            {
                j = 1;
                for (i = 1; i <= 29; i++)
                {
                    if (i == 5 || i == 10 || i == 15 || i == 20 || i == 25)
                        continue;
                    r[j] = uint.Parse(AcceptCode[i - 1].ToString());
                    j++;
                }
            }
            catch
            {
                return "E_SIMBOLS";
            }

            Result = "";

            // The three types together use bits 0 to 2 of every digit exactly once (24 × 3 = 72
            // bits = 7 + 8 + 3 groups of four), and bit 3 is never read; type 1 takes bit 1 of
            // digits 9-24, then bit 2 of digits 1-12.
            if (DataType == 1)
            {
                for (i = 1; i <= 7; i++)
                    d[i] = 0;
                for (i = 1; i <= 4; i++)
                    if (GetBit(r[8 + i], 1) == 1)
                        d[1] = SetBit(d[1], (uint)(i - 1));
                for (i = 1; i <= 4; i++)
                    if (GetBit(r[12 + i], 1) == 1)
                        d[2] = SetBit(d[2], (uint)(i - 1));
                for (i = 1; i <= 4; i++)
                    if (GetBit(r[16 + i], 1) == 1)
                        d[3] = SetBit(d[3], (uint)(i - 1));
                for (i = 1; i <= 4; i++)
                    if (GetBit(r[20 + i], 1) == 1)
                        d[4] = SetBit(d[4], (uint)(i - 1));
                for (i = 1; i <= 4; i++)
                    if (GetBit(r[i], 2) == 1)
                        d[5] = SetBit(d[5], (uint)(i - 1));
                for (i = 1; i <= 4; i++)
                    if (GetBit(r[4 + i], 2) == 1)
                        d[6] = SetBit(d[6], (uint)(i - 1));
                for (i = 1; i <= 4; i++)
                    if (GetBit(r[8 + i], 2) == 1)
                        d[7] = SetBit(d[7], (uint)(i - 1));
                for (i = 1; i <= 7; i++)
                {
                    // Each group is at most 15, so ToString("X") adds exactly one character, e.g.
                    // 11 becomes "B".
                    Result = Result + d[i].ToString("X");
                }
            }
            else
            {
                if (DataType == 2)
                {
                    // Type 2 takes bit 0 of all 24 digits, then bit 1 of digits 1-8.
                    for (i = 1; i <= 8; i++)
                        c[i] = 0;
                    for (i = 1; i <= 4; i++)
                        if (GetBit(r[i], 0) == 1)
                            c[1] = SetBit(c[1], (uint)(i - 1));
                    for (i = 1; i <= 4; i++)
                        if (GetBit(r[4 + i], 0) == 1)
                            c[2] = SetBit(c[2], (uint)(i - 1));
                    for (i = 1; i <= 4; i++)
                        if (GetBit(r[8 + i], 0) == 1)
                            c[3] = SetBit(c[3], (uint)(i - 1));
                    for (i = 1; i <= 4; i++)
                        if (GetBit(r[12 + i], 0) == 1)
                            c[4] = SetBit(c[4], (uint)(i - 1));
                    for (i = 1; i <= 4; i++)
                        if (GetBit(r[16 + i], 0) == 1)
                            c[5] = SetBit(c[5], (uint)(i - 1));
                    for (i = 1; i <= 4; i++)
                        if (GetBit(r[20 + i], 0) == 1)
                            c[6] = SetBit(c[6], (uint)(i - 1));
                    for (i = 1; i <= 4; i++)
                        if (GetBit(r[i], 1) == 1)
                            c[7] = SetBit(c[7], (uint)(i - 1));
                    for (i = 1; i <= 4; i++)
                        if (GetBit(r[4 + i], 1) == 1)
                            c[8] = SetBit(c[8], (uint)(i - 1));
                    for (i = 1; i <= 8; i++)
                    {
                        Result = Result + c[i].ToString("X");
                    }
                }
                else
                {
                    if (DataType == 3)
                    {
                        for (i = 1; i <= 3; i++)
                            f[i] = 0;
                        for (i = 1; i <= 4; i++)
                            if (GetBit(r[12 + i], 2) == 1)
                                f[1] = SetBit(f[1], (uint)(i - 1));
                        for (i = 1; i <= 4; i++)
                            if (GetBit(r[16 + i], 2) == 1)
                                f[2] = SetBit(f[2], (uint)(i - 1));
                        for (i = 1; i <= 4; i++)
                            if (GetBit(r[20 + i], 2) == 1)
                                f[3] = SetBit(f[3], (uint)(i - 1));
                        for (i = 1; i <= 3; i++)
                        {
                            Result = Result + f[i].ToString("X");
                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns the first failure found: lengths in the order code, serial, hardware id, then
        /// serial digits, the hardware id field, seven XOR checks and the number field.
        /// </summary>
        internal static CheckActivationDataResult CheckCodes(string authenticationCode, string SerialNumber, string PCode)
        {
            int i, j;
            var r = new uint[21];
            var a = new uint[8];
            var t = new uint[8];

            if (authenticationCode.Length != 29)
            {
                Log.Info("CheckCode: InvalidAuthenticationCode");
                return CheckActivationDataResult.InvalidAuthenticationCode;
            }

            if (SerialNumber.Length != 24)
            {
                Log.Info("CheckCode: InvalidSerialNumber");
                return CheckActivationDataResult.InvalidSerialNumber;
            }

            if (PCode.Length != 8)
            {
                Log.Info("CheckCode: InvalidHardwareId");
                return CheckActivationDataResult.InvalidHardwareId;
            }

            try
            {
                j = 1;
                for (i = 1; i <= 24; i++)
                {
                    if (i == 5 || i == 10 || i == 15 || i == 20)
                        continue;
                    // Convert.ToUInt32 throws on a non-digit, reported as InvalidSerialNumber;
                    // unlike ExtractProductCodesFormSN, no digits are swapped here.
                    r[j] = Convert.ToUInt32(SerialNumber[i - 1].ToString());
                    j++;
                }
            }
            catch
            {
                Log.Info("CheckCode: InvalidSerialNumber");
                return CheckActivationDataResult.InvalidSerialNumber;
            }

            // For a code with a non-digit all three calls return the nine-character "E_SIMBOLS",
            // which can never equal the 8-character PCode, so that case is reported as
            // InvalidHardwareId.
            var code = ExtractDataFromAcceptCode(authenticationCode, 1);
            var number = ExtractDataFromAcceptCode(authenticationCode, 3);
            var pc = ExtractDataFromAcceptCode(authenticationCode, 2);
            // The comparison is ordinal and case-sensitive while pc is uppercase hex, so a
            // lowercase PCode fails.
            if (PCode != pc)
            {
                Log.Info("CheckCode: InvalidHID");
                return CheckActivationDataResult.InvalidHardwareId;
            }

            for (i = 1; i <= 7; i++)
                a[i] = uint.Parse(code[i - 1].ToString(), NumberStyles.HexNumber);

            for (i = 1; i <= 7; i++)
                t[i] = 0;

            // t[1] to t[7] XOR serial digits 1-10, 11-20, odd 1-15, 5/10/15/20, 1/7/13, 2/8/14 and
            // 3/9/15; each stays within 0 to 15, matching the single hex digit it is compared
            // with.
            for (i = 1; i <= 10; i++)
                t[1] = t[1] ^ r[i];

            for (i = 11; i <= 20; i++)
                t[2] = t[2] ^ r[i];

            for (i = 1; i <= 8; i++)
                t[3] = t[3] ^ r[(i * 2) - 1];

            for (i = 1; i <= 4; i++)
                t[4] = t[4] ^ r[i * 5];

            for (i = 1; i <= 3; i++)
                t[5] = t[5] ^ r[((i - 1) * 6) + 1];

            for (i = 1; i <= 3; i++)
                t[6] = t[6] ^ r[((i - 1) * 6) + 2];

            for (i = 1; i <= 3; i++)
                t[7] = t[7] ^ r[((i - 1) * 6) + 3];

            for (i = 1; i <= 7; i++)
                if (a[i] != t[i])
                {
                    Log.Info("CheckCode: InvalidAuthCode");
                    return CheckActivationDataResult.InvalidAuthenticationCode;
                }

            // The three-character DataType 3 field must read exactly "777" for the code to pass.
            if (number != "777")
                return CheckActivationDataResult.InvalidAuthenticationCode;

            return CheckActivationDataResult.Ok;
        }

        /// <summary>
        /// The validity checks in ExtractProductCodesFormSN do not depend on num, so the three
        /// calls either all fail or all succeed.
        /// </summary>
        public static bool CheckSN(string SN)
        {
            var t = new uint[3];

            t[0] = ExtractProductCodesFormSN(SN, 1);
            t[1] = ExtractProductCodesFormSN(SN, 2);
            t[2] = ExtractProductCodesFormSN(SN, 3);

            if (t[0] == uint.MaxValue || t[1] == uint.MaxValue || t[2] == uint.MaxValue)
                return false;

            return true;
        }

        private static uint SetBit(uint SetWord, uint BitNum)
        {
            return SetWord | Bits[BitNum];
        }

        /// <summary>
        /// Setting then flipping the bit always leaves it clear, e.g. SetBitTo0(13, 3) = (13 | 8) ^
        /// 8 = 5.
        /// </summary>
        private static uint SetBitTo0(uint SetWord, uint BitNum)
        {
            return SetBit(SetWord, BitNum) ^ Bits[BitNum];
        }

        private static uint GetBit(uint SetWord, uint BitNum)
        {
            // While Bits is unfilled the mask is 0, so every bit reads as 1.
            if ((SetWord & Bits[BitNum]) == Bits[BitNum])
                return 1;
            return 0;
        }

        /// <summary>
        /// Tries num 3, 2, 1 and stops at the first product code equal to ProtectionStatus.AppCode;
        /// an invalid serial yields uint.MaxValue, which a byte can never equal, so it gives false.
        /// </summary>
        internal static bool CheckProductCode(Activation.Shared.ActivationData data)
        {
            bool status = false;

            for (int num = 3; num != 0; num--)
            {
                if (ExtractProductCodesFormSN(data.sSerialNumber, num) == ProtectionStatus.AppCode)
                {
                    status = true;
                    break;
                }
            }

            return status;
        }

        /// <summary>
        /// Powers of two indexed by bit number, shared by all methods and zero until LoadBits runs.
        /// </summary>
        private static readonly uint[] Bits = new uint[32];
    }
}
