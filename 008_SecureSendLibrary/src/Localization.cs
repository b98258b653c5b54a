namespace SecureSendLibrary
{
	/// <summary>
	/// An entry of the service's province or specialty list: the id that SearchForProvider takes
	/// as provinceId or specialtyId, with its English and French names.
	/// </summary>
	public class Localization
	{
		public int Id { get; set; }
		public string NameEn { get; set; }
		public string NameFr { get; set; }
	}
}
