namespace LanraVia.Db
{
    public enum eWhatIsChanging
    {
        Nothing
    }
}
