/*
 * Checks the picker column in a live grid whose first row holds PiDay. It checks the display
 * pattern the column puts in each cell's Style.Format, built from the date and time formats, the
 * separator and the hidden fields. It checks that the column's settings reach the template, the
 * existing cells and clones, and that a new row starts with its Value. Finally, editing a cell
 * must go through the picker editor and commit its value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Seltezo.Controls.DateTimePicker;
using Xunit;

public class GridColumnTests
{
    static readonly DateTime PiDay = new DateTime(2026, 3, 14, 9, 30, 0);

    static DataGridView Grid(DataGridViewBratevioDateAndTimePickerColumn column)
    {
        DataGridView grid = new DataGridView { Size = new Size(500, 200) };
        grid.Columns.Add(column);
        grid.Rows.Add(PiDay);
        grid.Rows.Add(new DateTime(2026, 12, 31, 23, 45, 0));
        Ui.Show(grid);
        return grid;
    }

    static DataGridViewBratevioDateAndTimePickerCell Template(DataGridViewColumn column)
    {
        return (DataGridViewBratevioDateAndTimePickerCell)column.CellTemplate;
    }

    [Fact]
    public void ColumnShowsItsPatternAndHandsOnItsSettings()
    {
        DataGridViewBratevioDateAndTimePickerColumn column = new DataGridViewBratevioDateAndTimePickerColumn();
        DataGridView grid = Grid(column);
        column.FormatDate = DateTimePickerFormatExtended.ShortDate;
        column.FormatTime = DateTimePickerFormatExtended.ShortTime;
        column.FormatSeparator = " - ";
        // The expected texts assume a culture whose short patterns are M/d/yyyy and h:mm tt, with
        // the separator between the date text and the time text.
        Assert.Equal("3/14/2026 - 9:30 AM", grid.Rows[0].Cells[0].FormattedValue);
        Assert.Equal("12/31/2026 - 11:45 PM", grid.Rows[1].Cells[0].FormattedValue);

        column.NullValueDate = "no date";
        Assert.Equal("no date", Template(column).NullValueDate);
        // Row 1's cell already existed, so the column must pass a setting to live cells as well as
        // to its template.
        Assert.Equal("no date", ((DataGridViewBratevioDateAndTimePickerCell)grid.Rows[1].Cells[0]).NullValueDate);

        column.IncrementBy = BratevioIncrementValues.Ten;
        column.Value = PiDay;
        column.HideTimeField = true;
        column.SizeDateField = new Size(120, 20);
        column.CustomFormatTime = "HH:mm";
        DataGridViewBratevioDateAndTimePickerColumn clone = (DataGridViewBratevioDateAndTimePickerColumn)column.Clone();
        Assert.Equal(new object[] { " - ", "no date", BratevioIncrementValues.Ten, PiDay, true, new Size(120, 20), "HH:mm", DateTimePickerFormatExtended.ShortDate },
            new object[] { clone.FormatSeparator, clone.NullValueDate, clone.IncrementBy, clone.Value, clone.HideTimeField, clone.SizeDateField, clone.CustomFormatTime, clone.FormatDate });
        // With the time hidden its pattern drops out but the separator stays, which leaves a
        // trailing " - ".
        Assert.Equal("M/d/yyyy - ", Template(clone).Style.Format);

        // The cell's DefaultNewRowValue is ValueField, so the new-row cell shows the Value set on
        // the column.
        Assert.Equal(PiDay, grid.Rows[grid.NewRowIndex].Cells[0].Value);
    }

    [Theory]
    [InlineData(true, false, DateTimePickerFormatExtended.ShortTime, " h:mm tt")]
    [InlineData(false, true, DateTimePickerFormatExtended.ShortTime, "MMMM yyyy ")]
    [InlineData(false, false, DateTimePickerFormatExtended.Custom, "MMMM yyyy HH 'h'")]
    [InlineData(true, true, DateTimePickerFormatExtended.ShortTime, "")]
    public void PatternLeavesOutHiddenFields(bool hideDate, bool hideTime, DateTimePickerFormatExtended formatTime, string expected)
    {
        Ui.Begin();
        DataGridViewBratevioDateAndTimePickerColumn column = new DataGridViewBratevioDateAndTimePickerColumn();
        column.FormatDate = DateTimePickerFormatExtended.YearMonth;
        column.FormatTime = formatTime;
        column.CustomFormatTime = "HH 'h'";
        column.HideDateField = hideDate;
        column.HideTimeField = hideTime;
        // The default separator is one space, and it stays when one field is hidden. YearMonth
        // reads MMMM yyyy here, and a Custom time takes CustomFormatTime. With both fields hidden
        // the pattern is empty.
        Assert.Equal(expected, Template(column).Style.Format);
    }

    [Fact]
    public void EditingACellUsesThePickerAndKeepsItsValue()
    {
        DataGridViewBratevioDateAndTimePickerColumn column = new DataGridViewBratevioDateAndTimePickerColumn();
        column.FormatDate = DateTimePickerFormatExtended.ShortDate;
        column.NullValueTime = "no time";
        DataGridView grid = Grid(column);

        grid.CurrentCell = grid.Rows[0].Cells[0];
        // The cell's InitializeEditingControl copies its settings into the editor, together with
        // the cell's value or else ValueField.
        Assert.True(grid.BeginEdit(false));
        DataGridViewBratevioDateAndTimePickerEditingControl editor = (DataGridViewBratevioDateAndTimePickerEditingControl)grid.EditingControl;
        Assert.Equal(PiDay, editor.Value);
        Assert.Equal(DateTimePickerFormatExtended.ShortDate, editor.FormatDate);
        Assert.Equal("no time", editor.NullValueTime);

        editor.Value = PiDay.AddDays(2).AddHours(1);
        // EndEdit takes the editor's value as current-culture text, and the cell parses it back.
        // The date and hour moved above must survive that round trip.
        Assert.True(grid.EndEdit());
        Assert.Equal(PiDay.AddDays(2).AddHours(1), grid.Rows[0].Cells[0].Value);
    }
}
