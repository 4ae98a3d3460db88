namespace LanraVia.Db
{
    public enum YAxisMode
    {
        Altitude,
        Cadence,
        CumAltsDown,
        CumAltsUp,
        Heartrate,
        Scale,
        Speed
    }
}
