namespace Wj
{
    /// <summary>
    /// Base of the editions that set their own limits and feature answers (gji and wjv); it holds
    /// the licence module the edition was chosen by.
    /// </summary>
    public abstract class tja : SjY
    {
        private Uc _module;

        public abstract string Name { get; }

        public abstract string QvArticleNo { get; }

        public abstract int MaxCountDbs { get; }

        public abstract int o1hq();

        public abstract int s1hp();

        public abstract bool y1hd(string featureName);

        public abstract bool y1hd(Qjd feature);

        public bool u1hC(Qjd licenseKey)
        {
            return y1hd(licenseKey);
        }

        public Uc a1hc()
        {
            return _module;
        }

        public void E1hi(Uc value)
        {
            _module = value;
        }
    }
}
