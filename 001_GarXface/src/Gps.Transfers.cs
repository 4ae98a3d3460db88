namespace GarXface
{
    /// <summary>
    /// Opening and closing the unit and the transfers. Each native call returns an error code;
    /// any code but 0 is thrown as the matching exception of GarXface.Exceptions.
    /// </summary>
    unsafe public partial class Gps
    {
        //===============================================================
        public void Open(Devices.GpsDevice device)
        {
            Check(Module1.GarXface4_Gps_Open(m_pGps, device.GetDevice()));
        }

        //===============================================================
        public void Close()
        {
            Check(Module1.GarXface4_Gps_Close(m_pGps));
        }

        //===============================================================
        public void RxUnitID()
        {
            Check(Module1.GarXface4_Gps_ProtocolVer(m_pGps));
        }

        //===============================================================
        // The transfers take a native progress notifier; the one that would raise the Notify*
        // events through Fire_* belongs to the native half, so none is passed.
        public void RxWaypoints()
        {
            Check(Module1.GarXface4_Gps_ReadWayPts(m_pGps, null));
        }

        //===============================================================
        public void TxWaypoints()
        {
            Check(Module1.GarXface4_Gps_SendWaypoints(m_pGps, null));
        }

        //===============================================================
        public void RxRoutes()
        {
            Check(Module1.GarXface4_Gps_ReadRoutes(m_pGps, null));
        }

        //===============================================================
        public void TxRoutes()
        {
            Check(Module1.GarXface4_Gps_SendRoutes(m_pGps, null));
        }

        //===============================================================
        public void RxTrackLogs()
        {
            Check(Module1.GarXface4_Gps_ReadTrackLog(m_pGps, null));
        }

        //===============================================================
        public void TxTrackLogs()
        {
            Check(Module1.GarXface4_Gps_SendTrackLog(m_pGps, null));
        }

        //===============================================================
        static void Check(int errCode)
        {
            if (errCode != 0)
            {
                Module1.HandleGxExceptions(errCode);
            }
        }
    }
}
