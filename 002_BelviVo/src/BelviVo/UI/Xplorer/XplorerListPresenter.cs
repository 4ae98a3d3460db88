/*
 * Builds Eto.Forms custom cells for list rows, each composing controls whose image, checkbox,
 * spinner and text values come from bindings on the row's data context instead of being set
 * directly. The activity cell looks at the row's ListPresenterItem wrapper when the cell is
 * created, and its concrete MarkEx type decides which extra controls are added. That cell also
 * returns the mark's uid string as its cell identifier. The multi-text cell is given three
 * property names up front and shows them as a bold first line over two plain lines.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Gps;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Row cell for marks that may show an activation checkbox and a busy spinner next to their
    /// image and title. Drop is enabled on the stack, image, title label and panel.
    /// </summary>
    public class CheckboxActivityImageTextCell : CustomCell
    {
        protected override Control OnCreateCell(CellEventArgs args)
        {
            var stack = new StackLayout() {Orientation = Orientation.Horizontal};
            stack.VerticalContentAlignment = VerticalAlignment.Center;
            stack.Padding = new Padding(1,1,0,0);
            stack.Spacing = 3;
            stack.AllowDrop = true;

            var imageView = new ImageView();
            imageView.AllowDrop = true;
            imageView.BindDataContext(c => c.Image, Binding.Property<Image>(nameof(IMarkEx.Image)));
            stack.Items.Add(new StackLayoutItem(imageView, VerticalAlignment.Top, false));

            // If the item is not a ListPresenterItem, the cast and the null-conditional access
            // give null. A null is neither ConnectionEx nor GpsDeviceListEx, so such rows get only
            // the image and the title.
            var dbIEx = (args.Item as ListPresenterItem)?.MarkEx;

            if (dbIEx is ConnectionEx)
            {
                var checkbox = new CheckBox();

                // For GpsDevice marks the checkbox starts checked and disabled, so the user cannot
                // toggle it. The IsActivated binding added next is still attached.
                if (dbIEx.Mark is GpsDevice)
                {
                    checkbox.Checked = true;
                    checkbox.Enabled = false;
                }

                checkbox.BindDataContext(c => c.Checked, Binding.Property<bool?>(nameof(IMarkEx.IsActivated)));
                stack.Items.Add(new StackLayoutItem(checkbox, VerticalAlignment.Top, false));

                var activity = new Spinner()
                {
                    Enabled = false, 
                    Visible = false
                };
                activity.Height = 20;
                // Visible and Enabled are both bound to ActivityVisible, so the spinner only
                // appears and runs while activity is reported. nameof yields just
                // "ActivityVisible", so the generic arguments do not change the binding path.
                activity.BindDataContext(c => c.Visible,
                    Binding.Property<bool>(nameof(IGpsDeviceListEx<IDeviceListEx, DataAdapterGpsCompact>.ActivityVisible)));
                activity.BindDataContext(c => c.Enabled, Binding.Property<bool>(nameof(IGpsDeviceListEx<IDeviceListEx, DataAdapterGpsCompact>.ActivityVisible)));
                stack.Items.Add(new StackLayoutItem(activity, VerticalAlignment.Top, false));
            }
            else if (dbIEx is GpsDeviceListEx)
            {
                // Device-list rows get the spinner but no checkbox.
                var activity = new Spinner();
                activity.Enabled = false;
                activity.Visible = false;
                activity.Height = 20;
                activity.BindDataContext(c => c.Visible,
                    Binding.Property<bool>(nameof(IGpsDeviceListEx<IDeviceListEx, DataAdapterGpsCompact>.ActivityVisible)));
                activity.BindDataContext(c => c.Enabled, Binding.Property<bool>(nameof(IGpsDeviceListEx<IDeviceListEx, DataAdapterGpsCompact>.ActivityVisible)));
                stack.Items.Add(new StackLayoutItem(activity, VerticalAlignment.Top, false));
            }

            var multi = new Label()
            {
                Wrap = WrapMode.Word, 
                AllowDrop = true
            };
            multi.BindDataContext(c => c.Text, Binding.Property<string>(nameof(IMarkEx.Title)));

            // The title label sits in a drop-enabled panel. The expand flag on its stack item lets
            // it take the remaining width, so word wrap has room to work.
            var panel = new Panel();
            panel.Content = multi;
            panel.AllowDrop = true;
            stack.Items.Add(new StackLayoutItem(panel, VerticalAlignment.Top, true));

            return stack;
        }

        /// <summary>
        /// Returns null when the item is not a ListPresenterItem or has no MarkEx; otherwise it
        /// returns the mark's uid string.
        /// </summary>
        protected override string OnGetIdentifier(CellEventArgs args)
        {
            if (args.Item is ListPresenterItem lpItem && lpItem.MarkEx != null)
            {
                return lpItem.MarkEx.UidString();
            }

            return null;
        }
    }

    /// <summary>
    /// Simpler row cell without drop support. Its checkbox visibility is bound to HasActivity, so
    /// the checkbox only shows for marks that report activity.
    /// </summary>
    public class CheckboxImageTextCell : CustomCell
    {
        protected override Eto.Forms.Control OnCreateCell(CellEventArgs args)
        {
            var stack = new StackLayout() {Orientation = Orientation.Horizontal};
            stack.VerticalContentAlignment = VerticalAlignment.Center;
            stack.Padding = new Padding(1,1,0,0);
            stack.Spacing = 3;

            var imageView = new ImageView();
            imageView.BindDataContext(c => c.Image, Binding.Property<Image>(nameof(IMarkEx.Image)));
            stack.Items.Add(new StackLayoutItem(imageView, VerticalAlignment.Top, false));

            var checkbox = new CheckBox();
            checkbox.BindDataContext(c => c.Checked, Binding.Property<bool?>(nameof(IMarkEx.IsActivated)));
            checkbox.BindDataContext(c => c.Visible, Binding.Property<bool>(nameof(IMarkEx.HasActivity)));
            stack.Items.Add(new StackLayoutItem(checkbox, VerticalAlignment.Top, false));

            var multi = new Label() {Wrap = WrapMode.Word};
            multi.BindDataContext(c => c.Text, Binding.Property<string>(nameof(IMarkEx.Title)));
            stack.Items.Add(new StackLayoutItem(multi, VerticalAlignment.Top, true));

            return stack;
        }
    }
    public class MultiTextCell : CustomCell
    {
        /// <summary>
        /// Property names read from each row's data context, one per label in top-to-bottom order.
        /// They are set only in the constructor.
        /// </summary>
        private string _binding1, _binding2, _binding3;

        public MultiTextCell(string binding1, string binding2, string binding3)
        {
            _binding1 = binding1;
            _binding2 = binding2;
            _binding3 = binding3;
        }

        protected override Control OnCreateCell(CellEventArgs args)
        {
            // The first line is bold and one point above the default system font size; for
            // example, a default size of 9 gives 10.
            var fontBold = SystemFonts.Bold(SystemFonts.Default().Size + 1);
            var label1 = new Label();
            label1.Font = fontBold;
            label1.BindDataContext(c => c.Text, Binding.Property<string>(_binding1), DualBindingMode.TwoWay);

            var label2 = new Label();
            label2.BindDataContext(c => c.Text, Binding.Property<string>(_binding2), DualBindingMode.TwoWay);

            var label3 = new Label();
            label3.BindDataContext(c => c.Text, Binding.Property<string>(_binding3),
                DualBindingMode.TwoWay);
            
            return StandardLayouts.VerticalMargin(label1, label2, label3, 1, new Padding(0, 0, 0, 0));
        }
    }
}
