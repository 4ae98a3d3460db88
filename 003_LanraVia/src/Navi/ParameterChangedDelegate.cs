namespace LanraVia.Navi
{
    public delegate void ParameterChangedDelegate(LanraVia.Navi.Profiles.Profile a_0);
}
