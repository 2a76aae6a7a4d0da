/*
 * Checks the composite picker and its ElvinorNullableDateTimePicker fields. The tests cover the
 * value as a whole and as date and time parts, and what hiding a field does to the value and the
 * layout. They also cover the formats and null text the fields show, when ValueChanged fires, and
 * what Delete, entering and clicking do.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Seltezo.Controls.DateTimePicker;
using Xunit;

public class PickerTests
{
    static readonly DateTime PiDay = new DateTime(2026, 3, 14, 9, 30, 0);

    [Fact]
    public void ValueReadsBackWholeAndInParts()
    {
        BratevioDateAndTimePicker picker = Ui.Picker();
        int changes = 0;
        picker.ValueChanged += delegate { changes++; };

        picker.Value = PiDay;
        Assert.Equal(PiDay, picker.Value);
        Assert.Equal(PiDay.Date, picker.ValueDate);
        Assert.Equal(PiDay.TimeOfDay, picker.ValueTime);
        // One whole-value assignment is expected to raise ValueChanged twice, and the null
        // assignment raises two more.
        Assert.Equal(2, changes);

        picker.Value = null;
        Assert.Null(picker.Value);
        Assert.Null(picker.ValueDate);
        Assert.Null(picker.ValueTime);
        Assert.Equal(4, changes);
    }

    [Fact]
    public void TimeWithoutShownDateReadsBackOn1900()
    {
        BratevioDateAndTimePicker picker = Ui.Picker();
        picker.Value = PiDay;
        picker.ValueDate = null;
        // With no date, the time reads back on a fixed base date. A hidden date field reads the
        // same even though it still holds a date.
        Assert.Equal(new DateTime(1900, 1, 1, 9, 30, 0), picker.Value);

        picker.ValueDate = PiDay;
        picker.HideDateField = true;
        Assert.Equal(new DateTime(1900, 1, 1, 9, 30, 0), picker.Value);

        picker.HideDateField = false;
        picker.HideTimeField = true;
        // A hidden time field leaves the date at midnight.
        Assert.Equal(PiDay.Date, picker.Value);
    }

    [Fact]
    public void FieldsShowTheirFormatsAndNullText()
    {
        BratevioDateAndTimePicker picker = Ui.Picker();
        picker.NullValueDate = "no date";
        picker.NullValueTime = "no time";
        picker.Value = PiDay;
        // These texts are those of the en-US long date and long time patterns.
        Assert.Equal("Saturday, March 14, 2026", Ui.Field(picker, "DateField").Text);
        Assert.Equal("9:30:00 AM", Ui.Field(picker, "TimeField").Text);

        picker.FormatDate = DateTimePickerFormatExtended.ShortDate;
        picker.FormatTime = DateTimePickerFormatExtended.Custom;
        picker.CustomFormatTime = "HH:mm";
        Assert.Equal("3/14/2026", Ui.Field(picker, "DateField").Text);
        Assert.Equal("09:30", Ui.Field(picker, "TimeField").Text);

        picker.Value = null;
        // A null field shows its NullValueString, which ShowFormat wraps as a quoted literal.
        Assert.Equal("no date", Ui.Field(picker, "DateField").Text);
        Assert.Equal("no time", Ui.Field(picker, "TimeField").Text);
    }

    [Fact]
    public void FieldRaisesValueChangedOnlyOnRealChanges()
    {
        BratevioDateAndTimePicker picker = Ui.Picker();
        ElvinorNullableDateTimePicker field = Ui.Field(picker, "DateField");
        int changes = 0;
        field.ValueChanged += delegate { changes++; };

        field.Value = PiDay;
        field.Value = PiDay;
        field.Value = null;
        field.Value = null;
        // The Value setter returns early on an unchanged value, so only the first of each pair
        // raises ValueChanged.
        Assert.Equal(2, changes);

        // The user picks a date in the empty field: the base picker's value moves.
        ((DateTimePicker)field).Value = PiDay.AddDays(1);
        Assert.Equal(PiDay.AddDays(1), field.Value);
        Assert.Equal(3, changes);
    }

    [Fact]
    public void FieldsHideAndMoveByTheirSizes()
    {
        BratevioDateAndTimePicker picker = Ui.Picker();
        Control date = Ui.Field(picker, "DateField");
        Control time = Ui.Field(picker, "TimeField");
        picker.SizeDateField = new Size(150, 20);
        // The time field's left edge is the date width plus the gap: 150 + 6 = 156, and later 150
        // + 10 = 160.
        Assert.Equal(156, time.Left);
        Assert.Equal(6, picker.SizeBetweenFields);
        picker.SizeBetweenFields = 10;
        Assert.Equal(160, time.Left);
        picker.SizeTimeField = new Size(80, 20);
        Assert.Equal(80, time.Width);

        picker.HideDateField = true;
        Assert.False(date.Visible);
        // A hidden date field puts the time field at the left edge but keeps the gap for when the
        // date shows again.
        Assert.Equal(0, time.Left);
        Assert.Equal(10, picker.SizeBetweenFields);
        picker.HideDateField = false;
        Assert.True(date.Visible);
        Assert.Equal(160, time.Left);

        picker.HideTimeField = true;
        Assert.False(time.Visible);
        picker.HideDateField = true;
        picker.HideTimeField = false;
        Assert.True(time.Visible);
        // Showing the time field again while the date stays hidden also puts it at 0.
        Assert.Equal(0, time.Left);
    }

    [Theory]
    [InlineData("DateField")]
    [InlineData("TimeField")]
    public void DeleteClearsBothFieldsWithOneValueChanged(string name)
    {
        BratevioDateAndTimePicker picker = Ui.Picker();
        picker.Value = PiDay;
        int changes = 0;
        picker.ValueChanged += delegate { changes++; };

        Ui.Raise(Ui.Field(picker, name), "OnKeyUp", new KeyEventArgs(Keys.Delete));
        Assert.Null(picker.ValueDate);
        Assert.Null(picker.ValueTime);
        // Delete on either field clears both parts yet raises ValueChanged once, unlike the two
        // events raised by assigning null.
        Assert.Equal(1, changes);
    }

    [Theory]
    [InlineData("DateField", "OnEnter")]
    [InlineData("TimeField", "OnEnter")]
    [InlineData("DateField", "OnMouseDown")]
    [InlineData("TimeField", "OnMouseDown")]
    public void EnteringAnEmptyFieldFillsBothWithNowOnTheStep(string name, string method)
    {
        BratevioDateAndTimePicker picker = Ui.Picker();
        picker.IncrementBy = BratevioIncrementValues.Five;
        picker.Value = null;
        EventArgs args = method == "OnEnter" ? EventArgs.Empty : new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

        DateTime before = DateTime.Now;
        Ui.Raise(Ui.Field(picker, name), method, args);
        DateTime value = picker.Value.Value;
        Assert.Equal(0, value.Minute % 5);
        Assert.Equal(0, value.Second);
        // Rounding to the nearest 5-minute step, as DateTimeNowRound does, moves the time by at
        // most 2.5 minutes. For example, 10:07:29 gives 10:05 and 10:07:30 gives 10:10, so three
        // minutes either side is enough.
        Assert.InRange(value, before.AddMinutes(-3), DateTime.Now.AddMinutes(3));
    }
}
