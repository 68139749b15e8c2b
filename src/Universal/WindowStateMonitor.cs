/*
 * On every SizeChanged the current WindowState is compared with the last one seen, so resizing
 * within a state raises nothing. Only a change into Maximized or Normal raises an event, with the
 * form as sender. A change to Minimized is recorded silently, so restoring a minimized form to
 * normal raises Normalized.
 */
using System;
using System.Windows.Forms;

namespace Universal
{
    /// <summary>
    /// Raises Maximized or Normalized when the form's window state changes to that state.
    /// </summary>
    public class WindowStateMonitor
    {
        public event EventHandler Maximized;
        public event EventHandler Normalized;

        private readonly Form form;
        private FormWindowState lastState;

        public WindowStateMonitor(Form aForm)
        {
            form = aForm;
            // The state at construction is the baseline, so a form that is already maximized
            // raises nothing until its state changes.
            lastState = aForm.WindowState;
            aForm.SizeChanged += new EventHandler(form_SizeChanged);
        }

        private void form_SizeChanged(object sender, EventArgs e)
        {
            FormWindowState state = form.WindowState;
            if (state == lastState) return;
            lastState = state;
            if ((state == FormWindowState.Maximized) && (Maximized != null)) Maximized(form, EventArgs.Empty);
            if ((state == FormWindowState.Normal) && (Normalized != null)) Normalized(form, EventArgs.Empty);
        }
    }
}
