namespace LanraVia.Db
{
    /// <summary>
    /// Gives the records of a selection a new name: a single one the name itself, several the
    /// name with their number in the selection ("Name 1", "Name 2"...).
    /// </summary>
    public class RenameX
    {
        private readonly Selection _selection;

        public RenameX(string a_name, Selection a_selection)
        {
            _selection = a_selection;
        }

        public string GetName(string a_name, IMarkEx a_markex)
        {
            if (_selection == null || _selection.Count <= 1)
                return a_name;
            return a_name + " " + (_selection.IndexOf(a_markex) + 1);
        }
    }
}
