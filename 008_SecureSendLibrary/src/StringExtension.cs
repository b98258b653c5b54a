/*
 * Trims a string and turns null or whitespace-only input into "".
 */
using System;

namespace SecureSendLibrary
{
	public static class StringExtension
	{
		public static string TrimIfNotNull(this string value)
		{
			return !string.IsNullOrWhiteSpace(value) ? value.Trim() : "";
		}
	}
}
