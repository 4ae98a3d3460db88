namespace Wj
{
    public class HjB
    {
        public class vb1
        {
            public class LJw
            {
            }
        }
    }
}
