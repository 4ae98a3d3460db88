/*
 * Library-specific exception types derived from GxException, each supplying its message through an
 * override of GetErrMsgCode. IndexOutOfRange returns an error code token and any caller can
 * construct it. The other three return readable sentences and have internal constructors, so only
 * code inside this assembly can create them. Those three also override Dispose with the same
 * shape: their empty CleanUp runs first, and then base.Dispose receives the same flag. The base
 * call sits in a finally block, so the base class still cleans up if CleanUp throws.
 */
using System.Runtime.ExceptionServices;
//----------------------------------------------------------------------------
namespace GarXface.Exceptions
{
    //##########################################################################
    public class IndexOutOfRange : GxException
    {
        //===============================================================
        public IndexOutOfRange()
        {
        }

        //===============================================================
        internal override string GetErrMsgCode()
        {
            // This type is distinct from System.IndexOutOfRangeException. The collection indexers
            // in GarXface.Collections throw the System type, so a catch for this class does not
            // see their failures.
            return "GX_ERR_INDEX_OUT_OF_RANGE";
        }
    }

    //##########################################################################
    public class InvalidProtocolCapability : GxException
    {
        internal InvalidProtocolCapability() { }

        //------------------------------------------------------------
        void
        CleanUp()
        {
        }

        //===============================================================
        internal override string GetErrMsgCode()
        {
            // Text handed to GxException as this error's message. Unlike IndexOutOfRange, it is a
            // full sentence rather than a code token.
            return "An invalid protocol value has been received from the GPS.";
        }

        //===============================================================
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // CleanUp is empty, so the only work on this path is base.Dispose(true). Code
                    // added to CleanUp would run before the base class cleans up.
                    CleanUp();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the false path the local CleanUp is skipped, so it runs only for an explicit
                // Dispose.
                base.Dispose(false);
            }
        }
    }


    //##########################################################################
    public class ProtocolCapabilitiesNotSet : GxException
    {
        internal ProtocolCapabilitiesNotSet() { }

        //------------------------------------------------------------
        void
        CleanUp()
        {
        }

        //===============================================================
        internal override string GetErrMsgCode()
        {
            // Message text for this error, returned as-is to GxException.
            return "Protocol Capibilities not set.";
        }

        //===============================================================
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Same order as InvalidProtocolCapability: the empty local CleanUp first, then
                    // the base class inside finally.
                    CleanUp();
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
    }

    //=======================================================================
    public class UnexpectedProtocolValue : GxException
    {
        internal UnexpectedProtocolValue() { }

        //------------------------------------------------------------
        void
        CleanUp()
        {
        }

        //===============================================================
        internal override string GetErrMsgCode()
        {
            // Message text for this error, returned as-is to GxException.
            return "Unexpected protocol value.";
        }

        //===============================================================
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    CleanUp();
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
    }

    //##########################################################################
    public class UnsupportedDataType : GxException
    {
        internal UnsupportedDataType() { }

        //------------------------------------------------------------
        void
        CleanUp()
        {
        }

        //===============================================================
        internal override string GetErrMsgCode()
        {
            // Message text for this error, returned as-is to GxException.
            return "Unsupported datatype.";
        }

        //===============================================================
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    CleanUp();
                }
                finally
                {
                    // Runs even if CleanUp throws, so the base class always gets its Dispose(true)
                    // call on this path.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
