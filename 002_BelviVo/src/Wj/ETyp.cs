namespace Wj
{
    public enum ETyp
    {
        IS_Erfahrungsschatz
    }
}
