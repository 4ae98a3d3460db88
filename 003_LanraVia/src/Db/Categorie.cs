namespace LanraVia.Db
{
    public class Categorie
    {
    }
}
