/*
 * Keeps a per-point record of case counts for a map layer and turns it into display text.
 * Localiztion holds a fixed table of a key, a German text and an alternative text, built once by
 * its static constructor, and Text picks one column by a flag read at that time. CovidData extends
 * Waypoint with country, province, three counts and a dated history. Its Name and Info are rebuilt
 * on every read from these fields, the History list and GlobalCasesLayer, and anything written to
 * them is discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;

namespace SylaNor.Maps.Source.Covid19
{
    class Localiztion
    {
        /// <summary>
        /// Runs once, before the first call to Text, so _table is full before any lookup. _isGerman
        /// is copied here, so a later change to HelperX.IsGerman does not change which column is
        /// returned.
        /// </summary>
        static Localiztion()
        {
            _isGerman = HelperX.IsGerman;
            _table = new List<Tuple<string, string, string>>();

            Add("Date", "Datum", "Datum");
            Add("Registered", "Anzahl Best‰tigter", "Registriert");
            Add("Deaths", "Anzahl Toter", "Tod");
            Add("Recovered", "Anzahl Geheilter", "Genesen");
            Add("DeltaRegistered", "Relative ƒnderung der Anzahl Best‰tigter am Folgetag in % gegen¸ber aktuellem Tag (r˙tlich: neg., blˆulich: pos.)", "Delta registriert (prozentual relativ)");
            Add("DeltaDeaths", "Relative ƒnderung der Anzahl verstorbener am Folgetag in % gegen¸ber aktuellem Tag (r˙tlich: neg., blˆulich: pos.)", "Delta Tote (prozentual relativ)");
            Add("DeltaRecovered", "Relative ƒnderung der Anzahl Geheilter am Folgetag in % gegen¸ber aktuellem Tag (r˙tlich: neg., blˆulich: pos.)", "Delta genesen (prozentual relativ)");
            Add("HylineByRegistered", "Min/Avg/Max-Werte aller Zeiten", "Min/Avg/Max-Werte aller Zeiten");
            Add("HylineByDeaths", "Min/Avg/Max-Werte aller Zeiten", "Min/Avg/Max-Werte aller Zeiten");
            Add("HylineByRecovered", "Min/Avg/Max-Werte aller Zeiten", "Min/Avg/Max-Werte aller Zeiten");
            Add("HylineDiagByRegistered", "Im Verlauf pro Tag (Rot=negativer ƒnderung, Blau=positiver ƒnderung)", "Reg.verlauf pro Tag (Rot=neg.delta, Blau=pos.delta)");
            Add("HylineDiagByDeaths", "Im Verlauf pro Tag (Rot=negativer ƒnderung, Blau=positiver ƒnderung)", "Tote-Verlauf pro Tag (Rot=neg.delta, Blau=pos.delta)");
            Add("HylineDiagByRecovered", "Im Verlauf pro Tag (Rot=negativer ƒnderung, Blau=positiver ƒnderung)", "Genesene-Verlauf pro Tag (Rot=neg.delta, Blau=pos.delta)");
            Add("HylineDiagLogScale", "Logarithmische Skalierung", "Loga.skalierung");
            Add("HylineDiagLinearScale", "Lineare Skalierung", "Linearskalierung");
            Add("Max: ", "Max: ", "Max: ");
            Add("Min: ", "Min: ", "Min: ");
            Add("Avg: ", "Durch: ", "≈ì: ");

            Add("First case reported: ", "Erster Best‰tigenter: ", "Infektionsbeginn: ");
            Add("Confirmed: ", "Best‰tigte: ", "Registrierte: ");
            Add("prev day", "Vortag", "V.tag");
            Add("Recovered: ", "Geheilte: ", "Genesene: ");
            Add("Deaths: ", "Tote: ", "Tote: ");
            Add("Last record: ", "Stand: ", "Stand: ");
            Add("\r\nClick to view details", "\r\nKlick f¸r Details", "\r\nKlick f¸r Details");
        }

        private static bool _isGerman;
        private static List<Tuple<string, string, string>> _table;

        private static void Add(string key, string german, string alternative)
        {
            _table.Add(new Tuple<string, string, string>(key, german, alternative));
        }

        internal static string Text(string key)
        {
            // Find returns the first match in insertion order, so a duplicate key added later
            // would never be returned.
            var entry = _table.Find(t => Extensions.EqualCaseInvariant(t.Item1, key));
            if (entry is null)
                return key;
            // The third column is returned whenever the flag is false.
            return _isGerman ? entry.Item2 : entry.Item3;
        }
    }

    public class CovidData : Waypoint
    {
        private string _CountryRegions;
        private string _ProvinceState;
        private int _Confirmed;
        private int _Recovered;
        private int _Deaths;
        private double _DaysDouble;
        private List<Tuple<DateTime, int, int, int, double, double, double>> _History;

        public string CountryRegions { get => _CountryRegions; set => _CountryRegions = value; }

        public string ProvinceState { get => _ProvinceState; set => _ProvinceState = value; }

        public override string Name
        {
            // The province part is empty when ProvinceState is null or empty; otherwise it is a
            // separator string followed by the province. The count and the formatted value come
            // from GlobalCasesLayer for this point.
            get => string.Format(Wj.SJ0.Q903(30146),
                CountryRegions,
                string.IsNullOrEmpty(ProvinceState) ? "" : Wj.SJ0.Q903(1490) + ProvinceState,
                Units.FormatInt1000(GlobalCasesLayer.CountForMode(this)),
                GlobalCasesLayer.E1s(this).ToString(Wj.SJ0.Q903(30190)) + Wj.SJ0.Q903(30200),
                GlobalCasesLayer.npz());
            // The assigned value is ignored, so Name always reflects the current data.
            set { }
        }

        public override string Info
        {
            // The format template is itself looked up through Localiztion.Text, so if its key is
            // missing from the table the key is used as the template. The nine arguments fill its
            // placeholders in this order.
            get => string.Format(Localiztion.Text(Wj.SJ0.Q903(28512)),
                FirstCase, Units.FormatInt1000(Confirmed), $"{CasesPrevDayPercent.ToString(Wj.SJ0.Q903(30190))}{Wj.SJ0.Q903(30200)}",
                    Units.FormatInt1000(Recovered), $"{RecoveredPrevDayPercent.ToString(Wj.SJ0.Q903(30190))}{Wj.SJ0.Q903(30200)}",
                    Units.FormatInt1000(Deaths), $"{DeathPrevDayPercent.ToString(Wj.SJ0.Q903(30190))}{Wj.SJ0.Q903(30200)}",
                    Datetime.ToShortDateString(),
            Wj.SJ0.Q903(30206) + Environment.NewLine + Wj.SJ0.Q903(30432));
            // The assigned value is ignored, like the Name setter.
            set { }
        }

        /// <summary>
        /// Concatenation treats a null part as empty, so a point without a province gets just the
        /// country as its key.
        /// </summary>
        public string Key => CountryRegions + ProvinceState;
        public int Confirmed { get => _Confirmed; set => _Confirmed = value; }
        public int Recovered { get => _Recovered; set => _Recovered = value; }
        public int Deaths { get => _Deaths; set => _Deaths = value; }
        public double DaysDouble { get => _DaysDouble; set => _DaysDouble = value; }

        public string FirstCase
        {
            // With an empty history, the same string that Name uses as the province separator is
            // shown in place of a date.
            get { return History.Count <= 0 ? Wj.SJ0.Q903(1490) : History.First().Item1.ToShortDateString(); }
        }

        public double CasesPrevDayPercent
        {
            // The three percentage properties read the last history entry: Item5 for cases, Item6
            // for recovered and Item7 for deaths. FirstCase reads the first entry, so both expect
            // History to run from oldest to newest.
            get { return History.Count <= 0 ? 0 : History.Last().Item5; }
        }

        public double RecoveredPrevDayPercent
        {
            get { return History.Count <= 0 ? 0 : History.Last().Item6; }
        }

        public double DeathPrevDayPercent
        {
            get { return History.Count <= 0 ? 0 : History.Last().Item7; }
        }

        /// <summary>
        /// The getter hands out the stored list itself, so changes a caller makes to it show up in
        /// FirstCase and the percentages.
        /// </summary>
        public List<Tuple<DateTime, int, int, int, double, double, double>> History
        {
            get => _History;
            set => _History = value;
        }
    }
}
