using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using BelviVo.UI;

namespace BelviVo.UI
{
    /// <summary>
    /// This is the master structure for all UI elements.
    /// At any given time only one Control of each type can be visible, 
    /// but there may be several instances that are retained in the background.
    /// </summary>
    public class AllControls<T> : List<T> where T : IControl
    {
        /// <summary>
        /// Reading Active can create and add a control when IsEmpty holds, and it blocks on
        /// CreateNew's task to get it.
        /// </summary>
        public new T Active {
            get 
            { 
                // IsEmpty is also true when controls exist but none is active, so a read then adds
                // another control.
                if (IsEmpty)
                {
                    _active = CreateNew(null).Result;
                }
                if ((_active == null) && (Count > 0))
                {
                    _active = this[0];
                }
                return _active; 
            }
            set
            {
                // A null assignment always runs, so clearing the active control still notifies
                // every control and speaks.
                if ((value != null) && (value.Equals(_active))) return;
                _active = value;
                foreach (T t in this)
                {
                    // Each control learns whether it is now the active one, so exactly one gets
                    // true unless _active is outside the list.
                    t.ActiveChanged(t.Equals(_active));
                }
                BelviVo.Native.Speech.WithText("Focused on " + _active?.Title, false);
            }
        }
        /// <summary>
        /// Unlike Active, this read never creates a control and may return null.
        /// </summary>
        public T ActiveInstance => _active;

        public bool IsEmpty => ((_active == null) || (Count == 0));

        public async Task AddNew()
        {
            if (IsEmpty)
            {
                _active = await CreateNew(null);
            }
        }

        /// <summary>
        /// This is needed so that the base class can signal the split container which needs to be switched
        /// </summary>
        MultiControlPanel controlContainer;

        public MultiControlPanel ControlContainer { get => controlContainer; set => controlContainer = value; }

        private T _active;

        /// <summary>
        /// Creates a view control, initializes it, makes it the active one and adds it to the collection.
        /// Without content the content of the last control is used.
        /// </summary>
        public virtual async Task<T> CreateNew(UID content)
        {
            T newControl = Activator.CreateInstance<T>();
            // With no content and an empty list, Init receives null.
            if ((content == null) && (Count > 0))
            {
                content = this[Count - 1].Content;
            }
            await newControl.Init(content);
            // Added before it is activated, so the new control receives ActiveChanged(true) and
            // the others false.
            Add(newControl);
            Active = newControl;
            // The index passed is the new control's position, the last one.
            LoadSettings(this.Count - 1, newControl);

            return newControl;
        }

        public virtual void Close(IControl control)
        {
            ControlContainer.RemoveControl(control);
            // Removing before the active check lets the fallback pick from the remaining controls
            // only.
            base.Remove((T)control);
            control.Close();
            if (control.Equals(_active))
            {
                if (Count > 0)
                {
                    Active = this[0];
                }
                else
                {
                    Active = default(T);
                }
            }
        }
        public virtual void Close()
        {
            _terminating = true;
            // Each pass removes this[0], so the loop ends when the list is empty.
            while (Count > 0)
            {
                Close(this[0]);
            }
        }


        public virtual void SaveSettings()
        {
        }
        public virtual void LoadSettings(int i, T i_control)
        {
        }
        protected bool _terminating;

        public AllControls()
        {
            controlContainer = new MultiControlPanel(QvxApp.Settings.MainWindowLayout.MultiControlPanelMode);
        }
    }
}
