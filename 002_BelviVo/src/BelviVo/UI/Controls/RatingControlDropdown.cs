/*
 * Offers ratings 0–5 in a picker whose labels come from a list built once per type: the no-rating
 * text first, then one to five asterisks. StarsText and TryParseRating convert between counts and
 * star strings by using the asterisk character.
 */
using System;
using System.Collections.Generic;
using LanraVia.Localization;

namespace BelviVo.UI.Controls
{
    public class RatingControlDropdown : OptionPicker<int>
    {
        private static string blackstar;
        private static readonly List<string> filterRatings;

        public RatingControlDropdown(string label, int spacing = 0, int labelWidth = 0, int comboboxHeight = 0)
            : base(label, spacing, labelWidth, comboboxHeight)
        {
            // Label i pairs with Values[i], so each label's index equals its rating.
            ValueLabels = FilterRatings;
            Values = new List<int>() { 0, 1, 2, 3, 4, 5 };
            SelectedItem = 0;
            ToolTip = AppResources.Rating;
        }

        static RatingControlDropdown()
        {
            blackstar = "*";
            List<string> ratings = new List<string>();
            ratings.Add(AppResources.NoRating);
            ratings.Add(blackstar);
            ratings.Add(string.Concat(blackstar, blackstar));
            ratings.Add(string.Concat(blackstar, blackstar, blackstar));
            ratings.Add(string.Concat(blackstar, blackstar, blackstar, blackstar));
            ratings.Add(string.Concat(new string[] { blackstar, blackstar, blackstar, blackstar, blackstar }));
            filterRatings = ratings;
        }

        /// <summary>
        /// StarsText(3) gives "***". A negative count makes the string constructor throw.
        /// </summary>
        public static string StarsText(int count)
        {
            if (count == 0)
            {
                return "";
            }
            return new string(blackstar[0], count);
        }

        public static List<string> FilterRatings
        {
            get
            {
                return filterRatings;
            }
        }

        /// <summary>
        /// The value must be a string. Its rating is the number of asterisks: "***" splits into 4
        /// pieces, giving 3. "RATING_TEXT" contains none, so it parses as 0.
        /// </summary>
        public static bool TryParseRating(object value, out int rating)
        {
            string text = (string)value;
            if (text == FilterRatings[0])
            {
                rating = 0;
                return true;
            }
            if (text.Contains(blackstar) || text == "RATING_TEXT")
            {
                rating = text.Split(new char[] { blackstar[0] }).Length - 1;
                return true;
            }
            // Any other text is rejected, with rating set to 0.
            rating = 0;
            return false;
        }
    }
}
