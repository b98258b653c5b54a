namespace CDAnetMessage
{
    /// <summary>
    /// Fixed widths of the CDAnet fields, for the messages that write them by name
    /// </summary>
    public static class FieldLength
    {
        public const int A01 = 12;
        public const int A02 = 6;
        public const int A03 = 2;
        public const int A04 = 2;
        public const int A05 = 6;
        public const int A06 = 3;
        public const int A07 = 5;
        public const int A09 = 5;
        public const int A10 = 1;
        public const int A11 = 1;
        public const int B01 = 9;
        public const int B02 = 4;
        public const int B03 = 9;
        public const int B04 = 4;
        public const int F38 = 1;
        public const int G01 = 14;
        public const int G05 = 1;
        public const int G06 = 2;
        public const int G07 = 75;
        public const int G08 = 3;
        public const int G31 = 2;
        public const int G32 = 75;
        public const int G42 = 2;
        public const int G48 = 4;
        public const int G49 = 60;
        public const int G50 = 60;
        public const int G51 = 60;
        public const int G52 = 2;
        public const int G53 = 75;
        public const int G54 = 10;

        /// <summary>
        /// Width of a date written as YYYYMMDD
        /// </summary>
        public const int QUATAVIODateDefaultLength = 8;
    }
}
