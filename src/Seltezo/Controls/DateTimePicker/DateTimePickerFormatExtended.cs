namespace Seltezo.Controls.DateTimePicker
{
    /// <summary>
    /// The date and time display formats
    /// </summary>
    public enum DateTimePickerFormatExtended
    {
        /// <summary>The long date format</summary>
        LongDate = 0,
        /// <summary>The short date format</summary>
        ShortDate = 1,
        /// <summary>The long time format</summary>
        LongTime = 2,
        /// <summary>The short time format</summary>
        ShortTime = 3,
        /// <summary>The long full date time format</summary>
        LongFullDateTime = 4,
        /// <summary>The month day format</summary>
        MonthDay = 5,
        /// <summary>The RFC1123 format</summary>
        RFC1123 = 6,
        /// <summary>The sortable date time format</summary>
        SortableDateTime = 7,
        /// <summary>The universal date time format</summary>
        UniversalDateTime = 8,
        /// <summary>The year month format</summary>
        YearMonth = 9,
        /// <summary>The custom format</summary>
        Custom = 10
    }
}
