namespace SylaNor.Marks
{
    public class MarksDisplay
    {
    }
}
