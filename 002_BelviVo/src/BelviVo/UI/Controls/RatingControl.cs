/*
 * Shows a rating as a horizontal row of five star buttons, each drawn as a black (filled) or white
 * (empty) star. A click works out the new rating, passes it to any OnNewValue handlers and then
 * redraws the stars. Setting SelectedItem redraws the stars without raising OnNewValue.
 * SelectFromValues collapses several ratings into one shared value, or into -1 when they differ.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;

namespace BelviVo.UI.Controls
{
    public class RatingControl : StackLayout
    {
        private StatusButtonEx r0;
        /// <summary>
        /// r1 to r5 are stars one to five; each Tag holds its star number, which OnStarClick reads
        /// back.
        /// </summary>
        private StatusButtonEx r1;
        private StatusButtonEx r2;
        private StatusButtonEx r3;
        private StatusButtonEx r4;
        private StatusButtonEx r5;

        public delegate void ValueChangedDelegate(int value);

        private ValueChangedDelegate onNewValue;

        /// <summary>
        /// The accessors use a compare-exchange loop: if another thread changes the field between
        /// the read and the swap, the combine or remove is retried, so no handler is lost.
        /// </summary>
        public event ValueChangedDelegate OnNewValue
        {
            add
            {
                ValueChangedDelegate valueChangedDelegate = this.onNewValue;
                ValueChangedDelegate valueChangedDelegate2;
                do
                {
                    valueChangedDelegate2 = valueChangedDelegate;
                    ValueChangedDelegate value2 = (ValueChangedDelegate)Delegate.Combine(valueChangedDelegate2, value);
                    valueChangedDelegate = System.Threading.Interlocked.CompareExchange(ref this.onNewValue, value2, valueChangedDelegate2);
                }
                while (valueChangedDelegate != valueChangedDelegate2);
            }
            remove
            {
                ValueChangedDelegate valueChangedDelegate = this.onNewValue;
                ValueChangedDelegate valueChangedDelegate2;
                do
                {
                    valueChangedDelegate2 = valueChangedDelegate;
                    ValueChangedDelegate value2 = (ValueChangedDelegate)Delegate.Remove(valueChangedDelegate2, value);
                    valueChangedDelegate = System.Threading.Interlocked.CompareExchange(ref this.onNewValue, value2, valueChangedDelegate2);
                }
                while (valueChangedDelegate != valueChangedDelegate2);
            }
        }

        /// <summary>
        /// 0 means no stars, and SelectFromValues uses -1 for differing ratings; SetRating draws
        /// every value below 1 as all white.
        /// </summary>
        private int _rating;

        /// <summary>
        /// SetRating is not called here, so _rating starts at 0, which matches the all-white stars
        /// set below.
        /// </summary>
        public RatingControl()
        {
            string toolTip = global::LanraVia.Localization.AppResources.Rating;
            r0 = new StatusButtonEx(this.OnStarClick)
            {
                Text = global::LanraVia.Db.Ratings.whitestar
            };
            r0.ToolTip = toolTip;
            r0.Tag = 0;
            r0.Enabled = true;
            r0.ToolbarGroup = "";
            r1 = new StatusButtonEx(this.OnStarClick)
            {
                Text = global::LanraVia.Db.Ratings.whitestar
            };
            r1.ToolTip = toolTip;
            r1.Tag = 1;
            r1.Enabled = true;
            r1.ToolbarGroup = "";
            r2 = new StatusButtonEx(this.OnStarClick)
            {
                Text = global::LanraVia.Db.Ratings.whitestar
            };
            r2.ToolTip = toolTip;
            r2.Tag = 2;
            r2.Enabled = true;
            r2.ToolbarGroup = "";
            r3 = new StatusButtonEx(this.OnStarClick)
            {
                Text = global::LanraVia.Db.Ratings.whitestar
            };
            r3.ToolTip = toolTip;
            r3.Tag = 3;
            r3.Enabled = true;
            r3.ToolbarGroup = "";
            r4 = new StatusButtonEx(this.OnStarClick)
            {
                Text = global::LanraVia.Db.Ratings.whitestar
            };
            r4.ToolTip = toolTip;
            r4.Tag = 4;
            r4.Enabled = true;
            r4.ToolbarGroup = "";
            r5 = new StatusButtonEx(this.OnStarClick)
            {
                Text = global::LanraVia.Db.Ratings.whitestar
            };
            r5.ToolTip = toolTip;
            r5.Tag = 5;
            r5.Enabled = true;
            r5.ToolbarGroup = "";
            // With zero spacing and padding, the stars sit directly next to each other.
            this.Orientation = Orientation.Horizontal;
            this.Spacing = 0;
            this.Padding = new Padding(0);
            this.Items.Add(r1.Button);
            this.Items.Add(r2.Button);
            this.Items.Add(r3.Button);
            this.Items.Add(r4.Button);
            this.Items.Add(r5.Button);
        }

        /// <summary>
        /// Clicking the star equal to the current rating lowers it by one, so a single star can be
        /// cleared. For example, at rating 3, clicking star 3 gives 2 and clicking star 4 gives 4.
        /// </summary>
        private void OnStarClick(object sender, EventArgs e)
        {
            int num = (int)(sender as StatusButtonEx).Tag;
            if (num == this._rating)
            {
                num--;
            }
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            ValueChangedDelegate valueChangedDelegate = this.onNewValue;
            if (valueChangedDelegate != null)
            {
                valueChangedDelegate(num);
            }
            // Handlers run before the stored value changes, so a handler that reads SelectedItem
            // still sees the old rating.
            this.SetRating(num);
        }

        /// <summary>
        /// Star n is filled when rating &gt;= n. At 3, stars 1–3 are black and 4–5 white. There is
        /// no clamping, so 7 fills all five.
        /// </summary>
        private void SetRating(int rating)
        {
            this._rating = rating;
            r1.Button.Text = ((rating >= 1) ? global::LanraVia.Db.Ratings.blackstar : global::LanraVia.Db.Ratings.whitestar);
            r2.Button.Text = ((rating >= 2) ? global::LanraVia.Db.Ratings.blackstar : global::LanraVia.Db.Ratings.whitestar);
            r3.Button.Text = ((rating >= 3) ? global::LanraVia.Db.Ratings.blackstar : global::LanraVia.Db.Ratings.whitestar);
            r4.Button.Text = ((rating >= 4) ? global::LanraVia.Db.Ratings.blackstar : global::LanraVia.Db.Ratings.whitestar);
            r5.Button.Text = ((rating >= 5) ? global::LanraVia.Db.Ratings.blackstar : global::LanraVia.Db.Ratings.whitestar);
        }

        public int SelectedItem
        {
            get
            {
                return this._rating;
            }
            set
            {
                this.SetRating(value);
            }
        }

        /// <summary>
        /// Takes the first value, then switches to -1 and stops at the first differing one: [3,3,3]
        /// gives 3 and [3,4] gives -1. An empty list leaves the rating unchanged.
        /// </summary>
        public void SelectFromValues(List<int> rows)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                if (i == 0)
                {
                    this.SelectedItem = rows[i];
                }
                else if (!this.SelectedItem.Equals(rows[i]))
                {
                    this.SelectedItem = -1;
                    break;
                }
            }
        }

        /// <summary>
        /// Only -1 counts as no value; a rating of 0 is a value.
        /// </summary>
        public bool HasValue
        {
            get
            {
                return this.SelectedItem > -1;
            }
        }
    }
}
