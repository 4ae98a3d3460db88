namespace LanraVia.DragDrop
{
    public enum DropAction
    {
        None,
        Copy,
        Move,
        Link,
        Failed,
        Ask,
        Reference,
        Shortcut,
        Skip,
        Unknown
    }
}
