namespace LanraVia.Search
{
    public delegate void SearchFinishedDelegate();
}
