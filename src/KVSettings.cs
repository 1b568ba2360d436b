/*
 * Stores one string value per unique key as a SQLite table row.
 */
using SQLite;
using Newtonsoft.Json;
using Xamarin.Forms;


namespace branoria
{
	public class KVSettings
	{
		public KVSettings() { }



		[PrimaryKey]
		public string Key { get; set; }

		public string Value { get; set; }
	}
}
