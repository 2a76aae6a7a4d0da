/*
 * Allowed increment steps, each member's underlying integer matching its name.
 */
namespace Seltezo.Controls.DateTimePicker
{
  public enum BratevioIncrementValues
  {
    One = 1,
    Five = 5, 
    Ten = 10,
    Fifteen = 15, 
    Twenty = 20, 
    Thirty = 30, 
    Sixty = 60
  }
}
