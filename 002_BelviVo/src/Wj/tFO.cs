namespace Wj
{
    public class tFO
    {
        public enum ebf
        {
            ButtonClick,
            KXb,
            MarksRemoved
        }
    }
}
