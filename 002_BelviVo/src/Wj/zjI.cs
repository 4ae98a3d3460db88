/*
 * Enforces the maintenance period of the current licence, taken from QvxApp.ActualVersion. The
 * static constructor loads the previous setups from the OEM configuration once, and GetLastSetup
 * picks the newest one released by the expiry date so the running or requested version can be
 * compared with it. Check warns before expiry or blocks a newer build, while VlY and clJ report
 * their result as a bool. All warnings go through ShowExpiredMessage, which offers to open the
 * shop page.
 */
using Eto.Forms;
using LanraVia.Localization;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Wj;

public class zjI
{
	private static List<DjW> previousSetups;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Check()
	{
		Uc actualVersion = ((SjY)QvxApp.ActualVersion).a1hc();
		Version qvxAssemblyVersion = HelperAssemblies.QvxAssemblyVersion;
		if (actualVersion == null)
		{
			return;
		}
		if (actualVersion.AC())
		{
			return;
		}
		if (actualVersion.KY())
		{
			return;
		}
		if (!actualVersion.Do())
		{
			// Days left are rounded, so 27.4 gives 27 and warns, while 27.6 gives 28 and returns;
			// an expiry already passed gives a negative count and also warns.
			double num = Math.Round((actualVersion.Expires - DateTime.Now).TotalDays);
			if (!(num < 28.0))
			{
				return;
			}
			ShowExpiredMessage(string.Format(AppResources.Maintenance4, actualVersion.Name, num), actualVersion.QvArticleNo, ((g77)QvxApp.OemConfig).ShopRenewalCoupon);
			return;
		}
		DjW lastSetup = GetLastSetup(actualVersion.Expires);
		if (qvxAssemblyVersion > lastSetup.Version)
		{
			ShowExpiredMessage(string.Format(AppResources.Maintenance1 + SJ0.Q903(1692) + AppResources.Maintenance2, qvxAssemblyVersion, actualVersion.Expires, lastSetup.Alm()), actualVersion.QvArticleNo, string.Empty);
			if (Helper.MessageBoxShowYesNo(string.Format(AppResources.Maintenance3, lastSetup.Alm()), null, MessageBoxDefaultButton.Yes))
			{
				Helper.OpenUrl(lastSetup.Alm());
			}
			// After the prompts the current version object is replaced by a new sjG, so later
			// reads of QvxApp.ActualVersion see that object.
			QvxApp.ActualVersion = new sjG();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool VlY(object version)
	{
		Uc actualVersion = ((SjY)QvxApp.ActualVersion).a1hc();
		if (actualVersion.KY())
		{
			return true;
		}
		if (!actualVersion.Do())
		{
			return true;
		}
		DateTime expires = actualVersion.Expires;
		DjW lastSetup = GetLastSetup(expires);
		if ((Version)version > lastSetup.Version)
		{
			ShowExpiredMessage(string.Format(AppResources.Maintenance1, version, expires), actualVersion.QvArticleNo, string.Empty);
			return false;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool clJ()
	{
		Uc actualVersion = ((SjY)QvxApp.ActualVersion).a1hc();
		if (actualVersion.KY())
		{
			return true;
		}
		if (!actualVersion.Do())
		{
			return true;
		}
		ShowExpiredMessage(string.Format(AppResources.SupportExpiredMessage, actualVersion.Expires), actualVersion.QvArticleNo, string.Empty);
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static DjW GetLastSetup(DateTime expires)
	{
		// Sorting by date lets the loop keep the last setup not after expires; with dates 10, 20
		// and 30 and an expiry of 25 it returns 20. If none qualifies, the newest setup stays the
		// result, and an empty list makes Last throw.
		List<DjW> list = (from s in previousSetups
			orderby s.Date
			select s).ToList();
		DjW djW = list.Last();
		foreach (DjW item in list)
		{
			if (item.Date <= expires)
			{
				djW = item;
			}
		}
		return djW;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void ShowExpiredMessage(string message, string articleNo = "DrasaZa X", string coupon = "")
	{
		string text = message + SJ0.Q903(6586) + string.Format(AppResources.Maintenance5, ((g77)QvxApp.OemConfig).ShopName);
		if (!string.IsNullOrEmpty(coupon))
		{
			text = text + SJ0.Q903(6586) + string.Format(AppResources.Maintenance6, coupon);
		}
		if (Helper.MessageBoxShowYesNo(text, null, MessageBoxDefaultButton.Yes))
		{
			Helper.OpenUrl(((g77)QvxApp.OemConfig).q1hR(articleNo));
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static zjI()
	{
		previousSetups = ((g77)QvxApp.OemConfig).AllPreviousSetups;
	}
}
