namespace LanraVia.Db
{
    public enum enum_tn
    {
        tn_neo_media,
        tn_neo_pictures,
        tn_neo_ref
    }
}
