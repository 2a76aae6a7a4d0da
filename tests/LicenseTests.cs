/*
 * Runs each licence scenario in a new AppDomain. Isolated makes a temporary folder, can write an
 * evaluation record into it, points XDG_CONFIG_HOME at it and creates the domain. Because the
 * class derives from MarshalByRefObject, CreateInstanceAndUnwrap yields a proxy whose Run executes
 * inside that domain. Run returns a log of what happened, and each test compares the whole log in
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infralution.Licensing;
using Seltezo.Controls.DateTimePicker;
using Xunit;

/// <summary>
/// The licence check keeps static flags for the process, so each case runs in an AppDomain of
/// its own, with the evaluation record in a temporary folder.
/// </summary>
public class LicenseTests : MarshalByRefObject
{
    const string Title = "Seltezo Date and Time Picker License";
    const string Expired = "Your evaluation license is no longer valid";

    [Fact]
    public void RuntimeShowsTheNoticeOnceThenThePickerWorks()
    {
        // Two pickers are created, yet only one notice is expected, and the picker then holds a
        // value.
        Assert.Equal(new[] { "Evaluation Version", "works" }, Isolated("Runtime", null));
    }

    [Fact]
    public void DesignTimeOffersInstallOnceAndRefusesAMadeUpKey()
    {
        // The title is the product name plus " License". The made-up key draws the "Invalid
        // License Key" message and the dialog stays open until it is cancelled. Both pickers are
        // still created, and the fresh record counts 0 days.
        Assert.Equal(new[] { Title, "Invalid License Key", "still open", "created 2", "evaluation 0 days" }, Isolated("Design", null));
    }

    [Theory]
    [InlineData(31, true)]
    [InlineData(3, false)]
    public void EvaluationEndsAfter30DaysOrWithABrokenRecord(int daysAgo, bool checksumFits)
    {
        string first = DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        string checksum = EncryptedLicense.Checksum("BratevioDateAndTimePicker" + first);
        // An extra character breaks the checksum, so EvaluationMonitor reports Invalid and 0 days.
        // A record from 31 days ago with a fitting checksum gives DaysInUse 31.
        string record = first + "|" + (checksumFits ? checksum : checksum + "1");
        Assert.Equal(new[] { Title, "Invalid License Key", "still open", Expired, Expired, "Evaluation Version", Expired, "evaluation " + (checksumFits ? daysAgo : 0) + " days" }, Isolated("Expiry", record));
    }

    static string[] Isolated(string scenario, string record)
    {
        string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(home);
        if (record != null)
        {
            File.WriteAllText(Path.Combine(home, "BratevioDateAndTimePicker.evaluation"), record);
        }
        string oldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        // Under Mono the ApplicationData folder that EvaluationMonitor uses follows this variable,
        // so the record lands in the temporary folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        AppDomain domain = AppDomain.CreateDomain(scenario, null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            LicenseTests test = (LicenseTests)domain.CreateInstanceAndUnwrap(typeof(LicenseTests).Assembly.FullName, typeof(LicenseTests).FullName);
            return test.Run(scenario);
        }
        finally
        {
            AppDomain.Unload(domain);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldHome);
            Directory.Delete(home, true);
        }
    }

    public string[] Run(string scenario)
    {
        List<string> log = new List<string>();
        // The runtime context is kept here so that the Expiry scenario can switch back to runtime
        // checking after the design-time creations.
        LicenseContext runtime = LicenseManager.CurrentContext;
        if (scenario == "Runtime")
        {
            BratevioDateAndTimePicker picker = null;
            Ui.Dialogs(log, form => form.Close(), () => { new BratevioDateAndTimePicker(); picker = new BratevioDateAndTimePicker(); });
            picker.Value = new DateTime(2026, 3, 14);
            log.Add(picker.Value == new DateTime(2026, 3, 14) ? "works" : "broken");
            return log.ToArray();
        }
        LicenseManager.CurrentContext = new DesigntimeLicenseContext();
        Ui.Dialogs(log, form => Answer(form, log), () =>
        {
            Create(log);
            if (scenario == "Expiry")
            {
                Create(log);
                LicenseManager.CurrentContext = runtime;
                Create(log);
            }
        });
        // If no record exists yet, the EvaluationMonitor constructor writes one for today, which
        // counts 0 days.
        log.Add("evaluation " + new EvaluationMonitor("BratevioDateAndTimePicker").DaysInUse + " days");
        return log.ToArray();
    }

    static void Create(List<string> log)
    {
        try
        {
            // The second construction shows whether another instance brings up a dialog again or
            // fails the same way. A LicenseException message is logged instead of failing the
            // test.
            new BratevioDateAndTimePicker();
            new BratevioDateAndTimePicker();
            log.Add("created 2");
        }
        catch (LicenseException e)
        {
            log.Add(e.Message);
        }
    }

    /// <summary>
    /// In the install dialog: types a made-up key and installs it, then cancels.
    /// </summary>
    static void Answer(Form form, List<string> log)
    {
        if (!(form is BratevioLicenseInstallForm))
        {
            form.Close();
            return;
        }
        // Single requires exactly one text box, the key field. This key passes ValidateKey's
        // three-part and number checks and parses as base64, so it fails only at signature
        // verification.
        form.Controls.OfType<TextBox>().Single().Text = "7:made-up:AAAA";
        ((Button)form.AcceptButton).PerformClick();
        // An invalid key leaves DialogResult unset, so the form is expected to be visible. Cancel
        // then closes it with no licence.
        log.Add(form.Visible ? "still open" : "closed");
        ((Button)form.CancelButton).PerformClick();
    }
}
