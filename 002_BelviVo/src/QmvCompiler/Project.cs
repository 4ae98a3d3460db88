namespace QmvCompiler
{
    public class Project
    {
    }
}
