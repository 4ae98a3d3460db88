namespace LanraVia.Db
{
    /// <summary>
    /// Opens the popup of a dashboard panel; the sender is what was clicked, null for the panel.
    /// </summary>
    public delegate void DashPopupDelegate(object a_sender);
}
