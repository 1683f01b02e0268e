namespace CALNETEC.Common
{
  /// <summary>
  /// Zählt Aufrufe (Push) bis true = true und bei Gleichheit (Anzahl Push = Anzahl Pop) false.
  /// </summary>
  public class BoolStack
  {
    private int _count = 0;

    public void Push()
    {
      this._count++;
    }
    /// <summary>
    /// Pop returns false only when nothing is pushed, and the count never goes below zero.
    /// </summary>
    public bool Pop()
    {
      bool result = false;
      if (_count > 0)
      {
        result = true;
        _count--;
      }
      return result;
    }

    public bool Peek()
    {
      return this._count > 0;
    }
  }
}
