namespace LanraVia.Portal
{
    /// <summary>
    /// A module (licensed article) as the account server lists it.
    /// </summary>
    public class ModuleInfo
    {
        public string Name { get; set; }

        public string QvArticleNo { get; set; }

        public string QvProductNo { get; set; }

        public bool Updateable { get; set; }

        public string NvyType { get; set; }

        public int VirginIdTokenVersion { get; set; }
    }
}
