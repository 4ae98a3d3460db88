namespace LanraVia.Qmv
{
    public enum FontFace
    {
        HersheyDuplex
    }
}
