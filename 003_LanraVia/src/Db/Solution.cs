namespace LanraVia.Db
{
    /// <summary>
    /// What to do with a record that is already in the destination: rename, ignore, merge or
    /// replace it; NewName for renaming.
    /// </summary>
    public class Solution
    {
        public eAction Action { get; set; }
        public string NewName { get; set; }
    }
}
