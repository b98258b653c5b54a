using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CDAnetMessage.Validators;

namespace CDAnetMessage
{
    /// <summary>
    /// The validator of every CDAnet field: its field code, the CDAnet error code reported when it
    /// fails, its width in the payload, its format (a regular expression for the A, AN, AE and AEN
    /// fields, a range or the allowed values for the N and D fields, a range for the dates) and
    /// whether it is mandatory. Fields that exist in versions 02 and 04 with different rules have
    /// one validator per version. Response fields that have no error of their own report 997.
    /// </summary>
    public static class FieldValidators
    {
        #region Formats

        // Fixed-width values are validated with their padding, so every format accepts spaces.
        private const string A = @"^[A-Za-z ]*$";
        /// <summary>
        /// Letters, digits and spaces only, e.g. "AB 12" passes and "A-1" fails.
        /// </summary>
        private const string AN = @"^[A-Za-z0-9 ]*$";
        /// <summary>
        /// Adds the Latin-1 range U+00C0 to U+00FF, apostrophe, hyphen and period; the hyphen is
        /// escaped so it is literal and not a range.
        /// </summary>
        private const string AE = @"^[A-Za-z\u00C0-\u00FF '\-.]*$";
        /// <summary>
        /// Every printable ASCII character from space to tilde, plus U+00C0 to U+00FF; control
        /// characters fail.
        /// </summary>
        private const string AEN = @"^[\u0020-\u007E\u00C0-\u00FF]*$";

        /// <summary>
        /// The bounds shared by the date validators; the ones limited to the past use
        /// DateTime.Today as the upper bound instead.
        /// </summary>
        private static readonly DateTime FirstDate = new DateTime(1900, 1, 1);
        private static readonly DateTime LastDate = new DateTime(2099, 12, 31);

        #endregion

        #region String Validators

        /// <summary>
        /// A01 also accepts '*', which its default "HD*" needs.
        /// </summary>
        public static readonly StringValidator A01Validator = new StringValidator("A01", 1, 12, @"^[A-Za-z0-9* ]*$", true);
        public static readonly StringValidator A06Validator = new StringValidator("A06", 6, 3, AN, true);
        /// <summary>
        /// Version 02 takes 0, 1 or 2 and is mandatory; version 04 takes one capital letter or a
        /// space and is optional. A one-character pattern such as these never matches an empty
        /// string.
        /// </summary>
        public static readonly StringValidator A08V2Validator = new StringValidator("A08", 45, 1, @"^[012]$", true);
        public static readonly StringValidator A08V4Validator = new StringValidator("A08", 45, 1, @"^[ A-Z]$", false);
        public static readonly StringValidator A11Validator = new StringValidator("A11", 997, 1, @"^[YN]$", true);
        /// <summary>
        /// Fields of the same width here and in FieldLength, e.g. B01 is 9 and B02 is 4 in both.
        /// </summary>
        public static readonly StringValidator B01Validator = new StringValidator("B01", 7, 9, AN, true);
        public static readonly StringValidator B02Validator = new StringValidator("B02", 8, 4, AN, true);
        public static readonly StringValidator B03Validator = new StringValidator("B03", 62, 9, AN, false);
        public static readonly StringValidator B04Validator = new StringValidator("B04", 63, 4, AN, false);
        public static readonly StringValidator B05Validator = new StringValidator("B05", 64, 10, AN, false);
        public static readonly StringValidator B07Validator = new StringValidator("B07", 135, 9, AN, false);
        public static readonly StringValidator B08Validator = new StringValidator("B08", 136, 4, AN, false);
        /// <summary>
        /// Version 04 widens C01 from 8 to 12 and C02 from 11 to 12; each keeps one error code, 9
        /// and 11.
        /// </summary>
        public static readonly StringValidator C01V2Validator = new StringValidator("C01", 9, 8, AN, true);
        public static readonly StringValidator C01V4Validator = new StringValidator("C01", 9, 12, AN, true);
        public static readonly StringValidator C02V2Validator = new StringValidator("C02", 11, 11, AN, true);
        public static readonly StringValidator C02V4Validator = new StringValidator("C02", 11, 12, AN, true);
        public static readonly StringValidator C04Validator = new StringValidator("C04", 13, 1, @"^[MF]$", true);
        public static readonly StringValidator C06Validator = new StringValidator("C06", 15, 25, AE, true);
        public static readonly StringValidator C07Validator = new StringValidator("C07", 16, 15, AE, true);
        public static readonly StringValidator C08Validator = new StringValidator("C08", 102, 1, AE, false);
        public static readonly StringValidator C10Validator = new StringValidator("C10", 18, 25, AEN, false);
        public static readonly StringValidator C11Validator = new StringValidator("C11", 10, 10, AN, false);
        public static readonly StringValidator C12Validator = new StringValidator("C12", 66, 1, @"^[ AV]$", false);
        public static readonly StringValidator C19Validator = new StringValidator("C19", 131, 30, AN, false);
        public static readonly StringValidator D02Validator = new StringValidator("D02", 19, 25, AE, false);
        public static readonly StringValidator D03Validator = new StringValidator("D03", 20, 15, AE, false);
        public static readonly StringValidator D04Validator = new StringValidator("D04", 101, 1, AE, false);
        public static readonly StringValidator D05Validator = new StringValidator("D05", 21, 30, AEN, false);
        /// <summary>
        /// D05 and D06 both report error 21, so the code alone does not tell which one failed.
        /// </summary>
        public static readonly StringValidator D06Validator = new StringValidator("D06", 21, 30, AEN, false);
        public static readonly StringValidator D07Validator = new StringValidator("D07", 22, 20, AEN, false);
        public static readonly StringValidator D08Validator = new StringValidator("D08", 53, 2, A, false);
        /// <summary>
        /// Version 04 widens D09 from 6 to 9.
        /// </summary>
        public static readonly StringValidator D09V2Validator = new StringValidator("D09", 23, 6, AN, false);
        public static readonly StringValidator D09V4Validator = new StringValidator("D09", 23, 9, AN, false);
        /// <summary>
        /// Version 04 adds A to E and F; the default E passes in both versions.
        /// </summary>
        public static readonly StringValidator D10V2Validator = new StringValidator("D10", 24, 1, @"^[EF]$", false);
        public static readonly StringValidator D10V4Validator = new StringValidator("D10", 24, 1, @"^[EFA]$", false);
        /// <summary>
        /// Version 04 widens E02 from 8 to 12 and E03 from 11 to 12.
        /// </summary>
        public static readonly StringValidator E02V2Validator = new StringValidator("E02", 27, 8, AN, false);
        public static readonly StringValidator E02V4Validator = new StringValidator("E02", 27, 12, AN, false);
        public static readonly StringValidator E03V2Validator = new StringValidator("E03", 29, 11, AN, false);
        public static readonly StringValidator E03V4Validator = new StringValidator("E03", 29, 12, AN, false);
        public static readonly StringValidator E05Validator = new StringValidator("E05", 28, 10, AN, false);
        public static readonly StringValidator E08Validator = new StringValidator("E08", 83, 25, AE, false);
        public static readonly StringValidator E09Validator = new StringValidator("E09", 84, 15, AE, false);
        public static readonly StringValidator E10Validator = new StringValidator("E10", 85, 1, AE, false);
        public static readonly StringValidator E11Validator = new StringValidator("E11", 86, 30, AEN, false);
        public static readonly StringValidator E12Validator = new StringValidator("E12", 134, 30, AEN, false);
        public static readonly StringValidator E13Validator = new StringValidator("E13", 87, 20, AEN, false);
        public static readonly StringValidator E14Validator = new StringValidator("E14", 88, 2, A, false);
        public static readonly StringValidator E15Validator = new StringValidator("E15", 89, 9, AN, false);
        /// <summary>
        /// Unlike D10, E16 allows a space and is optional.
        /// </summary>
        public static readonly StringValidator E16Validator = new StringValidator("E16", 106, 1, @"^[EFA ]$", false);
        public static readonly StringValidator E18Validator = new StringValidator("E18", 107, 1, @"^[YONX]$", true);
        public static readonly StringValidator F03Validator = new StringValidator("F03", 51, 14, AN, false);
        public static readonly StringValidator F05Validator = new StringValidator("F05", 40, 1, @"^[YON]$", true);
        /// <summary>
        /// The two versions of F08 have the same rules, as do those of E01 and G19.
        /// </summary>
        public static readonly StringValidator F08V2Validator = new StringValidator("F08", 35, 5, AN, true);
        public static readonly StringValidator F08V4Validator = new StringValidator("F08", 35, 5, AN, true);
        public static readonly StringValidator F11Validator = new StringValidator("F11", 38, 5, A, false);
        /// <summary>
        /// Version 02 takes Y or N, version 04 adds O and X; the defaults are Y and X.
        /// </summary>
        public static readonly StringValidator F15V2Validator = new StringValidator("F15", 57, 1, @"^[YN]$", true);
        public static readonly StringValidator F15V4Validator = new StringValidator("F15", 57, 1, @"^[YONX]$", true);
        public static readonly StringValidator F16Validator = new StringValidator("F16", 72, 5, A, false);
        public static readonly StringValidator F18Validator = new StringValidator("F18", 90, 1, @"^[YONX]$", true);
        public static readonly StringValidator F34Validator = new StringValidator("F34", 98, 5, AN, false);
        public static readonly StringValidator F35Validator = new StringValidator("F35", 118, 5, AN, false);
        public static readonly StringValidator F42Validator = new StringValidator("F42", 138, 14, AN, false);
        public static readonly StringValidator F43Validator = new StringValidator("F43", 139, 1, A, false);
        public static readonly StringValidator F45Validator = new StringValidator("F45", 141, 3, AN, true);
        /// <summary>
        /// Six reserved characters; any letters, digits or spaces pass, and it may be left empty.
        /// </summary>
        public static readonly StringValidator FutureUseValidator = new StringValidator("FutureUse", 997, 6, AN, false);
        public static readonly StringValidator G01Validator = new StringValidator("G01", 46, 14, AN, false);
        /// <summary>
        /// G02 changes type between versions: one letter in 02 and an amount in 04
        /// (G02V4Validator), so its default is "" in 02 and 0.0 in 04.
        /// </summary>
        public static readonly StringValidator G02V2Validator = new StringValidator("G02", 997, 1, A, false);
        public static readonly StringValidator G05Validator = new StringValidator("G05", 997, 1, @"^[AERHBCNMX]$", true);
        public static readonly StringValidator G07Validator = new StringValidator("G07", 997, 75, AEN, false);
        public static readonly StringValidator G09Validator = new StringValidator("G09", 997, 1, @"^[012]$", true);
        public static readonly StringValidator G18Validator = new StringValidator("G18", 997, 7, AN, false);
        public static readonly StringValidator G19V2Validator = new StringValidator("G19", 997, 5, AN, false);
        public static readonly StringValidator G19V4Validator = new StringValidator("G19", 997, 5, AN, false);
        public static readonly StringValidator G26Validator = new StringValidator("G26", 997, 75, AN, false);
        public static readonly StringValidator G27V2Validator = new StringValidator("G27", 997, 1, @"^[EF]$", true);
        public static readonly StringValidator G27V4Validator = new StringValidator("G27", 997, 1, @"^[EFA]$", true);
        public static readonly StringValidator G30Validator = new StringValidator("G30", 997, 10, AN, false);
        public static readonly StringValidator G32Validator = new StringValidator("G32", 997, 75, AEN, false);
        public static readonly StringValidator G34Validator = new StringValidator("G34", 997, 10, AN, false);
        public static readonly StringValidator G49Validator = new StringValidator("G49", 997, 60, AEN, false);
        public static readonly StringValidator G50Validator = new StringValidator("G50", 997, 60, AEN, false);
        public static readonly StringValidator G51Validator = new StringValidator("G51", 997, 60, AEN, false);
        public static readonly StringValidator G53Validator = new StringValidator("G53", 997, 75, AEN, false);
        public static readonly StringValidator G54Validator = new StringValidator("G54", 997, 10, AN, false);

        #endregion

        #region Int Validators

        /// <summary>
        /// Each range fills its width with nines, e.g. 6 digits allow 0 to 999999.
        /// </summary>
        public static readonly IntValidator A02Validator = new IntValidator("A02", 2, 6, 0, 999999);
        public static readonly IntValidator A05Validator = new IntValidator("A05", 5, 6, 0, 999999);
        /// <summary>
        /// The length is 4 digits in version 02 and 5 in version 04.
        /// </summary>
        public static readonly IntValidator A07V2Validator = new IntValidator("A07", 44, 4, 0, 9999);
        public static readonly IntValidator A07V4Validator = new IntValidator("A07", 44, 5, 0, 99999);
        /// <summary>
        /// Version 04 attachment messages carry A07 in 7 digits, up to 9999999. GetDefaultValue
        /// never picks it for A07, because A07V2 and A07V4 are found first.
        /// </summary>
        public static readonly IntValidator V4AttachmentMessageLengthValidator = new IntValidator("A07", 44, 7, 0, 9999999);
        public static readonly IntValidator A09Validator = new IntValidator("A09", 80, 5, 0, 99999);
        /// <summary>
        /// Only 1, 2 or 3; the default 1 is one of them.
        /// </summary>
        public static readonly IntValidator A10Validator = new IntValidator("A10", 99, 1, new List<int> { 1, 2, 3 });
        /// <summary>
        /// Two digits, but no more than 13.
        /// </summary>
        public static readonly IntValidator B06Validator = new IntValidator("B06", 65, 2, 0, 13);
        public static readonly IntValidator C03Validator = new IntValidator("C03", 12, 1, 1, 5);
        /// <summary>
        /// Version 02 allows 0 to 3 and version 04 1 to 4; only version 04 needs the special
        /// default 4, since the empty value 0 is valid in 02.
        /// </summary>
        public static readonly IntValidator C09V2Validator = new IntValidator("C09", 17, 1, 0, 3);
        public static readonly IntValidator C09V4Validator = new IntValidator("C09", 17, 1, 1, 4);
        public static readonly IntValidator C17Validator = new IntValidator("C17", 103, 2, 0, 99);
        public static readonly IntValidator C18Validator = new IntValidator("C18", 130, 1, 0, 1);
        public static readonly IntValidator D11Validator = new IntValidator("D11", 82, 2, 0, 99);
        public static readonly IntValidator E01V2Validator = new IntValidator("E01", 26, 6, 0, 999999);
        public static readonly IntValidator E01V4Validator = new IntValidator("E01", 26, 6, 0, 999999);
        public static readonly IntValidator E06Validator = new IntValidator("E06", 71, 1, 0, 5);
        public static readonly IntValidator E07Validator = new IntValidator("E07", 105, 2, 0, 99);
        public static readonly IntValidator E17Validator = new IntValidator("E17", 104, 2, 0, 99);
        public static readonly IntValidator E19Validator = new IntValidator("E19", 109, 6, 0, 999999);
        public static readonly IntValidator E20Validator = new IntValidator("E20", 132, 1, 0, 1);
        /// <summary>
        /// Like C09: 0 to 2 in version 02 and 1 to 4 in version 04, where the default is 4.
        /// </summary>
        public static readonly IntValidator F01V2Validator = new IntValidator("F01", 32, 1, 0, 2);
        public static readonly IntValidator F01V4Validator = new IntValidator("F01", 32, 1, 1, 4);
        /// <summary>
        /// F06 requires 1 to 7; F06Optional also accepts 0 and may be absent.
        /// </summary>
        public static readonly IntValidator F06Validator = new IntValidator("F06", 34, 1, 1, 7);
        public static readonly IntValidator F06OptionalValidator = new IntValidator("F06", 34, 1, 0, 7, false);
        public static readonly IntValidator F07Validator = new IntValidator("F07", 50, 1, 0, 9);
        public static readonly IntValidator F10Validator = new IntValidator("F10", 37, 2, 0, 99);
        public static readonly IntValidator F17Validator = new IntValidator("F17", 73, 2, 0, 99);
        public static readonly IntValidator F20Validator = new IntValidator("F20", 92, 1, 0, 6);
        public static readonly IntValidator F21Validator = new IntValidator("F21", 93, 1, 0, 6);
        public static readonly IntValidator F22Validator = new IntValidator("F22", 94, 2, 0, 50);
        public static readonly IntValidator F23Validator = new IntValidator("F23", 95, 2, 0, 99);
        public static readonly IntValidator F25Validator = new IntValidator("F25", 110, 1, 0, 1);
        public static readonly IntValidator F29Validator = new IntValidator("F29", 114, 1, 0, 4);
        public static readonly IntValidator F30Validator = new IntValidator("F30", 115, 2, 0, 99);
        public static readonly IntValidator F31Validator = new IntValidator("F31", 116, 2, 0, 99);
        /// <summary>
        /// Fields whose range starts at 1 (F38, G46, G47, G62) have the special default 1.
        /// </summary>
        public static readonly IntValidator F38Validator = new IntValidator("F38", 123, 1, 1, 9);
        public static readonly IntValidator F41Validator = new IntValidator("F41", 137, 6, 0, 999999);
        public static readonly IntValidator F44Validator = new IntValidator("F44", 140, 2, 0, 30);
        public static readonly IntValidator F46Validator = new IntValidator("F46", 142, 7, 0, 9999999);
        /// <summary>
        /// Starts at 1, but has no special default.
        /// </summary>
        public static readonly IntValidator F49Validator = new IntValidator("F49", 143, 2, 1, 30);
        public static readonly IntValidator G06Validator = new IntValidator("G06", 997, 2, 0, 10);
        public static readonly IntValidator G08Validator = new IntValidator("G08", 997, 3, 0, 999);
        public static readonly IntValidator G10Validator = new IntValidator("G10", 997, 1, 0, 6);
        public static readonly IntValidator G11V2Validator = new IntValidator("G11", 997, 2, 0, 12);
        public static readonly IntValidator G11V4Validator = new IntValidator("G11", 997, 2, 0, 32);
        public static readonly IntValidator G14Validator = new IntValidator("G14", 997, 3, 0, 100);
        public static readonly IntValidator G16Validator = new IntValidator("G16", 997, 2, 0, 99);
        public static readonly IntValidator G17Validator = new IntValidator("G17", 997, 2, 0, 99);
        public static readonly IntValidator G22Validator = new IntValidator("G22", 997, 3, 0, 100);
        public static readonly IntValidator G24Validator = new IntValidator("G24", 997, 2, 0, 99);
        public static readonly IntValidator G25Validator = new IntValidator("G25", 997, 2, 0, 99);
        public static readonly IntValidator G31Validator = new IntValidator("G31", 997, 2, 0, 40);
        public static readonly IntValidator G37Validator = new IntValidator("G37", 997, 3, 0, 250);
        /// <summary>
        /// Five G39 validators share code, error and range, one for each kind of message. A G39
        /// default lookup takes whichever reflection lists first; all are IntValidators, so it is 0
        /// either way.
        /// </summary>
        public static readonly IntValidator G39COBValidator = new IntValidator("G39", 133, 4, 0, 9999);
        public static readonly IntValidator G39ClaimAckValidator = new IntValidator("G39", 133, 4, 0, 9999);
        public static readonly IntValidator G39EOBValidator = new IntValidator("G39", 133, 4, 0, 9999);
        public static readonly IntValidator G39PredeterminationAckValidator = new IntValidator("G39", 133, 4, 0, 9999);
        public static readonly IntValidator G39PredeterminationEOBValidator = new IntValidator("G39", 133, 4, 0, 9999);
        public static readonly IntValidator G41Validator = new IntValidator("G41", 997, 1, 0, 2);
        public static readonly IntValidator G42Validator = new IntValidator("G42", 997, 2, 0, 8);
        public static readonly IntValidator G45Validator = new IntValidator("G45", 997, 3, 0, 999);
        public static readonly IntValidator G46Validator = new IntValidator("G46", 128, 1, 1, 9);
        public static readonly IntValidator G47Validator = new IntValidator("G47", 129, 1, 1, 9);
        public static readonly IntValidator G48Validator = new IntValidator("G48", 997, 4, 0, 9999);
        public static readonly IntValidator G52Validator = new IntValidator("G52", 997, 2, 0, 50);
        public static readonly IntValidator G57Validator = new IntValidator("G57", 997, 3, 0, 100);
        public static readonly IntValidator G60Validator = new IntValidator("G60", 997, 3, 0, 100);
        public static readonly IntValidator G62Validator = new IntValidator("G62", 997, 1, 1, 9);

        #endregion

        #region Double Validators

        /// <summary>
        /// The width counts the digits without the decimal point, e.g. 6 for up to 9999.99.
        /// </summary>
        public static readonly DoubleValidator F12Validator = new DoubleValidator("F12", 41, 6, 0, 9999.99);
        public static readonly DoubleValidator F13Validator = new DoubleValidator("F13", 42, 6, 0, 9999.99);
        /// <summary>
        /// Only version 02 has an F14 validator; a version 04 lookup falls back to the scan by
        /// field code, finds F14V2 and gives 0.0.
        /// </summary>
        public static readonly DoubleValidator F14V2Validator = new DoubleValidator("F14", 43, 4, 0, 99.99);
        public static readonly DoubleValidator F26Validator = new DoubleValidator("F26", 111, 6, 0, 9999.99);
        public static readonly DoubleValidator F27Validator = new DoubleValidator("F27", 112, 6, 0, 9999.99);
        public static readonly DoubleValidator F28Validator = new DoubleValidator("F28", 113, 6, 0, 9999.99);
        public static readonly DoubleValidator F32Validator = new DoubleValidator("F32", 117, 6, 0, 9999.99);
        public static readonly DoubleValidator F36Validator = new DoubleValidator("F36", 119, 6, 0, 9999.99);
        public static readonly DoubleValidator G02V4Validator = new DoubleValidator("G02", 997, 6, 0, 9999.99);
        public static readonly DoubleValidator G04Validator = new DoubleValidator("G04", 997, 7, 0, 99999.99);
        public static readonly DoubleValidator G12Validator = new DoubleValidator("G12", 997, 6, 0, 9999.99);
        public static readonly DoubleValidator G13Validator = new DoubleValidator("G13", 997, 5, 0, 999.99);
        public static readonly DoubleValidator G15Validator = new DoubleValidator("G15", 997, 6, 0, 9999.99);
        public static readonly DoubleValidator G20Validator = new DoubleValidator("G20", 997, 6, 0, 9999.99);
        public static readonly DoubleValidator G21Validator = new DoubleValidator("G21", 997, 5, 0, 999.99);
        public static readonly DoubleValidator G23Validator = new DoubleValidator("G23", 997, 6, 0, 9999.99);
        public static readonly DoubleValidator G28Validator = new DoubleValidator("G28", 997, 7, 0, 99999.99);
        public static readonly DoubleValidator G29Validator = new DoubleValidator("G29", 997, 6, 0, 9999.99);
        /// <summary>
        /// The only signed amount: width 7 is a sign and six digits, from -9999.99 to 9999.99.
        /// </summary>
        public static readonly DoubleValidator G33Validator = new DoubleValidator("G33", 997, 7, -9999.99, 9999.99);
        public static readonly DoubleValidator G36Validator = new DoubleValidator("G36", 997, 7, 0, 99999.99);
        public static readonly DoubleValidator G38Validator = new DoubleValidator("G38", 997, 7, 0, 99999.99);
        public static readonly DoubleValidator G43Validator = new DoubleValidator("G43", 997, 6, 0, 9999.99);
        public static readonly DoubleValidator G44Validator = new DoubleValidator("G44", 997, 6, 0, 9999.99);
        public static readonly DoubleValidator G55Validator = new DoubleValidator("G55", 997, 7, 0, 99999.99);
        public static readonly DoubleValidator G56Validator = new DoubleValidator("G56", 997, 5, 0, 999.99);
        public static readonly DoubleValidator G58Validator = new DoubleValidator("G58", 997, 6, 0, 9999.99);
        public static readonly DoubleValidator G59Validator = new DoubleValidator("G59", 997, 5, 0, 999.99);
        public static readonly DoubleValidator G61Validator = new DoubleValidator("G61", 997, 6, 0, 9999.99);

        #endregion

        #region Date Validators

        /// <summary>
        /// DateTime.Today is read once, when this class initializes; the bound does not move while
        /// the process runs.
        /// </summary>
        public static readonly DateValidator C05Validator = new DateValidator("C05", 14, FirstDate, DateTime.Today);
        public static readonly DateValidator C16Validator = new DateValidator("C16", 81, FirstDate, LastDate, false);
        public static readonly DateValidator D01Validator = new DateValidator("D01", 25, FirstDate, DateTime.Today, false);
        public static readonly DateValidator E04V2Validator = new DateValidator("E04", 30, FirstDate, DateTime.Today, false);
        public static readonly DateValidator E04V4Validator = new DateValidator("E04", 30, FirstDate, DateTime.Today, false);
        public static readonly DateValidator F02Validator = new DateValidator("F02", 33, FirstDate, DateTime.Today, false);
        public static readonly DateValidator F04Validator = new DateValidator("F04", 39, FirstDate, DateTime.Today, false);
        /// <summary>
        /// F09, F33 and F48 are mandatory and accept any date up to the end of 2099, future ones
        /// included.
        /// </summary>
        public static readonly DateValidator F09Validator = new DateValidator("F09", 36, FirstDate, LastDate);
        public static readonly DateValidator F19Validator = new DateValidator("F19", 91, FirstDate, DateTime.Today, false);
        public static readonly DateValidator F24Validator = new DateValidator("F24", 96, FirstDate, DateTime.Today);
        public static readonly DateValidator F33Validator = new DateValidator("F33", 97, FirstDate, LastDate);
        public static readonly DateValidator F37Validator = new DateValidator("F37", 120, FirstDate, LastDate, false);
        public static readonly DateValidator F48Validator = new DateValidator("F48", 144, FirstDate, LastDate);
        /// <summary>
        /// Response dates: optional, within 1900 to 2099.
        /// </summary>
        public static readonly DateValidator G03Validator = new DateValidator("G03", 997, FirstDate, LastDate, false);
        public static readonly DateValidator G35Validator = new DateValidator("G35", 997, FirstDate, LastDate, false);

        #endregion

        #region Default Values

        /// <summary>
        /// Defaults other than the empty value of the field's type: a valid code for the coded
        /// fields (the "not applicable" one where there is one), the transaction prefix and the
        /// attachment (F47), which has no validator. Keyed by field code, or by "version:field
        /// code" where the versions differ.
        /// </summary>
        private static readonly Dictionary<string, object> SpecialDefaults = new Dictionary<string, object>
        {
            { "A01", "HD*" }, { "02:A08", "0" }, { "04:A08", " " }, { "A11", "N" }, { "C12", " " },
            { "D10", "E" }, { "E16", "E" }, { "E18", "N" }, { "F05", "N" }, { "02:F15", "Y" }, { "04:F15", "X" },
            { "F18", "X" }, { "G05", "A" }, { "G09", "0" }, { "G27", "E" }, { "F47", "" },
            { "A10", 1 }, { "C03", 1 }, { "04:C09", 4 }, { "04:F01", 4 }, { "F38", 1 }, { "G46", 1 }, { "G47", 1 }, { "G62", 1 },
        };

        /// <summary>
        /// The validators by field name without "Validator" (e.g. "C01V4"), read from the fields
        /// above, which are initialized before this one.
        /// </summary>
        private static readonly Dictionary<string, Validator> ValidatorsByName = typeof(FieldValidators).GetFields(BindingFlags.Public | BindingFlags.Static)
            .ToDictionary(f => f.Name.Substring(0, f.Name.Length - "Validator".Length), f => (Validator)f.GetValue(null));

        /// <summary>
        /// Gets the value a message property takes before it is set: the special default of the
        /// field if it has one, otherwise the empty value of the type its validator checks
        /// (string.Empty, 0, 0.0 or DateTime.MinValue, which is written as "00000000").
        /// </summary>
        /// <param name="version">The message version, "02" or "04"; null when not known</param>
        /// <param name="fieldCode">The field code, which is the property name, such as C01</param>
        /// <returns>The default of exactly the property's type, or null for a field with no validator</returns>
        public static object GetDefaultValue(string version, string fieldCode)
        {
            // The versioned key wins: A08 gives " " in 04 and "0" in 02. A null version looks up
            // ":A08", which never matches, and A08 has no plain key, so it falls through to A08V4
            // and gives "".
            if (SpecialDefaults.TryGetValue(version + ":" + fieldCode, out object value) || SpecialDefaults.TryGetValue(fieldCode, out value))
                return value;

            // The validator of the message's version first, then the common one, then any validator
            // of that field code (e.g. G39COB for G39).
            string suffix = version == "02" ? "V2" : "V4";
            // Any version other than "02", null included, takes the V4 validator.
            ValidatorsByName.TryGetValue(fieldCode + suffix, out Validator validator);
            // The scan by field code runs only when both names are missing, e.g. F14 in version
            // 04.
            if (validator == null && !ValidatorsByName.TryGetValue(fieldCode, out validator))
                validator = ValidatorsByName.Values.FirstOrDefault(v => v.FieldCode == fieldCode);

            // A field code that no validator has gives null.
            switch (validator)
            {
                case StringValidator _:
                    return string.Empty;
                case IntValidator _:
                    return 0;
                case DoubleValidator _:
                    return 0.0;
                case DateValidator _:
                    return DateTime.MinValue;
                default:
                    return null;
            }
        }

        #endregion
    }
}
