namespace LanraVia.User
{
    /// <summary>
    /// Join conditions of a server query.
    /// </summary>
    public class joins
    {
        public string Projauth { get; set; }

        public string Projember1234 { get; set; }

        public string Projupdate { get; set; }

        public string Projupload { get; set; }
    }
}
