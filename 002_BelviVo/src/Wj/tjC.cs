namespace Wj
{
    /// <summary>
    /// A command or control behind a gate: the feature it needs, and how it follows the edition.
    /// </summary>
    public interface tjC
    {
        Qjd Allowed { get; }

        void SetAllowed(SjY edition);
    }
}
