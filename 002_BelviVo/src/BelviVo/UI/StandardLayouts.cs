/*
 * Static helpers that build Eto.Forms tables, stacks, labels and panels with fixed padding,
 * spacing and grey or white backgrounds. GenericForm and the stack builders take mixed object
 * arrays, and each element's runtime type decides whether it adds a row or item or changes
 * padding, spacing, alignment or background. HorizontalTight, HorizontalPair and VerticalMargin
 * all go through AddItems, so a bare int argument sets spacing rather than adding content.
 */
namespace BelviVo.UI
{
  using Eto.Drawing;
  using Eto.Forms;

  public partial class StandardLayouts
  {
    public static TableLayout BorderedLayout()
    {
      var layout = new TableLayout
      {
        Padding = new Padding(3),
        Spacing = new Size(0, 0),
        BackgroundColor = Color.FromGrayscale(0.85f)
      };

      return layout;
    }

    public static TableLayout LabelledControl(string title)
    {
      var l = new TableLayout
      {
        Padding = new Padding(15),
        BackgroundColor = Color.FromGrayscale(1.0f)
      };
      var label = new Label
      {
        Text = title,
        VerticalAlignment = VerticalAlignment.Top
      };

      l.Rows.Add(new TableRow(label) {ScaleHeight = false});

      return l;
    }

    public static Control HorizontalTight(object item)
    {
      // The 0 reaches AddItems as an int, so it sets spacing to 0 instead of adding an item.
      return CenterVertical(item, 0);
    }

    public static Control HorizontalPair(object first, object second)
    {
      // The 6 is read as spacing and matches the default set by CenterVertical.
      return CenterVertical(first, second, 6);
    }

    public static TableLayout GenericForm(params object[] rows)
    {
      var l = new TableLayout
      {
        Padding = 6,
        Spacing = new Size(3, 3)
      };

      foreach (var tr in rows)
      {
        // A null element adds a null row, while Size and Padding reconfigure the table, so a later
        // Size overrides the initial 3x3 spacing; any other non-Control element becomes a null row
        // through the as cast.
        if (tr == null)
          l.Rows.Add(null);
        else if (tr is TableRow)
          l.Rows.Add(tr as TableRow);
        else if (tr is Size)
          l.Spacing = (Size) tr;
        else if (tr is Padding)
          l.Padding = (Padding) tr;
        else
          l.Rows.Add(tr as Control);
      }

      return l;
    }

    public static Label ADescription(string text)
    {
      Label label = new Label { Text = text, VerticalAlignment = VerticalAlignment.Top };
      return label;
    }


    public static Label AnHeading(string text)
    {
      Label label = new Label { Text = text, VerticalAlignment = VerticalAlignment.Top, Height = 23 };
      return label;
    }


    public static Panel Heading(string text, int width = 0)
    {
      // Null text throws here because ToUpper is called on it.
      var titleLabel = new Label { Text = text.ToUpper() };

      var g = new Panel()
      {
        Padding = new Padding(6),
        BackgroundColor = Color.FromGrayscale(0.85f),
        Content = titleLabel
      };

      // Zero or negative width leaves the panel's width unset.
      if (width > 0)
      {
        g.Width = width;
      }

      return g;
    }

    public static StackLayout VerticalMargin(params object[] items)
    {
      var sl = new StackLayout
      {
        Padding = new Padding(6),
        Spacing = 6,
        Orientation = Orientation.Vertical
      };

      AddItems(sl, items);

      return sl;
    }

    public static StackLayoutItem ToTopLeft(object item)
    {
      // Anything that is not a Control throws InvalidCastException at this cast.
      return new StackLayoutItem((Control)item, VerticalAlignment.Top);
    }


    public static StackLayoutItem ToBottomCenter(object item)
    {
      // The true argument makes this item expand.
      return new StackLayoutItem((Control)item, VerticalAlignment.Bottom, true);
    }


    public static StackLayout CenterVertical(params object[] items)
    {
      var sl = new StackLayout
      {
        Padding = 0,
        Spacing = 6,
        Orientation = Orientation.Horizontal,
        VerticalContentAlignment = VerticalAlignment.Top
      };

      AddItems(sl, items);

      return sl;
    }


    /// <summary>
    /// A null array is ignored, and later settings overwrite earlier ones, so passing 12 replaces
    /// the default spacing of 6.
    /// </summary>
    static void AddItems(StackLayout stackLayout, params object[] items)
    {
      if (items != null)
      {
        foreach (var item in items)
        {
          if (item == null)
          {
            // The empty expanding item takes up spare space, pushing neighbours apart.
            stackLayout.Items.Add(new StackLayoutItem { Expand = true });
          }
          else if (item is Control)
          {
            stackLayout.Items.Add(new StackLayoutItem((Control)item) { Expand = false });
          }
          else if (item is StackLayoutItem)
          {
            stackLayout.Items.Add((StackLayoutItem)item);
          }
          else if (item is Padding)
          {
            stackLayout.Padding = (Padding)item;
          }
          else if (item is int)
          {
            stackLayout.Spacing = (int)item;
          }
          else if (item is float)
          {
            // The float is a grayscale level, for example 0.85f for light grey.
            stackLayout.BackgroundColor = Color.FromGrayscale((float)item);
          }
          else if (item is VerticalAlignment)
          {
            stackLayout.VerticalContentAlignment = (VerticalAlignment)item;
          }
          else if (item is HorizontalAlignment)
          {
            stackLayout.HorizontalContentAlignment = (HorizontalAlignment)item;
          }
        }
      }
    }
  }
}
