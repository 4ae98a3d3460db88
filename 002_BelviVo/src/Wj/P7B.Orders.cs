/*
 * Fetches a client's orders, attaches matching state records to each and sets its status; also
 * saves a customer after a successful authentication check, and fetches a device record,
 * registering the device first when none exists.
 */
using LanraVia;
using LanraVia.User;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wj;

namespace Wj
{
	internal partial class P7B
	{
		public static async Task<List<Uc>> GetClientOrders(int clientid)
		{
			Uc[] array = await P7B.VKA<Uc[]>(SJ0.Q903(173338), clientid.ToString());
			Uc[] arrorders = array;
			List<Uc> result;
			if (arrorders == null)
			{
				result = new List<Uc>();
			}
			else
			{
				// All order serials are joined into one string, so the states come back from a
				// single request.
				string a_str = string.Join(SJ0.Q903(12948), from w in arrorders
				select w.Serial);
				l7I[] orderstates = await P7B.VKA<l7I[]>(SJ0.Q903(173374), a_str);
				for (int i = 0; i < arrorders.Length; i++)
				{
					Uc ai = arrorders[i];
					// Each order keeps only the states with its own PriceId, or an empty list if
					// that request returned null.
					ai.bg((orderstates == null) ? new List<l7I>() : orderstates.Where(delegate(l7I a)
					{
						int price_id = ai.PriceId;
						return a.PriceId == price_id;
					}).ToList<l7I>());
					// A nonzero Locked decides the status before the hR.KM check on Serial.
					ai.OrderStatus = ((ai.Locked != 0) ? SJ0.Q903(5734) : (hR.KM(ai.Serial) ? SJ0.Q903(5692) : SJ0.Q903(294)));
				}
				result = arrorders.ToList<Uc>();
			}
			return result;
		}

		public static async Task<int> RegisterJtlCustomer(Authentification auth, int jtlkunde)
		{
			int result;
			if (!auth.IsOk)
			{
				// Failed authentication returns 0 without saving anything.
				result = 0;
			}
			else
			{
				result = await P7B.SaveClient(new a7O
				{
					JtlKunde = jtlkunde
				});
			}
			return result;
		}

		public static async Task<L76> CreateOrder(string creator, jM deviceid)
		{
			// A null or empty creator is passed on unfiltered.
			string str = string.IsNullOrEmpty(creator) ? creator : HelperX.Filter_09azAZ(creator, false, false);
			L76 result = await P7B.jK7(deviceid);
			if (result == null)
			{
				await P7B.RegisterDevices(deviceid, str);
				result = await P7B.jK7(deviceid);
				// UKy is set only on a record fetched after registration.
				result.UKy = true;
			}
			return result;
		}
	}
}
