/*
 * Checks that the date-and-time picker and its time-increment helper keep times on a step of whole
 * minutes. In the picker's time field, a one-minute change becomes a full step up or down, but the
 * same change between a key down and key up snaps to the nearest step. The theories call the
 * helper directly for rounding, and for stepping from a remembered time that it writes back
 * through its ref argument.
 */
using System;
using System.Windows.Forms;
using Seltezo.Controls.DateTimePicker;
using Xunit;

public class TimeStepTests
{
    static readonly DateTime Day = new DateTime(2026, 3, 14);

    [Fact]
    public void TimeFieldMovesByTheStep()
    {
        BratevioDateAndTimePicker picker = Ui.Picker();
        ElvinorNullableDateTimePicker time = Ui.Field(picker, "TimeField");
        picker.Value = Day.AddHours(10).AddMinutes(7);
        picker.IncrementBy = 0;
        Assert.Equal(TimeSpan.Parse("10:07"), picker.ValueTime);
        picker.IncrementBy = BratevioIncrementValues.Fifteen;
        // Switching IncrementBy from 0 to Fifteen rounds the shown 10:07 down to 10:00, the
        // nearest quarter hour.
        Assert.Equal("10:00:00 AM", time.Text);

        // A spin moves the field's minutes by one; the picker turns that into a step.
        time.Value = time.Value.Value.AddMinutes(1);
        Assert.Equal(TimeSpan.Parse("10:15"), picker.ValueTime);
        time.Value = time.Value.Value.AddMinutes(1);
        Assert.Equal(TimeSpan.Parse("10:30"), picker.ValueTime);
        time.Value = time.Value.Value.AddMinutes(-1);
        Assert.Equal(TimeSpan.Parse("10:15"), picker.ValueTime);

        // A typed time snaps to the nearest step instead.
        Ui.Raise(time, "OnKeyDown", new KeyEventArgs(Keys.D6));
        time.Value = time.Value.Value.AddMinutes(1);
        Ui.Raise(time, "OnKeyUp", new KeyEventArgs(Keys.D6));
        Assert.Equal(TimeSpan.Parse("10:15"), picker.ValueTime);
        time.Value = time.Value.Value.AddMinutes(9);
        Assert.Equal(TimeSpan.Parse("10:30"), picker.ValueTime);

        DateTime before = DateTime.Now;
        picker.SetNewTime();
        Assert.Equal(0, picker.Value.Value.Minute % 15);
        // A half step is 7.5 minutes, so the rounded current time lies within 8 minutes of the
        // clock read before and after.
        Assert.InRange(picker.Value.Value, before.AddMinutes(-8), DateTime.Now.AddMinutes(8));
    }

    [Theory]
    [InlineData(BratevioIncrementValues.Fifteen, "10:07:29", "2026-03-14 10:00")]
    [InlineData(BratevioIncrementValues.Fifteen, "10:07:30", "2026-03-14 10:15")]
    [InlineData(BratevioIncrementValues.Fifteen, "23:53:00", "2026-03-15 00:00")]
    [InlineData(BratevioIncrementValues.One, "10:07:40.500", "2026-03-14 10:08")]
    public void RoundsToTheNearestStepOfTheDay(BratevioIncrementValues step, string time, string expected)
    {
        BratevioTimeIncrement increment = new BratevioTimeIncrement(step);
        Assert.Equal(DateTime.Parse(expected), increment.DateTimeNowRound(Day.Add(TimeSpan.Parse(time))));
    }

    [Theory]
    [InlineData("10:01", "10:00", "10:20")]
    [InlineData("09:59", "10:00", "09:40")]
    [InlineData("23:51", "23:50", "00:10")]
    [InlineData("00:09", "00:10", "23:50")]
    [InlineData("10:02", "10:00", "10:00")]
    public void SpunTimeStepsFromTheOldTimeOnTheNewDate(string spun, string old, string expected)
    {
        BratevioTimeIncrement increment = new BratevioTimeIncrement(BratevioIncrementValues.Twenty);
        DateTime oldTime = Day.AddDays(-3).Add(TimeSpan.Parse(old));

        DateTime result = increment.IncrementTime(Day.Add(TimeSpan.Parse(spun)), ref oldTime);
        Assert.Equal(Day.Add(TimeSpan.Parse(expected)), result);
        Assert.Equal(result, oldTime);
    }
}
