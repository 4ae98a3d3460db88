namespace LanraVia.Db
{
    public enum QuestionResult
    {
        Cancel,
        Yes,
        No
    }
}
