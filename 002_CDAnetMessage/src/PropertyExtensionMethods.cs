/*
 * Converts dates, money amounts and time spans into the text or numeric forms that message fields
 * use.
 */
using System;

namespace CDAnetMessage
{
    public static class PropertyExtensionMethods
    {
        public static string ToQUATAVIODate(this DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMdd");
        }

        public static string ToUnSignedDecimal(this double money)
        {
            if (money < 0)
                throw new ArgumentOutOfRangeException("Only non negative values are supported. Please use MoneyToSignedDecimal method if you want to convert value less than 0");
            // Amounts become whole cents, e.g. 12.5 gives "1250"; Convert.ToInt64 rounds a half
            // cent to even.
            return Convert.ToInt64(money * 100).ToString();
        }

        public static string ToSignedDecimal(this double money)
        {
            Int64 moneyDecimal = Convert.ToInt64(money * 100);
            string result;
            if (moneyDecimal < 0)
            {
                // Strips the minus sign and adds it back in front, so -3.25 gives "-325" and 3.25
                // gives "+325".
                result = "-" + moneyDecimal.ToString().Substring(1, moneyDecimal.ToString().Length - 1);
            }
            else
            {
                result = "+" + moneyDecimal.ToString().Substring(0, moneyDecimal.ToString().Length);
            }
            return result;
        }

        public static double TimeSpanToDouble(this TimeSpan timeSpan)
        {
            // Cuts to whole 15-minute units before dividing by 4, so 38 minutes gives 2 units,
            // i.e. 0.5.
            return ((int)(timeSpan.TotalMinutes) / 15) / (double)4;
        }

        public static TimeSpan DoubleToTimeSpan(this double value)
        {
            // Only quarter-hour multiples pass; 0.5 becomes 30 minutes.
            if (value % 0.25 != 0)
                throw new ArgumentOutOfRangeException("Received double value has to a valid hour, every 15 minutes is .25 hours");
            return TimeSpan.FromMinutes(value / 0.25 * 15);
        }
    }
}
