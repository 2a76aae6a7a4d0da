/*
 * Declares the picker's settings for its separate date and time fields: each has its own format,
 * custom format string, null-value text, size and hide flag. It also declares the spacing between
 * the fields and the increment step.
 */
using System.Drawing;

namespace Seltezo.Controls.DateTimePicker
{
  interface IBratevioDateAndTimePicker
  {
    #region Properties

    string CustomFormatDate { get; set; }
    string CustomFormatTime { get; set; }
    DateTimePickerFormatExtended FormatDate { get; set; }
    DateTimePickerFormatExtended FormatTime { get; set; }
    bool HideDateField { get; set; }
    bool HideTimeField { get; set; }
    BratevioIncrementValues IncrementBy { get; set; }
    string NullValueDate { get; set; }
    string NullValueTime { get; set; }
    int SizeBetweenFields { get; set; }
    Size SizeDateField { get; set; }
    Size SizeTimeField { get; set; }


    #endregion
  }
}
