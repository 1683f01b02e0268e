namespace CALNETEC.Common;

using System;

/// <summary>
/// Holds two values that belong together, e.g. the values of one key in two tables.
/// </summary>
[Serializable]
public class ValuePair<XValue, YValue> {
  private XValue _valueX;
  private YValue _valueY;

  /// <summary>
  /// Parameterless constructor for derived types and serializers; both values start as default.
  /// </summary>
  protected ValuePair() {
    _valueX = default(XValue);
    _valueY = default(YValue);
  }

  public ValuePair(XValue yValueX, YValue yValueY) {
    _valueX = yValueX;
    _valueY = yValueY;
  }

  public virtual XValue ValueX {
    get { return _valueX; }
    set { _valueX = value; }
  }

  public virtual YValue ValueY {
    get { return _valueY; }
    set { _valueY = value; }
  }
}
