using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Seltezo.Controls.DateTimePicker;
using Xunit;

// Windows Forms under Mono wants one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shows controls on a form in en-US, answers dialogs as a user would, and reaches the picker's
/// fields. Begin passes the runtime licence notice, so tests begin behind the check.
/// </summary>
static class Ui
{
    static bool _behindLicenseCheck;

    /// <summary>
    /// Sets en-US on this thread and, the first time, passes the runtime licence notice.
    /// </summary>
    public static void Begin()
    {
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        if (!_behindLicenseCheck)
        {
            _behindLicenseCheck = true;
            Dialogs(new List<string>(), notice => notice.Close(), () => new BratevioDateAndTimePicker().Dispose());
        }
    }

    public static Form Show(params Control[] controls)
    {
        Begin();
        Form form = new Form();
        form.Controls.AddRange(controls);
        form.Show();
        Application.DoEvents();
        return form;
    }

    public static BratevioDateAndTimePicker Picker()
    {
        Begin();
        BratevioDateAndTimePicker picker = new BratevioDateAndTimePicker();
        Show(picker);
        return picker;
    }

    public static ElvinorNullableDateTimePicker Field(BratevioDateAndTimePicker picker, string name)
    {
        return (ElvinorNullableDateTimePicker)picker.Controls[name];
    }

    /// <summary>
    /// Calls a control's protected On... method, as the user's key, click or focus would.
    /// </summary>
    public static void Raise(Control control, string method, EventArgs args)
    {
        typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
    }

    /// <summary>
    /// Runs an action while a timer answers each modal dialog that opens, once, and adds the
    /// dialog's title to the log as it opens.
    /// </summary>
    public static void Dialogs(List<string> seen, Action<Form> answer, Action run)
    {
        HashSet<Form> answered = new HashSet<Form>();
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            timer.Tick += delegate
            {
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    if (form.Modal && answered.Add(form))
                    {
                        seen.Add(form.Text);
                        form.BeginInvoke(answer, form);
                    }
                }
            };
            timer.Start();
            run();
        }
    }
}
