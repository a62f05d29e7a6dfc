using System;
using System.Globalization;

namespace ZalreZo.Data
{
  public class TimeRange : IComparable
  {
    #region Fields

    private DateTime mStart;

    private DateTime mEnd;

    #endregion

    #region Public Properties

    /// <summary>
    /// Start DateTime.
    /// </summary>
    public DateTime Start
    {
      get { return mStart; }
      set { mStart = value; }
    }

    /// <summary>
    /// End DateTime.
    /// </summary>
    public DateTime End
    {
      get { return mEnd; }
      set { mEnd = value; }
    }

    public bool Empty
    {
      get { return mStart == DateTime.MaxValue && mEnd == DateTime.MaxValue; }
      set {
            if (value)
            {
              mStart = mEnd = DateTime.MaxValue;
            }
          }
    }

    #endregion

    #region Constructors
    
    /// <summary>
    /// Constructs a time range with given start and end DateTime.
    /// </summary>
    public TimeRange(DateTime pStart, DateTime pEnd)
    {
      this.Start = pStart;
      this.End   = pEnd;
    }
    #endregion

    #region Public instance methods

    public bool Contains(DateTime pTime)
    {
      return pTime >= mStart && pTime <= mEnd;
    }

    public bool Contains(TimeRange pTimeRange)
    {
      return this.Contains(pTimeRange.Start) && this.Contains(pTimeRange.End);
    }

    public bool OverlapsWith(TimeRange pRange)
    {
      return Contains(pRange.Start) || Contains(pRange.End) || pRange.Contains(this);
    }

    /// <summary>
    /// Constrain the range to the interval given. This is done by resetting
    /// the start and end values of the interval, so that self is entirely contained
    /// by pRange.
    /// If self is already contained by pRange, noting is done.
    /// </summary>
    /// <returns> true if range is changed, false otherwise </returns>
    public bool ConstrainTo(TimeRange pRange)
    {
      bool lChanged = false;
      if (Start < pRange.Start)
      {
        Start = pRange.Start;
        lChanged = true;
      }
      if (mEnd > pRange.End)
      {
        End = pRange.End;
        lChanged = true;
      }
      return lChanged;      
    }

    /// <summary>
    /// <p>Merge this range with another, given:</p>
    /// <ul>
    /// <li>Start is inside the range</li>
    /// <li>End is inside the range</li>
    /// </ul>
    /// </summary>
    /// <returns> true if the range was changed, false otherwise </returns>
    public bool MergeWith(TimeRange pRange)
    {
      bool lChanged = false;
      if (Contains(pRange))
      {
        // that's already a subset of self
        lChanged = true;
      }
      else if (Contains(pRange.End))
      {                      
        Start = pRange.Start;
        lChanged = true;
      }
      else if (Contains(pRange.Start))
      {        
        End = pRange.End;
        lChanged = true;
      }
      return lChanged;
    }

    #endregion

    #region Operator overloads

    public int CompareTo(object obj)
    {
      if (ReferenceEquals(this, obj))
        return 0;

      var lRange = (TimeRange)obj;

      if (lRange == null)
        return 1;

      if (Start < lRange.Start)
        return -1;

      if (Start > lRange.Start)
        return 1;

      if (End < lRange.End)
        return -1;

      return (End > lRange.End) ? 1 : 0;
    }

    public static bool operator ==(TimeRange a, TimeRange b)
    {
      if (!Equals(a, null))
        return a.CompareTo(b) == 0;
      if (!Equals(b, null))
        return false;
      return true;
    }

    public static bool operator !=(TimeRange a, TimeRange b)
    {
      if (!(a == null))
        return a.CompareTo(b) != 0;
      if (!(b == null))
        return true;
      return false;
    }

    public static bool operator <(TimeRange a, TimeRange b)
    {
      return a != null && a.CompareTo(b) < 0;
    }

    public static bool operator >(TimeRange a, TimeRange b)
    {
      if (a != null)
        return a.CompareTo(b) > 0;
      return b != null;
    }

    public static bool operator <=(TimeRange a, TimeRange b)
    {
      return a == null || a.CompareTo(b) <= 0;
    }

    public static bool operator >=(TimeRange a, TimeRange b)
    {
      if (a != null)
        return a.CompareTo(b) >= 0;
      return b == null;
    }
    #endregion

    #region Base class override

    public override string ToString()
    {
      return ToString(System.Globalization.CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// String representation formatted with the given culture.
    /// </summary>
    public string ToString(CultureInfo pCultureInfo)
    {
      string lRangeString = (Start == DateTime.MinValue)
                              ? ((End == DateTime.MaxValue)
                                   ? string.Empty
                                   : string.Format(pCultureInfo, " ( -> {0:d})", End))
                              : ((End == DateTime.MaxValue)
                                   ? string.Format(pCultureInfo, " ({0:d} -> )", Start)
                                   : string.Format(pCultureInfo, " ({0:d} - {1:d})", Start, End));
      return lRangeString;
    }

    public override bool Equals(Object pObj)
    {
      if (ReferenceEquals(this, pObj))
        return true;
      if (pObj == null)
        return false;
      return this == (TimeRange)pObj;
    }

    public override int GetHashCode()
    {
      return mStart.GetHashCode() ^ mEnd.GetHashCode();
    }

    #endregion
  }
}
