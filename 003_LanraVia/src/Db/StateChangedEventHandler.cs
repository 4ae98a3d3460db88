namespace LanraVia.Db
{
    public delegate void StateChangedEventHandler();
}
