/*
 * Describes one released setup: its version, edition flags, release date and download file name,
 * as held in the OEM configuration's list of previous setups. Alm turns the file name into a full
 * download address, and ToString joins the version and the date for display.
 */
using BelviVo;
using LanraVia.Localization;
using System;
using System.Runtime.CompilerServices;
namespace Wj;

public class DjW
{
	public Version Version
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set;
	}

	public bool IsStudentVersion
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set;
	}

	public bool IsStandardVersion
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set;
	}

	public bool IsProfessionalVersion
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set;
	}

	public DateTime Date
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set;
	}

	public string Download
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public string Alm()
	{
		// The OEM InstallerWin value is used as a format template with Download as its only
		// argument, and InstallDownloadPath is prefixed with no separator added.
		string download = string.Format(((g77)QvxApp.OemConfig).InstallerWin, Download);
		return ((g77)QvxApp.OemConfig).InstallDownloadPath + download;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		string text = Version.ToString();
		string str = SJ0.Q903(902);
		return text + str + Date.ToString();
	}
}
