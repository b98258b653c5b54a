/*
 * Lets IsNullOrWhiteSpace be called as an extension, even on null.
 */
namespace SecureSendLibrary
{
	public static class ExtensionMethods
	{
		public static bool IsNullOrWhiteSpace(this string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}
	}
}
