/*
 * Base exception for the library. Message returns the text from GetErrMsgCode, which each subclass
 * overrides with its own text. GetErrMsg instead uses that text as a key into the assembly's
 * ExceptionMsgs resources and, if the lookup throws, returns the message of the lookup's
 * exception. DisposeStoredPointers is empty, so Dispose frees nothing.
 */
using System;
using System.Resources;
using System.Reflection;
using GarXface4;

namespace GarXface.Exceptions
{
	public class GxException : System.Exception, IDisposable
	{
		#region Constructors
		internal GxException() : base()
		{
		}
		
		protected virtual void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				DisposeStoredPointers();
			}
		}
		
		private void DisposeStoredPointers()
		{
		}
		
		#endregion
		
		#region Internal Methods
		internal virtual string GetErrMsgCode()
		{
			return ("General Exception");
		}
		
		internal string GetErrMsg()
		{
			
			string errMsg;
			try
			{
				ResourceManager errResManager;
				errResManager = new ResourceManager("ExceptionMsgs", GetType().Assembly);
				string errorCode = GetErrMsgCode();
				

				// ResourceManager.GetString returns null for a missing key, so callers can get
				// null here rather than an exception.
				errMsg = errResManager.GetString(errorCode);
				return errMsg;
			}

			catch(Exception ex)
			{
				// On a failed lookup the caller receives the lookup's own error text instead of
				// the code.
				string strE = ex.Message;
				return strE;
			}			
		}
		#endregion
		
		#region Properties
		public override string Message
		{
			get
			{
				return (GetErrMsgCode());
			}
		}
		#endregion
		
		#region IDisposable
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
        #endregion
	}
}
