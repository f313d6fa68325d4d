/*
 * Holds a minimum, a maximum and an integer index as plain settable properties. Nothing checks
 * that MinVal stays below MaxVal, and all three start at zero.
 */
namespace VoiceAgain {
  using System;
  using System.Windows.Forms;

  public sealed class ValueRange {
    private float maxValue;
    private float minValue;
    private int index;

    public ValueRange()
    {
    }

    public float MaxVal
    {
      get
      {
        return maxValue;
      }
      set
      {
        maxValue = value;
      }
    }

    public float MinVal
    {
      get
      {
        return this.minValue;
      }
      set
      {
        this.minValue = value;
      }
    }

    public int Index
    {
      get
      {
        return index;
      }
      set
      {
        index = value;
      }
    }
  }
}
