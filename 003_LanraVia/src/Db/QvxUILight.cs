namespace LanraVia.Db
{
    public class QvxUILight
    {
        public class Calc
        {
            public class Button
            {
            }
        }
    }
}
