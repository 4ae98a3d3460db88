namespace LanraVia.Db
{
    public class Solution
    {
    }
}
