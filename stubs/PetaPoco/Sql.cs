// Replacement for Sql of PetaPoco: an SQL statement built from fragments, each with its parameter
// values.
using System.Collections.Generic;
using System.Text;

namespace PetaPoco
{
    public class Sql
    {
        private readonly StringBuilder _sql = new StringBuilder();
        private readonly List<object> _arguments = new List<object>();

        public static Sql Builder => new Sql();

        public Sql Append(string sql, params object[] args)
        {
            if (_sql.Length > 0)
                _sql.Append('\n');
            _sql.Append(sql);
            _arguments.AddRange(args);
            return this;
        }
    }
}
