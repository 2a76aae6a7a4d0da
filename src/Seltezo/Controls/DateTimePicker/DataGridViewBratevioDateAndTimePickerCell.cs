namespace Seltezo.Controls.DateTimePicker
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// Grid cell holding a DateTime, shown through its Style.Format and edited with the picker.
    /// The column copies its settings to it.
    /// </summary>
    public class DataGridViewBratevioDateAndTimePickerCell : DataGridViewTextBoxCell, IBratevioDateAndTimePicker
    {
        #region Properties
        public string CustomFormatDate { get; set; }
        public string CustomFormatTime { get; set; }
        public DateTimePickerFormatExtended FormatDate { get; set; }
        public DateTimePickerFormatExtended FormatTime { get; set; }
        public bool HideDateField { get; set; }
        public bool HideTimeField { get; set; }
        public BratevioIncrementValues IncrementBy { get; set; }
        public string NullValueDate { get; set; }
        public string NullValueTime { get; set; }
        public int SizeBetweenFields { get; set; }
        public Size SizeDateField { get; set; }
        public Size SizeTimeField { get; set; }

        /// <summary>
        /// The value that a new row's cell starts with, and that the editor shows for an empty cell.
        /// </summary>
        public DateTime? ValueField { get; set; }

        public override Type EditType
        {
            get { return typeof(DataGridViewBratevioDateAndTimePickerEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(DateTime); }
        }

        public override object DefaultNewRowValue
        {
            get { return this.ValueField; }
        }
        #endregion

        #region methods
        /// <summary>
        /// The grid clones the template cell for each new row, so every setting is copied.
        /// </summary>
        public override object Clone()
        {
            DataGridViewBratevioDateAndTimePickerCell cell = (DataGridViewBratevioDateAndTimePickerCell)base.Clone();
            CopySettings(this, cell);
            cell.ValueField = this.ValueField;
            return cell;
        }

        /// <summary>
        /// Hands the editor this cell's settings and value, or ValueField where the cell is empty.
        /// The text box cell's own InitializeEditingControl is not called: under Mono it puts a
        /// text box in the editor's place.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            DataGridViewBratevioDateAndTimePickerEditingControl editor = (DataGridViewBratevioDateAndTimePickerEditingControl)this.DataGridView.EditingControl;
            CopySettings(this, editor);
            editor.Value = (this.GetValue(rowIndex) as DateTime?) ?? this.ValueField;
        }

        /// <summary>
        /// Sizes first and the step before the hiding, which places the fields by their sizes.
        /// </summary>
        private static void CopySettings(IBratevioDateAndTimePicker source, IBratevioDateAndTimePicker target)
        {
            target.IncrementBy = source.IncrementBy;
            target.SizeDateField = source.SizeDateField;
            target.SizeTimeField = source.SizeTimeField;
            target.SizeBetweenFields = source.SizeBetweenFields;
            target.HideDateField = source.HideDateField;
            target.HideTimeField = source.HideTimeField;
            target.FormatDate = source.FormatDate;
            target.FormatTime = source.FormatTime;
            target.CustomFormatDate = source.CustomFormatDate;
            target.CustomFormatTime = source.CustomFormatTime;
            target.NullValueDate = source.NullValueDate;
            target.NullValueTime = source.NullValueTime;
        }
        #endregion
    }
}
