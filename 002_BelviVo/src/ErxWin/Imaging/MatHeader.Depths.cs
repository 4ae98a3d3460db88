namespace ErxWin.Imaging
{
    public partial struct MatHeader
    {
        public enum dbL
        {
            Cv8U,
            Cv8S,
            Cv16U,
            Cv16S,
            Cv32S,
            Cv32F,
            Cv64F
        }
    }
}
