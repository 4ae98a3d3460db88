namespace Wj
{
    /// <summary>
    /// An edition of the program: what it allows (y1hd) and what it shows (u1hC). The editions
    /// implement it with their own members; QvxApp.ActualVersion holds the running one.
    /// </summary>
    public interface SjY
    {
        string Name { get; }

        string QvArticleNo { get; }

        /// <summary>
        /// The licence module the edition was chosen by; null for an edition without one.
        /// </summary>
        Uc a1hc();

        void E1hi(Uc value);

        bool y1hd(string featureName);

        bool y1hd(Qjd feature);

        bool u1hC(Qjd licenseKey);

        /// <summary>
        /// Whether a command of this feature may run; the same answer as y1hd.
        /// </summary>
        bool AllowedBusy(Qjd feature) => y1hd(feature);

        /// <summary>
        /// Whether a command of this feature is shown; the same answer as u1hC.
        /// </summary>
        bool VisibleBusy(Qjd feature) => u1hC(feature);

        /// <summary>
        /// Article number and name handed to the "feature not in this edition" report.
        /// </summary>
        string pyN => QvArticleNo;

        string pyi => Name;

        /// <summary>
        /// The subscription type the edition is sold as: its article number.
        /// </summary>
        string qyf => QvArticleNo;

        /// <summary>
        /// The licence module of the edition; null without one.
        /// </summary>
        Uc GetLicense() => a1hc();

        /// <summary>
        /// The edition's icon is named after it.
        /// </summary>
        string GetIconName() => Name;

        /// <summary>
        /// The icon of the splash screen: the edition's icon.
        /// </summary>
        string fix_qv() => GetIconName();

        /// <summary>
        /// True when the feature is not (yet) in this edition.
        /// </summary>
        bool NotYet(Qjd feature) => !y1hd(feature);

        bool HasFlag(Qjd feature) => y1hd(feature);

        /// <summary>
        /// Whether the edition lists all data types, not only database files, Excel and PDF.
        /// </summary>
        bool DatatypesEx() => y1hd(Qjd.DatatypesEx);
    }
}
