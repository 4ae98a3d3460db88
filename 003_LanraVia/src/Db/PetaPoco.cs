namespace LanraVia.Db
{
    public class PetaPoco
    {
    }
}
