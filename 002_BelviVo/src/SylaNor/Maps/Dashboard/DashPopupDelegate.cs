namespace SylaNor.Maps.Dashboard
{
    /// <summary>
    /// What a click on a dashboard panel runs; the parameter is what the panel's hit test asked
    /// for.
    /// </summary>
    public delegate void DashPopupDelegate(object parameter);
}
