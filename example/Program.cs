/*
 * Builds a window with a picker and a grid, then runs the message loop until the form closes. Each
 * ValueChanged of the picker rewrites the label. The grid has one picker column and starts with
 * three date-and-time rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Seltezo.Controls.DateTimePicker;

// The example: one picker whose value a label shows, and a grid column of dates to edit.
static class Program
{
    [STAThread]
    static void Main()
    {
        Form form = new Form { Text = "Date and Time Picker", ClientSize = new Size(520, 260) };
        BratevioDateAndTimePicker picker = new BratevioDateAndTimePicker { Location = new Point(10, 10) };
        Label label = new Label { Location = new Point(10, 40), AutoSize = true };
        picker.ValueChanged += delegate { label.Text = "Value: " + picker.Value; };

        DataGridView grid = new DataGridView { Location = new Point(10, 70), Size = new Size(500, 180) };
        // This is the grid's only column, so each Rows.Add below turns its one DateTime into that
        // row's cell value.
        grid.Columns.Add(new DataGridViewBratevioDateAndTimePickerColumn { HeaderText = "When", Width = 300 });
        grid.Rows.Add(new DateTime(2026, 3, 14, 9, 30, 0));
        grid.Rows.Add(new DateTime(2026, 7, 1, 12, 0, 0));
        grid.Rows.Add(new DateTime(2026, 12, 31, 23, 45, 0));

        form.Controls.AddRange(new Control[] { picker, label, grid });
        Application.Run(form);
    }
}
