using System;
using System.Globalization;

namespace Seltezo.Controls.DateTimePicker
{
    /// <summary>
    /// A DateTimePicker whose value can be null. A null value shows NullValueString; a date shows
    /// in the current culture's pattern for Format, or in CustomFormat.
    /// </summary>
    public class ElvinorNullableDateTimePicker : System.Windows.Forms.DateTimePicker
    {
        private bool _isNull;
        private bool _settingBaseValue;
        private DateTimePickerFormatExtended _format = DateTimePickerFormatExtended.LongDate;
        private string _customFormat;
        private string _nullValueString;

        public ElvinorNullableDateTimePicker()
        {
            base.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ShowFormat();
        }

        /// <summary>
        /// The value, or null for an empty field. ValueChanged is raised only when it changes.
        /// </summary>
        public new DateTime? Value
        {
            get
            {
                return this._isNull ? (DateTime?)null : base.Value;
            }
            set
            {
                if (value == this.Value)
                {
                    return;
                }
                this._isNull = value == null;
                if (value != null)
                {
                    // The base picker's own ValueChanged is passed over; one is raised below.
                    this._settingBaseValue = true;
                    base.Value = value.Value;
                    this._settingBaseValue = false;
                }
                this.ShowFormat();
                base.OnValueChanged(EventArgs.Empty);
            }
        }

        public new DateTimePickerFormatExtended Format
        {
            get { return this._format; }
            set
            {
                this._format = value;
                this.ShowFormat();
            }
        }

        public new string CustomFormat
        {
            get { return this._customFormat; }
            set
            {
                this._customFormat = value;
                this.ShowFormat();
            }
        }

        public string NullValueString
        {
            get { return this._nullValueString; }
            set
            {
                this._nullValueString = value;
                this.ShowFormat();
            }
        }

        /// <summary>
        /// A date picked or typed into an empty field becomes its value.
        /// </summary>
        protected override void OnValueChanged(EventArgs eventargs)
        {
            if (this._settingBaseValue)
            {
                return;
            }
            if (this._isNull)
            {
                this._isNull = false;
                this.ShowFormat();
            }
            base.OnValueChanged(eventargs);
        }

        /// <summary>
        /// Shows the null text as a quoted literal while the value is null, else the pattern that
        /// Format names in the current culture, in the order of DateTimePickerFormatExtended.
        /// </summary>
        private void ShowFormat()
        {
            if (this._isNull)
            {
                base.CustomFormat = "'" + (this._nullValueString ?? string.Empty).Replace("'", "''") + "'";
                return;
            }
            DateTimeFormatInfo dfi = CultureInfo.CurrentCulture.DateTimeFormat;
            string[] patterns =
            {
                dfi.LongDatePattern, dfi.ShortDatePattern, dfi.LongTimePattern, dfi.ShortTimePattern,
                dfi.FullDateTimePattern, dfi.MonthDayPattern, dfi.RFC1123Pattern, dfi.SortableDateTimePattern,
                dfi.UniversalSortableDateTimePattern, dfi.YearMonthPattern, this._customFormat
            };
            base.CustomFormat = patterns[(int)this._format];
        }
    }
}
