/*
 * Defines the concrete errors the library raises. Each is a GxException that differs only in the
 * text its GetErrMsgCode override returns, which the base Message property then reports. Each also
 * overrides Dispose(bool) to call its own empty DisposeStoredPointers and then, in a finally
 * block, pass the same flag on to the base, so the base step runs even if the subclass step
 * throws. Only DeviceAlreadyOpen has a public constructor; the others can be created only inside
 * this assembly.
 */
namespace GarXface.Exceptions
{
	public class CheckSumError : GxException
	{
		internal CheckSumError()
		{
		}
		
		private void DisposeStoredPointers()
		{
		}
		
		internal override string GetErrMsgCode()
		{
			// This literal is both the Message text and the key GetErrMsg looks up in
			// ExceptionMsgs.
			return ("Checksum error.");
		}
		
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					DisposeStoredPointers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// With bDisposing false only the base is called, and the base does nothing in that
				// case.
				base.Dispose(false);
			}
		}
	}

	public class DeviceAlreadyOpen : GxException
	{
		/// <summary>
		/// Public, unlike the constructors of the sibling errors, so code outside the assembly can
		/// create this one.
		/// </summary>
		public DeviceAlreadyOpen()
		{
		}
		
		private void DisposeStoredPointers()
		{
		}
		
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					DisposeStoredPointers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		internal override string GetErrMsgCode()
		{
			return ("This or another device is already open.");
		}
	}

	public class DeviceIOError : GxException
	{
		internal DeviceIOError()
		{
		}
		
		private void DisposeStoredPointers()
		{
		}
		
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					DisposeStoredPointers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		internal override string GetErrMsgCode()
		{
			// As with the other errors, changing this string also changes the resource key
			// GetErrMsg searches for.
			return ("Device I/O error.");
		}
	}

	public class DeviceNotOpen : GxException
	{
		internal DeviceNotOpen()
		{
		}
		
		private void DisposeStoredPointers()
		{
		}
		
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					DisposeStoredPointers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		internal override string GetErrMsgCode()
		{
			return ("The GPS device has not been opened.");
		}
	}

	public class DeviceNotResponding : GxException
	{
		internal DeviceNotResponding()
		{
		}
		
		private void DisposeStoredPointers()
		{
		}
		
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					DisposeStoredPointers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		internal override string GetErrMsgCode()
		{
			return ("There was no response from the GPS.");
		}
	}

	public class DeviceOpenError : GxException
	{
		internal DeviceOpenError()
		{
		}
		
		private void DisposeStoredPointers()
		{
		}
		
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				try
				{
					DisposeStoredPointers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		internal override string GetErrMsgCode()
		{
			return ("Cannot open specified communications port.");
		}
	}
}
