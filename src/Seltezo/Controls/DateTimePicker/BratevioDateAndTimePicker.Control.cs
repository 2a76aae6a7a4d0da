/*
 * Combines two nullable picker fields, one for the date and one for the time, into a single
 * control that exposes one nullable DateTime value and lays the two fields out side by side.
 * Values move both ways: the Value setter splits a DateTime into a date part and a time-of-day
 * part, and the Value getter joins them back, using a fixed 1900 base date when only a time is
 * set. Entering or clicking an empty field fills it, and the other field if it is also empty, with
 * the current time rounded by a BratevioTimeIncrement. Edits in the time field are then rounded or
 * stepped by the same object. The hide flags, the field sizes and the stored gap together decide
 * where the time field sits, and every change in either field raises one ValueChanged event unless
 * it is briefly suppressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infralution.Licensing;

namespace Seltezo.Controls.DateTimePicker
{
	/// <summary>
	/// Combined nullable date and time picker.
	/// </summary>
	[LicenseProvider(typeof (EncryptedLicenseProvider))]
	public class BratevioDateAndTimePicker : System.Windows.Forms.UserControl, IBratevioDateAndTimePicker
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		
		private System.ComponentModel.IContainer components = null;
		private ElvinorNullableDateTimePicker DateField;
		private ElvinorNullableDateTimePicker TimeField;
		private BratevioTimeIncrement _timeIncrement;
		/// <summary>
		/// Last time value produced by rounding or stepping; passed by reference to IncrementTime
		/// so the step is worked out from it.
		/// </summary>
		private System.DateTime _oldDateTime;
		/// <summary>
		/// Set on KeyDown for any key except Up and Down, and cleared on KeyUp, so typed digits are
		/// rounded while arrow keys are stepped by the increment.
		/// </summary>
		private bool _timeKeyPress;
		private bool _hideDateField;
		private bool _hideTimeField;
		private DateTimePickerFormatExtended _formatTime;
		private DateTimePickerFormatExtended _formatDate;
		private string _customFormatTime;
		private string _customFormatDate;
		private string _nullValueTime;
		private string _nullValueDate;
		private BratevioIncrementValues _incrementBy;
		private int _sizeBetweenFields;
		/// <summary>
		/// While true, the date field's ValueChanged handler does not raise this control's
		/// ValueChanged; it is set only around the Delete-key clearing.
		/// </summary>
		private bool _valueChangeDisabled;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    this.TimeField = new Seltezo.Controls.DateTimePicker.ElvinorNullableDateTimePicker();
		    this.DateField = new Seltezo.Controls.DateTimePicker.ElvinorNullableDateTimePicker();
		    this.SuspendLayout();
		    // 
		    // TimeField
		    // 
		    this.TimeField.CustomFormat = null;
		    this.TimeField.Format = Seltezo.Controls.DateTimePicker.DateTimePickerFormatExtended.LongTime;
		    this.TimeField.Location = new System.Drawing.Point(206, 0);
		    this.TimeField.Name = "TimeField";
		    this.TimeField.NullValueString = null;
		    this.TimeField.ShowUpDown = true;
		    this.TimeField.Size = new System.Drawing.Size(100, 20);
		    this.TimeField.TabIndex = 1;
		    this.TimeField.Value = new System.DateTime(2007, 1, 5, 15, 42, 30, 600);
		    this.TimeField.Enter += new System.EventHandler(this.TimeField_Enter);
		    this.TimeField.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TimeField_MouseDown);
		    this.TimeField.ValueChanged += new System.EventHandler(this.TimeField_ValueChanged);
		    this.TimeField.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TimeField_KeyUp);
		    this.TimeField.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TimeField_KeyDown);
		    // 
		    // DateField
		    // 
		    this.DateField.CustomFormat = null;
		    this.DateField.Location = new System.Drawing.Point(0, 0);
		    this.DateField.Name = "DateField";
		    this.DateField.NullValueString = null;
		    this.DateField.Size = new System.Drawing.Size(200, 20);
		    this.DateField.TabIndex = 0;
		    this.DateField.Value = new System.DateTime(2007, 1, 5, 15, 41, 44, 318);
		    this.DateField.Enter += new System.EventHandler(this.DateField_Enter);
		    this.DateField.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DateField_MouseDown);
		    this.DateField.ValueChanged += new System.EventHandler(this.DateField_ValueChanged);
		    this.DateField.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DateField_KeyUp);
		    // 
		    // BratevioDateAndTimePicker
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.Controls.Add(this.TimeField);
		    this.Controls.Add(this.DateField);
		    this.DoubleBuffered = true;
		    this.Name = "BratevioDateAndTimePicker";
		    this.Size = new System.Drawing.Size(307, 20);
		    this.Load += new System.EventHandler(this.BratevioDateAndTimePicker_Load);
		    this.ResumeLayout(false);

		}
		#endregion
		#region Properties
		/// <summary>
		/// Backing delegate for the custom add and remove accessors of ValueChanged below.
		/// </summary>
		private EventHandler ValueChangedEventHandler;

		// triggered when the value is changed
		public event EventHandler ValueChanged
		{
			add { this.ValueChangedEventHandler += value; }
			remove { this.ValueChangedEventHandler -= value; }
		}
			
		[DefaultValue(6), Category("Custom"), Description("Allows modification of the size between the DateField and the TimeField."), Browsable(true)]
		public int SizeBetweenFields
		{
			get
			{
				// Reads the gap back from the layout. With DateField at x 0 and width 200, and
				// TimeField at 206, this gives 6. A hidden date field leaves the stored gap.
				if (!this._hideDateField)
				{
					// The gap is measured from the date field's width alone, which assumes the
					// date field starts at x 0.
					this._sizeBetweenFields = this.TimeField.Location.X - this.DateField.Size.Width;
				}
				return this._sizeBetweenFields;
			}
			set
			{
				this._sizeBetweenFields = value;
				// Right is the date field's X plus its width, so the time field is placed exactly
				// value pixels past the date field's right edge.
				this.TimeField.Location = new System.Drawing.Point(DateField.Right + value, this.TimeField.Location.Y);
			}
		}
			
		[DefaultValue(" "), Category("Custom"), Description("String representation of the DateField value."), Browsable(true)]
		public string NullValueDate
		{
			get
			{
				return DateField.NullValueString;
			}
			set
			{
				this._nullValueDate = value;
				DateField.NullValueString = value;
			}
		}
			
		[DefaultValue(" "), Category("Custom"), Description("String representation of The TimeField value."), Browsable(true)]
		public string NullValueTime
		{
			get
			{
				return TimeField.NullValueString;
			}
			set
			{
				this._nullValueTime = value;
				this.TimeField.NullValueString = value;
			}
		}
			
		[DefaultValue(" "), Category("Custom"), Description("The Custom format of the TimeField."), Browsable(true)]
		public string CustomFormatTime
		{
			get
			{
				return TimeField.CustomFormat;
			}
			set
			{
				this._customFormatTime = value;
				this.TimeField.CustomFormat = value;
			}
		}
			
		[DefaultValue(" "), Category("Custom"), Description("The CustomFormat of the DateField."), Browsable(true)]
		public string CustomFormatDate
		{
			get
			{
				return this.DateField.CustomFormat;
			}
			set
			{
				this._customFormatDate = value;
				this.DateField.CustomFormat = value;
			}
		}
			
		[Category("Custom"), Description("Nullable value for the Date and Time Fields."), Bindable(true), Browsable(true)]
		public DateTime?  Value
		{
			get
			{
				// Each part already reads as null when its field is hidden, so hiding a field
				// drops that part from the combined value.
				DateTime? dateValue = this.ValueDate;
				TimeSpan? timeValue = ValueTime;
				if (dateValue == null)
				{
					if (ValueTime != null)
					{
						// A time with no date is attached to the fixed 1900 base date, so the
						// result is never null while a time is present.
						dateValue = new DateTime(1900, 1, 1);
					}
				}
				if (timeValue != null && !this._hideTimeField)
				{
					// Example: a date part with midnight as its time plus a time part of 14:30
					// gives that date at 14:30. If both parts are null, dateValue stays null and
					// is returned as null.
					dateValue = dateValue.Value.Add(timeValue.Value);
				}
				return dateValue;
			}
			set
			{
				if (value != null)
				{
					// The time is written before the date, and each write raises the matching
					// field's ValueChanged, so a single assignment can raise this control's event
					// more than once.
					this.ValueTime = value.Value.TimeOfDay;
					this.ValueDate = value.Value.Date;
				}
				else
				{
					this.ValueTime = null;
					this.ValueDate = null;
				}
			}
		}
			
		[Category("Custom"), Description("Nullable value for the TimeField."), Browsable(false), Bindable(true)]
		public TimeSpan?  ValueTime
		{
			get
			{
				if (!this._hideTimeField)
				{
					if (TimeField.Value != null)
					{
						return TimeField.Value.Value.TimeOfDay;
					}
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					// A new time keeps the date already held by the time field, or the 1900 base
					// date if that field is empty, so only the time of day changes.
					DateTime dateValue = new DateTime(1900, 1, 1);
					if (TimeField.Value != null)
					{
						dateValue = TimeField.Value.Value.Date;
					}
					TimeField.Value = dateValue.Add(value.Value);
				}
				else
				{
					TimeField.Value = null;
				}

			}
		}
			
		[Category("Custom"), Description("Nullable value for the DateField."), Browsable(false), Bindable(true)]
		public DateTime?  ValueDate
		{
			get
			{
				if (!this._hideDateField)
				{
					if (this.DateField.Value != null)
					{
						return this.DateField.Value.Value.Date;
					}
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					this.DateField.Value = value.Value.Date;
				}
				else
				{
					this.DateField.Value = null;
				}
			}
		}
			
		[Category("Custom"), Description("Format value for the DateField."), Browsable(true), DefaultValue(DateTimePickerFormatExtended.LongDate), TypeConverter(typeof(System.Enum))]
		public DateTimePickerFormatExtended FormatDate
		{
			get
			{
				return _formatDate;
			}
			set
			{
				this._formatDate = value;
				DateField.Format = value;
			}
		}
			
		[DefaultValue(DateTimePickerFormatExtended.LongTime), Category("Custom"), Description("Format value for the TimeField."), Browsable(true), TypeConverter(typeof(System.Enum))]
		public DateTimePickerFormatExtended FormatTime
		{
			get
			{
				return _formatTime;
			}
			set
			{
				this._formatTime = value;
				this.TimeField.Format = value;                
			}
		}

		[DefaultValue(BratevioIncrementValues.One), Category("Custom"), Description("Value to increment the TimeField."), Browsable(true), TypeConverter(typeof(System.Enum))]
		public BratevioIncrementValues IncrementBy
		{
			get
			{
				return _incrementBy;
			}
			set
			{
				// Zero is mapped to One. The increment object is updated only when the time field
				// has a value, and the current time is then re-rounded to the new step.
				this._incrementBy = (value == 0 ? BratevioIncrementValues.One : value);
				// During construction _timeIncrement is still null, so at that point this setter
				// only stores the value.
				if (this._timeIncrement != null)
				{
					if (TimeField.Value != null)
					{
						this._timeIncrement.IncrementBy = this._incrementBy;
						this._oldDateTime = _timeIncrement.DateTimeNowRound(TimeField.Value.Value);
						this.TimeField.Value = _oldDateTime;
						
					}
				}
					

			}
		}
			

		[Browsable(true), Category("Custom"), Description("Allows modification of the DateFields size.")]
		public System.Drawing.Size SizeDateField
		{
			get
			{
				return DateField.Size;
			}
			set
			{
				DateField.Size = value;
				if (!_hideTimeField && !_hideDateField)
				{
					// Keeps the stored gap after a resize, but only while both fields are visible.
					TimeField.Location = new System.Drawing.Point(DateField.Right + _sizeBetweenFields, TimeField.Location.Y);
				}
			}
		}
			
		[Category("Custom"), Description("Allows modification of the TimeFields size."), Browsable(true)]
		public System.Drawing.Size SizeTimeField
		{
			get
			{
				return this.TimeField.Size;
			}
			set
			{
				this.TimeField.Size = value;
			}
		}

		[Browsable(true), Category("Custom"), Description("Determines if the DateField of the control should hide or not."), DefaultValue(false)]
		public bool HideDateField
		{
			get
			{
				return  this._hideDateField;
			}
			set
			{
				this._hideDateField = value;
				HideNullableDateTimePicker(this.DateField, value);
			}
		}
			
		[Browsable(true), Category("Custom"), Description("Determines if the TimeField of the control should hide or not."), DefaultValue(false)]
		public bool HideTimeField
		{
			get
			{
				return this._hideTimeField;
			}
			set
			{
				this._hideTimeField = value;
				this.HideNullableDateTimePicker(this.TimeField, value);
			}
		}
		#endregion
		#region Methods
		public BratevioDateAndTimePicker()
		{
			// required default properties for the Time and Date Fields.
			this.InitializeComponent();
			// IncrementBy must be set before _timeIncrement is created, because the increment
			// object is built from the stored _incrementBy.
			this.IncrementBy = BratevioIncrementValues.One;
			this.FormatDate = DateTimePickerFormatExtended.LongDate;
			this.FormatTime = DateTimePickerFormatExtended.LongTime;
			this._timeIncrement = new BratevioTimeIncrement(this._incrementBy);
            // Matches the 6-pixel gap of the designer layout, where the time field starts at 206
            // and the date field is 200 wide.
            this._sizeBetweenFields = 6;
            // The license check runs last, after the control is fully set up.
            ControlLicenseProvider.CheckLicense(typeof(BratevioDateAndTimePicker), this);
		}
			
		// Allows the logic for hiding the DateField and TimeField.
		private void HideNullableDateTimePicker(ElvinorNullableDateTimePicker ndtp, bool value)
		{		
			//if the value passed is true then the field hides itself
			if (value == true)
			{
				ndtp.Hide();
			}
			else
			{
				ndtp.Show();
			}
			// When the date field is hidden, the time field moves to the date field's X so no gap
			// is left. When the date field is shown again, the time field goes back to date width
			// plus gap.
			if (ReferenceEquals(ndtp, this.DateField))
			{
				if (value == true)
				{					
					if (!_hideTimeField)
					{
						this.TimeField.Location = new System.Drawing.Point(DateField.Location.X, TimeField.Location.Y);
					}
				}
				else
				{
					this.TimeField.Location = new System.Drawing.Point(DateField.Size.Width + _sizeBetweenFields, TimeField.Location.Y);
				}
			}
			// When the time field is hidden, its position is still reset so it lines up again when
			// shown. When it is shown while the date field is hidden, it sits at x 0.
			if (ReferenceEquals(ndtp, this.TimeField))
			{
				if (value == true)
				{
					if (!_hideDateField)
					{
						this.TimeField.Location = new System.Drawing.Point(DateField.Size.Width + _sizeBetweenFields, TimeField.Location.Y);
					}
					else
					{
						this.TimeField.Location = new System.Drawing.Point(0, TimeField.Location.Y);
					}
				}
				else
				{
					if (_hideDateField)
					{
						this.TimeField.Location = new System.Drawing.Point(0, TimeField.Location.Y);
					}
				}
			}
			
		
		}
		#endregion
		#region Event Methods
		
		private void DateField_Enter(object sender, System.EventArgs e)
		{
			//if DateField is null and updates both TimeField and DateField values
			if (DateField.Value == null)
			{
				// Only an empty date field is filled, with the rounded current time, and an empty
				// time field gets the same value, so both fields agree. The same rule is repeated
				// in the MouseDown handlers.
				DateField.Value = _timeIncrement.DateTimeNowRound(System.DateTime.Now);
				if (TimeField.Value == null)
				{
					TimeField.Value = DateField.Value;
				}
			}
		}
			
		private void TimeField_Enter(object sender, System.EventArgs e)
		{
			//if timeField is null and updates both DateField and TimeField values
			
			if (this.TimeField.Value == null)
			{
				TimeField.Value = _timeIncrement.DateTimeNowRound(System.DateTime.Now);
				if (DateField.Value == null)
				{
					this.DateField.Value = TimeField.Value;
				}				
			}
		}

		private void DateField_ValueChanged(object sender, System.EventArgs e)
		{
			//This event is triggered anytime the DateField value changes
            if (!_valueChangeDisabled)
            {    
                OnValueChange(e);
            }
		}
		
		private void TimeField_ValueChanged(object sender, System.EventArgs e)
		{
			//this event is triggered anytime the TimeField value changes
			if (TimeField.Value != null)
			{
				// Goes through a string round trip to get a plain DateTime from the nullable value
				// before rounding or stepping it.
				DateTime d = System.DateTime.Parse(System.Convert.ToString(TimeField.Value));
				if (_timeKeyPress)
				{
					// For typed input the time is snapped to the increment. Setting
					// TimeField.Value here raises this handler again with the new value.
					_oldDateTime = _timeIncrement.DateTimeNowRound(d);
					this.TimeField.Value = _oldDateTime;
				}
				else
				{
					// For arrow or spin changes, IncrementTime receives the new value and the
					// previous one by reference, and returns the stepped time.
					_timeIncrement.IncrementBy = this._incrementBy;
					TimeField.Value = _timeIncrement.IncrementTime(d, ref _oldDateTime);
				}
			}

			if (!_valueChangeDisabled)
            {    
                OnValueChange(e);
            }
		}
		
		private void TimeField_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			this._timeKeyPress = false;
			//if the Delete key is pushed down then both the TimeField and the DateField are cleared.
			if (e.KeyCode == System.Windows.Forms.Keys.Delete)
			{
				e.Handled = true;
                // Only the date clear is silenced, so the following time clear raises exactly one
                // ValueChanged for the whole Delete action.
                DisableValueChanged();
				this.DateField.Value = null;
                EnableValueChanged();
				this.TimeField.Value = null;
			}
			
				
		}
		
		private void TimeField_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// True for any key other than Up or Down. This flag chooses between the rounding
			// branch and the stepping branch in TimeField_ValueChanged.
			this._timeKeyPress = ((e.KeyCode != System.Windows.Forms.Keys.Up) && (e.KeyCode != System.Windows.Forms.Keys.Down));
		}
			
		private void TimeField_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//If TimeField is null and both TimeField and DateField are assigned new values
			if (this.TimeField.Value == null)
			{
				this.TimeField.Value = this._timeIncrement.DateTimeNowRound(System.DateTime.Now);
	
				if (this.DateField.Value == null)
				{
					DateField.Value = TimeField.Value;
				}
			}
		}
		private void DateField_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//If DateField is null and both DateField and TimeField are assigned new values
			if (this.DateField.Value == null)
			{
				this.DateField.Value = _timeIncrement.DateTimeNowRound(System.DateTime.Now);
				if (TimeField.Value == null)
				{
					this.TimeField.Value = DateField.Value;
				}
			}
		}
		#endregion
		#region Additional Methods
		//this method sets the time as the current time according to the current time increment

		public virtual void SetNewTime()
		{
			// The rounded current time is also stored as _oldDateTime, so later arrow steps start
			// from it. Assigning Value then fills both fields.
			this._oldDateTime = _timeIncrement.DateTimeNowRound(System.DateTime.Now);
			this.Value = _oldDateTime;
		}
		// this method raises the ValueChanged event
		protected virtual void OnValueChange(System.EventArgs eventargs)
		{
			// The null check covers the case where no handlers are attached.
			if (ValueChangedEventHandler != null)
			{
				// raise the event
				ValueChangedEventHandler(this, eventargs);
			}
		}

        private void DisableValueChanged()
        {
            this._valueChangeDisabled = true;
        }

        private void EnableValueChanged()
        {
            this._valueChangeDisabled = false;
        }
		#endregion

        private void BratevioDateAndTimePicker_Load(object sender, EventArgs e)
        {

        }

        private void DateField_KeyUp(object sender, KeyEventArgs e)
        {
            //if the Delete key is pushed down then both the TimeField and the DateField are cleared.
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                e.Handled = true;
                // Mirrors the time field's Delete handling in the reverse order: the time clear is
                // silenced and the date clear raises the single event.
                this.DisableValueChanged();
                this.TimeField.Value = null;
                EnableValueChanged();
                this.DateField.Value = null;
            }


        }


    }
}
