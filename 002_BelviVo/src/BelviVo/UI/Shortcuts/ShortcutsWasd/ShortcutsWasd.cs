namespace BelviVo.UI.Shortcuts.ShortcutsWasd
{
    public static class ShortcutsWasd
    {
    }
}
