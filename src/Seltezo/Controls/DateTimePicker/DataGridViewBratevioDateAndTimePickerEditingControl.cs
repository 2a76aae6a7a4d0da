namespace Seltezo.Controls.DateTimePicker
{
    #region Using Directives

    using System;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// The picker as the editor of a DataGridViewBratevioDateAndTimePickerCell. Its formatted value
    /// is the value as current-culture text, which the cell parses back into a DateTime.
    /// </summary>
    public class DataGridViewBratevioDateAndTimePickerEditingControl : BratevioDateAndTimePicker, IDataGridViewEditingControl
    {
        #region Properties
        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public object EditingControlFormattedValue
        {
            get { return this.Value.HasValue ? this.Value.Value.ToString() : string.Empty; }
            set
            {
                // Text that does not read as a date, such as the cell's display pattern with a
                // separator, leaves the value that the cell handed over.
                DateTime parsed;
                if (DateTime.TryParse(value as string, out parsed))
                {
                    this.Value = parsed;
                }
            }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }
        #endregion

        #region methods
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
        }

        /// <summary>
        /// The fields keep the keys that move within them or clear them.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        /// <summary>
        /// Tells the grid that the cell is being changed, so the value is kept when the edit ends.
        /// </summary>
        protected override void OnValueChange(EventArgs eventargs)
        {
            this.EditingControlValueChanged = true;
            if (this.EditingControlDataGridView != null)
            {
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
            base.OnValueChange(eventargs);
        }
        #endregion
    }
}
