using QvWpd;
using BelviVo;
using System;
using System.Collections.Generic;

namespace ZensaLix.Usb
{
	public class WpdHelper
	{
		internal static void Send(QvWpd.PortableDevice device, string destfolderid, List<string> files, bool delete)
		{
			// Any exception stops the remaining files unsent and is passed on to the caller.
			try
			{
				device.Connect();
				foreach (string text in files)
				{
					device.TransferContentToDevice(text, destfolderid);
					bool flag = delete;
					if (flag)
					{
						// Trashing runs only after the transfer call returns, so a file whose
						// transfer throws is kept.
						QvxApp.FileOperations.DeleteToTrashbin(text);
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				// Runs even when Connect throws.
				device.Disconnect();
			}
		}

		public WpdHelper()
		{
		}
	}
}
