using System;
using Eto.Forms;
using Eto.Drawing;
using Wj;

namespace BelviVo.UI
{
    //
    // ***    W A R N I N G  ***  thread sensitive ***  T H E A D !  ***
    //
    /// <summary>
    /// Describes a generic widget holding a checkbox and a text input box.
    /// </summary>
    public class CheckboxTextbox<T> : StackLayout
    {
        private TextBox _textbox;
        private CheckBox _checkbox;
        private T _data;

        /// <summary>
        /// Text box object.
        /// </summary>
        public TextBox Textbox
		{
			get {return _textbox;}
			private set {_textbox = value;}
		}
		
        /// <summary>
        /// Checkbox object.
        /// </summary>
		public CheckBox Checkbox
		{
			get {return _checkbox;}
			private set {_checkbox = value;}
		}
		
		public T Data
		{
			get {return _data;}
			set {_data = value;}
		}
		
        /// <summary>
        /// Create a CheckBox-TextBox element. The TextBox is grayed out when CheckBox is not 
        /// Checked.
        /// </summary>
        /// <param name="data">Some internal data associated with the TextBox. 
        /// Not shown to the user.</param>
        /// <param name="checkboxtxt">The text or part of descriptive text for the CheckBox.</param>
        /// <param name="text">The default text for the TextBox.</param>
        /// <param name="checkboxWidth">Width of the checkbox, 0 if you omit this in the initializer</param>
        /// <param name="textboxWidth">Width of the textbox, 0 if you omit this in the initializer</param>
		public CheckboxTextbox(T data, string checkboxtxt, string text = "", int checkboxWidth=0, int textboxWidth=0)
        {
			Initializer.DoitOnce();						//obfuscate
			
            Data = data;

            CheckBox checkbox = new CheckBox();
            checkbox.Text = checkboxtxt;
            // Starting unchecked is what makes a disabled textbox the consistent first state.
            checkbox.Checked = false;
            Checkbox = checkbox;
            // A width of zero or less leaves the platform's default size.
            if (checkboxWidth>0) {Checkbox.Width = checkboxWidth;}

            // The handler is attached after Checked is set to false, so setting the initial state
            // does not fire it.
            Checkbox.CheckedChanged += checkbox_CheckedChanged;

            TextBox textbox = new TextBox();
            textbox.Text = text;
            // The textbox starts disabled to match the unchecked checkbox; later changes to its
            // enabled state come only from the CheckedChanged handler.
            textbox.Enabled = false;
            Textbox = textbox;
            if (textboxWidth>0) {Textbox.Width = textboxWidth;}

            Padding = (Padding)0;
            Spacing = 6;
            Orientation = Orientation.Horizontal;
            VerticalContentAlignment = VerticalAlignment.Center;

            Items.Add(Checkbox);
            Items.Add(Textbox);
        }
		
		void checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // Checked is a nullable bool in Eto, so the cast throws if the checkbox is ever put in
            // the indeterminate state; the box stays in two-state mode here, so only true or false
            // arrive.
            Textbox.Enabled = (bool)Checkbox.Checked;
        }
    }
}
