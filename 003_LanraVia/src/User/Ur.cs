namespace LanraVia.User
{
    /// <summary>
    /// A field selected by a server query.
    /// </summary>
    public class Ur
    {
        public string FieldName { get; set; }
    }
}
