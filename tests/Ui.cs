using System;
using System.Collections.Generic;
using System.Reflection;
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
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!form.Modal || !form.Visible || seen.Contains(form) || queue.Count == 0)
                        continue;
                    seen.Add(form);
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                        Messages.Add((string)text.GetValue(form));
                    queue.Dequeue()(form);
                    break;
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            if (queue.Count > 0)
                throw new InvalidOperationException(queue.Count + " expected windows did not open");
        }

        public static Action<Form> Reply(DialogResult result)
        {
            return form => form.DialogResult = result;
        }

        /// <summary>A main window loaded as at start, for the user type given.</summary>
        public static ScanMainForm MainForm(string userType = "Desktop")
        {
            ScanMainForm form = new ScanMainForm();
            form.Show();
            form.GetType().GetField("_userType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, userType);
            TestDb.Call(form, "FillBatchList", 0);
            return form;
        }

        public static T Get<T>(object target, string field)
        {
            return (T)TestDb.Field(target, field);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
