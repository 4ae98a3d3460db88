namespace Wj
{
    /// <summary>
    /// One request line: the command word (upper case) and the rest of the line.
    /// </summary>
    public class cwn
    {
        public cwn(string line)
        {
            line = (line ?? string.Empty).Trim();
            int space = line.IndexOf(' ');
            Command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
            Argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        }

        public string Command { get; }

        public string Argument { get; }
    }
}
