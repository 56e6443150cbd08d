using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DocScan;

namespace Tests
{
    /// <summary>
    /// Answers the modal windows (dialogs and message boxes) that a call opens, in order, the way a
    /// user would: each answer gets the next modal window and closes it.
    /// </summary>
    public static class Ui
    {
        /// <summary>The texts of the message boxes answered so far.</summary>
        public static List<string> Messages = new List<string>();

        public static void Answering(Action action, params Action<Form>[] answers)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            HashSet<Form> seen = new HashSet<Form>();
            int unexpected = 0;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!form.Modal || !form.Visible || seen.Contains(form))
                        continue;
                    seen.Add(form);
                    if (queue.Count == 0)
                    {
                        unexpected++;
                        form.DialogResult = DialogResult.Cancel;
                        break;
                    }
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                        Messages.Add((string)text.GetValue(form));
                    form.BeginInvoke(queue.Dequeue(), form);
                    break;
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            if (queue.Count > 0 || unexpected > 0)
                throw new InvalidOperationException(queue.Count + " expected windows did not open, " + unexpected + " others did");
        }

        public static Action<Form> Reply(DialogResult result)
        {
            return form => form.DialogResult = result;
        }

        /// <summary>
        /// A mouse click on a button while another control holds the focus: the focus moves to the
        /// button first (so that control's Leave runs), then the click.
        /// </summary>
        public static void Press(Control focused, Button button)
        {
            focused.Focus();
            button.Focus();
            button.PerformClick();
        }

        public static Action<Form> Click(string button)
        {
            return form => Find<Button>(form, button).PerformClick();
        }

        /// <summary>Types a path into a file dialog and presses its Open or Save button.</summary>
        public static Action<Form> ChooseFile(string path)
        {
            return form =>
            {
                foreach (Control control in All(form))
                    if (control is ComboBox && control.Visible && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                        control.Text = path;
                foreach (Control control in All(form))
                    if (control is Button && (control.Text.Replace("&", "") == "Save" || control.Text.Replace("&", "") == "Open"))
                    {
                        ((Button)control).PerformClick();
                        return;
                    }
            };
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in All(control))
                    yield return child;
            }
        }

        /// <summary>What a restart of the program does: the configuration is read anew.</summary>
        public static void Restart()
        {
            typeof(ICClasses.ControlManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>A main window loaded as at start, for the user type given.</summary>
        public static ScanMainForm MainForm(string userType = "Desktop")
        {
            Restart();
            ScanMainForm form = new ScanMainForm();
            string error = "";
            ThreadExceptionEventHandler handler = (sender, e) => error += e.Exception;
            Application.ThreadException += handler;
            form.Show();
            Application.ThreadException -= handler;
            if (error.Length > 0) throw new InvalidOperationException("error at start: " + error);
            if (Get<string>(form, "_userType") != userType)
            {
                form.GetType().GetField("_userType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, userType);
                TestDb.Call(form, "FillBatchList", 0);
            }
            return form;
        }

        public static T Get<T>(object target, string field)
        {
            return (T)TestDb.Field(target, field);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            Control[] found = parent.Controls.Find(name, true);
            if (found.Length == 0)
                throw new InvalidOperationException(name + " not found in " + parent.Name + (parent.IsDisposed ? " (closed)" : ""));
            return (T)found[0];
        }
    }
}
