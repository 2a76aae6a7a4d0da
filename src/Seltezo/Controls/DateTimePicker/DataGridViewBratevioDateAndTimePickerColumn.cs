/*
 * A DataGridView column that holds the settings for a date-and-time picker and copies them onto
 * its cells. Each setter of the custom properties stores its value and then calls
 * CellTemplateAndColumnUpdate. That method writes every setting onto the template cell and, once
 * the column belongs to a grid, onto this column's cell in each row. BuildFormat builds the
 * display format from the current culture's patterns, the separator and the two hide flags, and
 * the result becomes each cell's Style.Format. Clone copies the settings through the same setters,
 * so the copy's template cell is refreshed as well.
 */
namespace Seltezo.Controls.DateTimePicker
{
	#region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// The column expects its template and all of its row cells to be
    /// DataGridViewBratevioDateAndTimePickerCell instances, because the update loop casts each one
    /// and uses it without a null check.
    /// </summary>
    public class DataGridViewBratevioDateAndTimePickerColumn : DataGridViewColumn
    {
        #region Variables
        private string _nullValueDate;
        private string _nullValueTime;
        /// <summary>
        /// Used only when FormatDate is Custom. The field starts null, and concatenating null adds
        /// nothing, so a Custom date with no pattern set contributes an empty string before the
        /// separator.
        /// </summary>
        private string _customFormatDate;
        /// <summary>
        /// Used only when FormatTime is Custom, in the same way as the custom date pattern: while
        /// it is null it adds nothing after the separator.
        /// </summary>
        private string _customFormatTime;
        /// <summary>
        /// BuildFormat always appends the separator between the two parts, even when only one part
        /// is hidden. For example, with HideTimeField set and LongDate under en-US, the result is
        /// "dddd, MMMM d, yyyy " with a trailing space.
        /// </summary>
        private string _formatSeparator = " ";
        private BratevioIncrementValues _incrementBy = BratevioIncrementValues.One;
        private bool _hideDateField = false;
        private bool _hideTimeField = false;
        /// <summary>
        /// Captured once, when the column is constructed. It is then written into every cell's
        /// ValueField each time any setting changes.
        /// </summary>
        private DateTime? _value = DateTime.Now;
        private DateTime? _hiddenDateFieldValue = null;
        private TimeSpan? _hiddenTimeFieldValue = null;
        private Size _sizeDateField = new Size(200, 10);
        private Size _sizeTimeField = new Size(100, 10);
        private int _sizeBetweenFields = 6;
        private DateTimePickerFormatExtended _formatDate = DateTimePickerFormatExtended.LongDate;
        private DateTimePickerFormatExtended _formatTime = DateTimePickerFormatExtended.LongTime;

        #endregion        

        #region Constructor
        /// <summary>
        /// Passes a fresh picker cell to the base class as the template, then pushes the default
        /// settings into it. A new column has no DataGridView yet, so at this point only the
        /// template is updated.
        /// </summary>
        public DataGridViewBratevioDateAndTimePickerColumn()
            : base(new DataGridViewBratevioDateAndTimePickerCell())
        {
            CellTemplateAndColumnUpdate();
        }
        #endregion

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // The check passes only when the picker cell type can be assigned to the
                // template's runtime type, that is, when the template is of that exact type or one
                // of its base types. A null template is let through, which clears the template.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(DataGridViewBratevioDateAndTimePickerCell)))
                {
                    throw new InvalidCastException("Must be of type BratevioDateTimePickerCell");
                }
                // This setter does not call CellTemplateAndColumnUpdate. A newly assigned template
                // keeps its own settings until one of the custom properties is set again.
                base.CellTemplate = value;
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Value to increment the TimeField.")]
        [TypeConverter(typeof(System.Enum))]
        [DefaultValue(BratevioIncrementValues.One)]
        public BratevioIncrementValues IncrementBy
        {
            get { return _incrementBy; }
            set 
            {
                // Every custom setter follows this pattern: store the value, then rewrite all
                // settings on the template and on every row's cell. Setting several properties
                // therefore walks the rows once per property.
                _incrementBy = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Nullable DateTime value for the Date and Time Fields.")]
        public DateTime? Value
        {
            get { return _value; }
            set 
            { 
                // The value applies to the whole column. Setting it overwrites ValueField in every
                // existing row's cell, not just one row's value.
                _value = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Allows modification of the size between the DateField and the TimeField.")]
        public int SizeBetweenFields
        {
            get { return _sizeBetweenFields; }
            set 
            {
                _sizeBetweenFields = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Allows modification of the DateFields size.")]
        public Size SizeDateField
        {
            get { return _sizeDateField; }
            set 
            {
                _sizeDateField = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Allows modification of the TimeFields size.")]
        public Size SizeTimeField
        {
            get { return _sizeTimeField; }
            set
            {
                _sizeTimeField = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Determines if the DateField of the control should hide or not.")]
        [DefaultValue(false)]
        public bool HideDateField
        {
            get { return _hideDateField; }
            set 
            {
                // Besides being passed to the cells, this flag decides whether BuildFormat emits a
                // date pattern, and together with HideTimeField it can empty the format entirely.
                _hideDateField = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Determines if the TimeField of the control should hide or not.")]
        [DefaultValue(false)]
        public bool HideTimeField
        {
            get { return _hideTimeField; }
            set 
            {
                _hideTimeField = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Format value for the TimeField.")]
        [TypeConverter(typeof(System.Enum))]
        [DefaultValue(DateTimePickerFormatExtended.LongTime)]
        public DateTimePickerFormatExtended FormatTime
        {
            get { return _formatTime; }
            set 
            { 
                _formatTime = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("Format value for the DateField.")]
        [TypeConverter(typeof(System.Enum))]
        [DefaultValue(DateTimePickerFormatExtended.LongDate)]
        public DateTimePickerFormatExtended FormatDate
        {
            get { return _formatDate; }
            set 
            { 
                _formatDate = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("String representation of the DateField value.")]
        [DefaultValue(" ")]
        public string NullValueDate
        {
            get { return _nullValueDate; }
            set 
            { 
                _nullValueDate = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("String representation of The TimeField value.")]
        [DefaultValue(" ")]
        public string NullValueTime
        {
            get { return _nullValueTime; }
            set 
            { 
                _nullValueTime = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("The CustomFormat of the DateField.")]
        [DefaultValue(" ")]
        public string CustomFormatDate
        {
            get { return _customFormatDate; }
            set 
            {
                _customFormatDate = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("The Custom format of the TimeField.")]
        [DefaultValue(" ")]
        public string CustomFormatTime
        {
            get { return _customFormatTime; }
            set 
            {
                _customFormatTime = value;
                CellTemplateAndColumnUpdate();
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        [Description("String used to separate the DateField and TimeField.")]
        [DefaultValue(" ")]
        public string FormatSeparator
        {
            get { return _formatSeparator; }
            set
            {
                _formatSeparator = value;
                CellTemplateAndColumnUpdate();
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Each assignment goes through a setter, so the copy's template is refreshed once per
        /// property. The copy is not yet part of a grid, so no row loop runs on it.
        /// </summary>
        public override object Clone()
        {
            // base.Clone returns an object. The as-cast yields null if the result is not this
            // column type, in which case the settings are skipped and null is returned.
            DataGridViewBratevioDateAndTimePickerColumn dgvCloneColumn = base.Clone() as DataGridViewBratevioDateAndTimePickerColumn;
            if (dgvCloneColumn != null)
            {
                dgvCloneColumn.IncrementBy = this.IncrementBy;
                dgvCloneColumn.SizeBetweenFields = this.SizeBetweenFields;
                dgvCloneColumn.HideDateField = this.HideDateField;
                dgvCloneColumn.HideTimeField = this.HideTimeField;
                dgvCloneColumn.FormatDate = this.FormatDate;
                dgvCloneColumn.FormatTime = this.FormatTime;
                dgvCloneColumn.NullValueDate = this.NullValueDate;
                dgvCloneColumn.NullValueTime = this.NullValueTime;
                dgvCloneColumn.SizeDateField = this.SizeDateField;
                dgvCloneColumn.SizeTimeField = this.SizeTimeField;
                // Copies the stored value rather than taking a new timestamp, so the clone shows
                // the same DateTime as the source column, or null.
                dgvCloneColumn.Value = this.Value;
                dgvCloneColumn.CustomFormatDate = this.CustomFormatDate;
                dgvCloneColumn.CustomFormatTime = this.CustomFormatTime;
                dgvCloneColumn.FormatSeparator = this.FormatSeparator;
            }

            return dgvCloneColumn;
        }

        private void CellTemplateAndColumnUpdate()
        {
            // The cast gives null when the template has been cleared or replaced with a cell of
            // another type, and then only the row loop can run.
            DataGridViewBratevioDateAndTimePickerCell templateCell = this.CellTemplate as DataGridViewBratevioDateAndTimePickerCell;
            if (templateCell != null)
            {
                templateCell.IncrementBy = this._incrementBy;
                templateCell.SizeBetweenFields = this.SizeBetweenFields;
                templateCell.HideDateField = this._hideDateField;
                templateCell.HideTimeField = this._hideTimeField;
                templateCell.FormatDate = this.FormatDate;
                templateCell.FormatTime = this.FormatTime;
                templateCell.NullValueDate = this.NullValueDate;
                templateCell.NullValueTime = this.NullValueTime;
                templateCell.SizeDateField = this.SizeDateField;
                templateCell.SizeTimeField = this.SizeTimeField;
                templateCell.ValueField = this.Value;
                templateCell.CustomFormatDate = this.CustomFormatDate;
                templateCell.CustomFormatTime = this.CustomFormatTime;
                // The cell's display format is the combined date, separator and time pattern built
                // by BuildFormat.
                templateCell.Style.Format = this.BuildFormat();
            }
            // DataGridView stays null until the column is added to a grid, so calls made from the
            // constructor or on a fresh clone stop after the template step.
            if (this.DataGridView != null)
            {
                //refresh any existing cell for this column...
                foreach (DataGridViewRow row in this.DataGridView.Rows)
                {
                    // The cell is picked by this column's Index in each row. If any row holds a
                    // different cell type there, the cast gives null and the next line throws a
                    // NullReferenceException.
                    DataGridViewBratevioDateAndTimePickerCell dateCell = row.Cells[this.Index] as DataGridViewBratevioDateAndTimePickerCell;
                    dateCell.IncrementBy = this._incrementBy;
                    dateCell.HideDateField = this._hideDateField;
                    dateCell.HideTimeField = this._hideTimeField;
                    dateCell.FormatDate = this.FormatDate;
                    dateCell.FormatTime = this.FormatTime;
                    dateCell.NullValueDate = this.NullValueDate;
                    dateCell.NullValueTime = this.NullValueTime;
                    dateCell.SizeBetweenFields = this.SizeBetweenFields;
                    dateCell.SizeDateField = this.SizeDateField;
                    dateCell.SizeTimeField = this.SizeTimeField;
                    dateCell.ValueField = this.Value;
                    dateCell.CustomFormatDate = this.CustomFormatDate;
                    dateCell.CustomFormatTime = this.CustomFormatTime;
                    // BuildFormat is called again for each row. It returns the same string every
                    // time, because nothing it reads changes inside the loop.
                    dateCell.Style.Format = this.BuildFormat();
                }
            }
        }
        #endregion
        /// <summary>
        /// Builds the date part, then the separator, then the time part. Under en-US with the
        /// defaults (LongDate, " ", LongTime) it returns "dddd, MMMM d, yyyy h:mm:ss tt".
        /// </summary>
        private string BuildFormat()
        {
            string format = string.Empty;
            // The patterns come from the culture of the calling thread at the moment a setting
            // changes. A later culture change does not reach the cells until some property is set
            // again.
            System.Globalization.DateTimeFormatInfo dfi = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;

            if (!this._hideDateField)
            {
                // Every enum value can be used for the date part, including the time-only ones. A
                // value with no case here leaves the date part empty.
                switch (this._formatDate)
                {
                    case DateTimePickerFormatExtended.LongDate:
                        format = dfi.LongDatePattern;
                        break;
                    case DateTimePickerFormatExtended.ShortDate:
                        format = dfi.ShortDatePattern;
                        break;
                    case DateTimePickerFormatExtended.LongTime:
                        format = dfi.LongTimePattern;
                        break;
                    case DateTimePickerFormatExtended.ShortTime:
                        format = dfi.ShortTimePattern;
                        break;
                    case DateTimePickerFormatExtended.LongFullDateTime:
                        format = dfi.FullDateTimePattern;
                        break;
                    case DateTimePickerFormatExtended.MonthDay:
                        format = dfi.MonthDayPattern;
                        break;
                    case DateTimePickerFormatExtended.RFC1123:
                        format = dfi.RFC1123Pattern;
                        break;
                    case DateTimePickerFormatExtended.SortableDateTime:
                        format = dfi.SortableDateTimePattern;
                        break;
                    case DateTimePickerFormatExtended.UniversalDateTime:
                        format = dfi.UniversalSortableDateTimePattern;
                        break;
                    case DateTimePickerFormatExtended.YearMonth:
                        format = dfi.YearMonthPattern;
                        break;
                    case DateTimePickerFormatExtended.Custom:
                        format = this._customFormatDate;
                        break;
                }
            }

            // Appended in all cases. If the date part is hidden, the format therefore begins with
            // the separator, for example " h:mm:ss tt".
            format += _formatSeparator;

            if (!this._hideTimeField)
            {
                // Uses the same mapping as the date switch, except that Custom reads
                // _customFormatTime instead of _customFormatDate.
                switch (this._formatTime)
                {
                    case DateTimePickerFormatExtended.LongDate:
                        format += dfi.LongDatePattern;
                        break;
                    case DateTimePickerFormatExtended.ShortDate:
                        format += dfi.ShortDatePattern;
                        break;
                    case DateTimePickerFormatExtended.LongTime:
                        format += dfi.LongTimePattern;
                        break;
                    case DateTimePickerFormatExtended.ShortTime:
                        format += dfi.ShortTimePattern;
                        break;
                    case DateTimePickerFormatExtended.LongFullDateTime:
                        format += dfi.FullDateTimePattern;
                        break;
                    case DateTimePickerFormatExtended.MonthDay:
                        format += dfi.MonthDayPattern;
                        break;
                    case DateTimePickerFormatExtended.RFC1123:
                        format += dfi.RFC1123Pattern;
                        break;
                    case DateTimePickerFormatExtended.SortableDateTime:
                        format += dfi.SortableDateTimePattern;
                        break;
                    case DateTimePickerFormatExtended.UniversalDateTime:
                        format += dfi.UniversalSortableDateTimePattern;
                        break;
                    case DateTimePickerFormatExtended.YearMonth:
                        format += dfi.YearMonthPattern;
                        break;
                    case DateTimePickerFormatExtended.Custom:
                        format += this._customFormatTime;
                        break;
                }

            }

            // With both parts hidden the format would be just the separator, so it is reset to
            // empty. An empty Style.Format leaves the cell with no custom format.
            if (_hideDateField && _hideTimeField)
            {
                format = string.Empty;
            }

            return format;
        }
    }
}
