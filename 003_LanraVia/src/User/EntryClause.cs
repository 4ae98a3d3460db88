namespace LanraVia.User
{
    /// <summary>
    /// A condition of a server query, joined to the ones before it by the operator.
    /// </summary>
    public class EntryClause
    {
        public EntryClause(LogicOP op, string clause)
        {
            Op = op;
            Clause = clause;
        }

        public LogicOP Op { get; set; }

        public string Clause { get; set; }
    }
}
