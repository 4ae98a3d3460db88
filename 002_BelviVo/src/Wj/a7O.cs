/*
 * Holds one account record (id, timestamps, email, password, JtlKunde number) that Newtonsoft.Json
 * reads and writes under fixed keys.
 */
using System;

using Newtonsoft.Json;

namespace Wj
{
	public class a7O 
	{
		int id;
		[JsonProperty ("Id")]
		public int Id { get { return id;} set {id = value;}}
		DateTime created;
		[JsonProperty ("Created")]
		public DateTime Created { get { return created;} set {created = value;}}
		DateTime updated;
		[JsonProperty ("Updated")]
		public DateTime Updated { get { return updated;} set {updated = value;}}
		string email;
		[JsonProperty ("Email")]
		public string Email { get { return email;} set {email = value;}}
		string password;
		[JsonProperty ("Password")]
		public string Password { get { return password;} set {password = value;}}
		int jtlKunde;
		/// <summary>
		/// Renaming a property is safe for JSON, because the attribute names pin each key.
		/// </summary>
		[JsonProperty ("JtlKunde")]
		public int JtlKunde { get { return jtlKunde;} set {jtlKunde = value;}}
		// end of class
	}
}
