/*
 * Hosts a map view in an OpenTK GL control. It turns WinForms keyboard, mouse, wheel and drag
 * events into one shared CurrentMouseKeysStatus record and forwards each change to the map control
 * as a render-loop request. HandleLoad hooks up the events and then releases the GL context.
 * MakeCurrentInThread waits for that release and then binds the context to the calling thread,
 * which renders and calls DoneRender to swap buffers. The map control is stored by
 * MakeCurrentInThread and is then used by the event handlers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK;
using LanraVia.DragDrop;
using LanraVia.Maps;
using BelviVo;
using BelviVo.UI.DragDrop;
using SylaNor.Maps;
using SylaNor.Maps.World;

namespace Wj
{
    public class pwl : OpenTK.GLControl, INativeMapControl
    {
        /// <summary>
        /// Set only as the last step of HandleLoad, after the context is released;
        /// MakeCurrentInThread polls it.
        /// </summary>
        private Boolean contextReleased = false;
        private DropAction dropAction;
        /// <summary>
        /// Gives the last size accepted by HandleResize rather than the live Width and Height, so
        /// it stays 0x0 until the first accepted resize.
        /// </summary>
        public Size<int> ViewportSize
        {
            get
            {
                return new Size<int>(lastWidth, lastHeight);
            }
        }
        private IMapControlQvx1 mapControl;
        /// <summary>
        /// Mutable record that every input handler writes into and passes to the map control as the
        /// same object; HandleMouseUp replaces it with a new instance.
        /// </summary>
        private CurrentMouseKeysStatus mouseKeysStatus;
        private object customCursor;
        /// <summary>
        /// Set after a click release; the next HandleMouseMove then returns without changing
        /// position or raising an event.
        /// </summary>
        private bool ignoreNextMove = false;
        /// <summary>
        /// Loads cur.cur through User32 on the first call, then returns the same cached Cursor each
        /// time.
        /// </summary>
        private Cursor GetCustomCursor()
        {
            if (customCursor == null)
            {
                IntPtr handle = LoadCursorFromFile(@"cur.cur");
                customCursor = new Cursor(handle);
            }
            return (Cursor)customCursor;
        }
        [DllImport("User32.dll")]
        private static extern IntPtr LoadCursorFromFile(string fileName);
        /// <summary>
        /// Runs on the Eto UI thread. "cur1.cur" gives the arrow and "cur.cur" the cached custom
        /// cursor. Any other name is read as a stream from the style factory, and that stream is
        /// disposed once the Cursor is built. The control is repainted in every case.
        /// </summary>
        public void SetCursor(String cursorName)
        {
            Eto.Forms.Application.Instance.Invoke(()=> { 
                if (cursorName == "cur1.cur")
                {
                    this.Cursor = Cursors.Arrow;
                }
                else if (cursorName == "cur.cur")
                {
                    this.Cursor = GetCustomCursor();
                }
                else
                {
                    Stream s = QvxApp.StyleFactory.GetCursorIconStream(cursorName);
                    try
                    {
                        this.Cursor = new Cursor(s);
                    }
                    finally
                    {
                        if (s != null)
                        {
                            s.Dispose();
                        }
                    }
                }
                this.Refresh();
            });
        }
        /// <summary>
        /// Drop is allowed only when dropTarget is set. The context is released from this thread
        /// last, so that another thread can bind it, and contextReleased is set after the release.
        /// </summary>
        private void HandleLoad(object sender, EventArgs e)
        {
            MakeCurrent();
            VSync = false;
            Resize += HandleResize;
            Paint += HandlePaint;
            PreviewKeyDown += HandlePreviewKeyDown;
            KeyUp += HandleKeyUp;
            MouseMove += HandleMouseMove;
            MouseDown += HandleMouseDown;
            MouseUp += HandleMouseUp;
            MouseWheel += HandleMouseWheel;
            AllowDrop = dropTarget != null;
            DragDrop += HandleDragDrop;
            DragOver += HandleDragOver;
            Context.MakeCurrent(null);
            contextReleased = true;
        }
        /// <summary>
        /// Busy-waits in 5 ms steps, with no timeout, until HandleLoad has released the context. It
        /// then makes the context current on the calling thread and invokes Focus on the control's
        /// UI thread.
        /// </summary>
        public void MakeCurrentInThread(IMapControlQvx1 control)
        {
            mapControl = control;
            while (!contextReleased)
            {
                System.Threading.Thread.Sleep(5);
            }
            MakeCurrent();
            Func<bool> focus = this.Focus;
            this.Invoke(focus);
        }

        public void DoneRender()
        {
            SwapBuffers();
        }

        /// <summary>
        /// Arrow keys are reported as handled here, so base command-key processing never acts on
        /// them.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Left | keyData == Keys.Right | keyData == Keys.Up | keyData == Keys.Down)
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void HandlePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                // The key code cast to byte indexes the keys array; for example, Keys.A (65) sets
                // keys[65]. Slots 0 to 2 are then overwritten with the Alt, Control and Shift
                // flags. Any exception is swallowed, and then no key event is raised.
                mouseKeysStatus.keys[(byte)e.KeyValue] = true;
                mouseKeysStatus.keys[0] = e.Alt;
                mouseKeysStatus.keys[1] = e.Control;
                mouseKeysStatus.keys[2] = e.Shift;
                mouseKeysStatus.keypressed = true;
                RaiseKeyEvent();
            }
            catch (Exception)
            {

            }
        }
        private void HandleKeyUp(object sender, KeyEventArgs e)
        {
            // Only keypressed is cleared; set entries in the keys array stay set until the record
            // is replaced on mouse up.
            mouseKeysStatus.keypressed = false;
            e.Handled = true;
            RaiseKeyEvent();
        }
        private void HandleMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            mouseKeysStatus.x = e.X;
            // Y is flipped to count from the bottom: with Height 600, a click at Y=100 gives
            // y=500.
            mouseKeysStatus.y = base.Height - e.Y;
            mouseKeysStatus.PutPrev();
            mouseKeysStatus.button1 = e.Button == MouseButtons.Left;
            mouseKeysStatus.button2 = e.Button == MouseButtons.Right;
            // Left sets EVENT and right sets MENU; other buttons leave state as it was.
            if (e.Button == MouseButtons.Left)
            {
                mouseKeysStatus.state = eMouseStatus.EVENT;
            }
            else if (e.Button == MouseButtons.Right)
            {
                mouseKeysStatus.state = eMouseStatus.MENU;
            }
            mouseKeysStatus.dragdirection = eMouseStatus.UP;
            RaiseMouseEvent();
        }
        private void HandleMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (ignoreNextMove)
            {
                ignoreNextMove = false;
                return;
            }
            mouseKeysStatus.x = e.X;
            mouseKeysStatus.y = (Height - e.Y);
            // A button recorded by HandleMouseDown turns every move into DRAG until release.
            if (mouseKeysStatus.button1 || mouseKeysStatus.button2)
            {
                mouseKeysStatus.state = eMouseStatus.DRAG;
            }
            else
            {
                mouseKeysStatus.state = eMouseStatus.UP;
            }
            RaiseMouseEvent();
        }

        private void HandleMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A release raises LEFT_UP or RIGHT_UP only when no drag happened. After a drag,
            // nothing is raised. In both cases the record is then reset.
            if (mouseKeysStatus.state != eMouseStatus.DRAG)
            {
                if (mouseKeysStatus.button1)
                {
                    mouseKeysStatus.state = eMouseStatus.LEFT_UP;
                    ignoreNextMove = true;
                    RaiseMouseEvent();
                }
                else if (mouseKeysStatus.button2)
                {
                    mouseKeysStatus.state = eMouseStatus.RIGHT_UP;
                    ignoreNextMove = true;
                    RaiseMouseEvent();
                }
            }
            mouseKeysStatus = new CurrentMouseKeysStatus();
        }
        private void HandleMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Single w = 0.5f; if (QvxApp.Settings.Maps.ReverseMouseWheelZoom) { w = -0.5f; }
            // Integer division happens before scaling: Delta 120 with a 120 scroll delta gives 1 *
            // 0.5 = 0.5, or -0.5 when reversed, while a partial Delta of 60 gives 0.
            mouseKeysStatus.wheelclicks = ((e.Delta) / SystemInformation.MouseWheelScrollDelta) * w;
            mouseKeysStatus.x = e.X;
            mouseKeysStatus.y = (Height - e.Y);
            mouseKeysStatus.state = eMouseStatus.WHEEL;
            RaiseMouseEvent();
        }

        private void RaiseMouseEvent()
        {
            mapControl.RequestRenderLoop(eRenderLoopFlags.MouseEvent, mouseKeysStatus);
        }
        private void RaiseKeyEvent()
        {
            mapControl.RequestRenderLoop(eRenderLoopFlags.KeyEvent, mouseKeysStatus);
        }
        /// <summary>
        /// No drawing happens here; the map control renders in its own loop and calls DoneRender.
        /// </summary>
        private void HandlePaint(object sender, PaintEventArgs e)
        {
            mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
        }
        /// <summary>
        /// Disposes the GL context unless the control or the context is already disposed; any
        /// exception is swallowed.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (this.IsDisposed) { return; }
                if (Context == null) { return; }
                if (Context.IsDisposed) { return; }
                Context.Dispose();
            }
            catch (Exception)
            {

            }
        }
        public void SetFocus()
        {
            this.Focus();
        }
        private void HandleResize(object sender, EventArgs e)
        {
            if (Width == 0) return;
            if (Height == 0) return;
            if (mapControl == null) return;
            // Zero sizes, a missing map control, and changes of at most one pixel on both axes are
            // ignored; 800x600 to 801x600 keeps lastWidth at 800. Accepted resizes are sent
            // flagged as Delayed.
            if (Math.Abs(Height - lastHeight) <= 1 && Math.Abs(Width - lastWidth) <= 1) return;
            lastWidth = Width;
            lastHeight = Height;
            mapControl.RequestRenderLoop(eRenderLoopFlags.Resize | eRenderLoopFlags.Delayed);
        }
        int lastWidth = 0;
        int lastHeight = 0;
        private void HandleDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            HandleDragOver(sender, e);
        }
        object dropTarget;
        private void HandleDragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            DropAction requestedAction;
            if ((LanraVia.HelperX.IsFlagSet(e.KeyState, 8)))
            {
                // control is pressed
                requestedAction = DropAction.Copy;
            }
            else
            {
                requestedAction = DropAction.Link;
            }
            object droppedFiles = e.Data.GetData(DataFormats.FileDrop, true);
            int dropIndex;
            // Non-file data makes the list null through the as cast. The chosen action is kept in
            // the field for HandleDragDrop, and Ask is shown as Copy, Unknown as Link.
            dropAction = DragDropManager.GetDropAction(this.dropTarget, droppedFiles as string[], requestedAction, null, out dropIndex);
            switch (dropAction)
            {
                case DropAction.Copy:
                case DropAction.Ask:
                    e.Effect = DragDropEffects.Copy;
                    break;
                case DropAction.Move:
                    e.Effect = DragDropEffects.Move;
                    break;
                case DropAction.Link:
                case DropAction.Unknown:
                    e.Effect = DragDropEffects.Link;
                    break;
                default:
                    e.Effect = DragDropEffects.None;
                    break;
            }
            // Screen coordinates are converted to client coordinates through the sender, flipped,
            // and sent as an UP move, so the map tracks the pointer during a drag.
            System.Drawing.Point clientPoint = (sender as Control).PointToClient(new System.Drawing.Point(e.X, e.Y));
            mouseKeysStatus.x = clientPoint.X;
            mouseKeysStatus.y = this.Height - clientPoint.Y;
            mouseKeysStatus.state = eMouseStatus.UP;
            RaiseMouseEvent();
        }

        private void HandleDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Uses the action stored by the last HandleDragOver without evaluating it again,
            // passing -1 as the index.
            DragDropManager.Paste(this.dropTarget, dropAction, -1);
        }
    }
}
