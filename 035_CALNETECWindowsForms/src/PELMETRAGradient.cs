/*
 * A value type that describes a fill as direction flags plus start and stop colors. It turns that
 * description into a GDI+ brush and saves it to or loads it from XML. CreateBrush decodes the
 * direction through PELMETRALinearGradientStyle to get the gradient mode and whether to swap the
 * colors. Because this is a struct, assignment already copies all three fields, so Clone and
 * ImportFrom give the same result as a plain copy.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Colors;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace CALNETEC.Windows.Forms;

[Serializable]
public struct PELMETRAGradient : IXmlNodeSaveable
{
    private PELMETRAGradientDirection _direction;

    private Color _startColor;

    private Color _stopColor;

    public PELMETRAGradientDirection Direction
    {
        get
        {
            return _direction;
        }
        set
        {
            _direction = value;
        }
    }

    public Color StartColor
    {
        get
        {
            return _startColor;
        }
        set
        {
            _startColor = value;
        }
    }

    public Color StopColor
    {
        get
        {
            return _stopColor;
        }
        set
        {
            _stopColor = value;
        }
    }

    public PELMETRAGradient(PELMETRAGradientDirection yDirection, Color yStartColor, Color yStopColor)
    {
        _direction = yDirection;
        _startColor = yStartColor;
        _stopColor = yStopColor;
    }

    /// <summary>
    /// Both ends take the back color and the direction is None, so CreateBrush paints a solid brush
    /// of that color, or a transparent one if the color is empty.
    /// </summary>
    public static PELMETRAGradient FlatFromBackColor(PELMETRAColorPair yColor)
    {
        return new PELMETRAGradient(PELMETRAGradientDirection.None, yColor.BackColor, yColor.BackColor);
    }

    /// <summary>
    /// Every field holds its default, so both colors are Color.Empty and IsEmpty is true.
    /// </summary>
    public static PELMETRAGradient Empty => new PELMETRAGradient();

    public void ImportFrom(PELMETRAGradient yOther)
    {
        Direction = yOther.Direction;
        StartColor = yOther.StartColor;
        StopColor = yOther.StopColor;
    }

    public PELMETRAGradient Clone()
    {
        return new PELMETRAGradient(Direction, StartColor, StopColor);
    }

    public bool IsEmpty
    {
        get
        {
            // This is true when any one part is missing. A gradient whose direction is None but
            // whose StartColor is set still counts as empty, even though CreateBrush paints it as
            // a solid brush.
            return _direction == PELMETRAGradientDirection.None || _startColor.IsEmpty || _stopColor.IsEmpty;
        }
    }

    public override string ToString()
    {
        return string.Format("Direction: {0}, Start: {1} | Stop: {2}", Direction, PELMETRAColorHelpers.FmtNARGBx(StartColor), PELMETRAColorHelpers.FmtNARGBx(StopColor));
    }

    /// <summary>
    /// The percent is rounded to a whole number with Math.Round's default to-even rule before
    /// shifting. So 2.5 becomes 2, 3.5 becomes 4, and both colors get the same shift.
    /// </summary>
    public PELMETRAGradient ShiftBrightness(float yPercent)
    {
        return new PELMETRAGradient
        {
            Direction = Direction,
            StartColor = HSBColor.ShiftBrighness(StartColor, (int)Math.Round(yPercent)),
            StopColor = HSBColor.ShiftBrighness(StopColor, (int)Math.Round(yPercent))
        };
    }

    public Brush CreateBrush(Rectangle yRectangle, out bool yNeedDispose)
    {
        Brush brush = null;
        // The caller must dispose the brush while this is true. It turns false only for the shared
        // Brushes.Transparent, which is not the caller's to dispose.
        yNeedDispose = true;
        if (Direction != PELMETRAGradientDirection.None)
        {
            PELMETRALinearGradientStyle style = new PELMETRALinearGradientStyle(Direction);
            // A Reverse flag in the direction swaps the two ends: red-to-blue with Reverse set
            // paints blue at the start of the rectangle.
            Color fromColor = (style.Reverse ? StopColor : StartColor);
            Color toColor = (style.Reverse ? StartColor : StopColor);
            brush = new LinearGradientBrush(yRectangle, fromColor, toColor, style.GradientMode);
        }
        else if (StartColor != Color.Empty)
        {
            // With no direction, only StartColor is used and StopColor is ignored.
            brush = new SolidBrush(StartColor);
        }

        // This is reached when the direction is None and StartColor is empty.
        if (brush == null)
        {
            brush = Brushes.Transparent;
            yNeedDispose = false;
        }

        return brush;
    }

    public void ReadFromXmlNode(XmlNode yNode)
    {
        PELMETRAGradient empty = Empty;
        // If the node has no Direction attribute, the direction falls back to the one held by a
        // default struct.
        _direction = (PELMETRAGradientDirection)XmlHelper.GetAttributeValue("Direction", (int)empty._direction, yNode);
        // A color missing from the child nodes keeps its current value rather than being reset. If
        // a name appears twice, the last one wins.
        foreach (XmlNode childNode in yNode.ChildNodes)
        {
            if (childNode.Name == "StartColor")
            {
                _startColor = PELMETRAColorPair.ReadSingleColorFromXmlNode(childNode);
            }

            if (childNode.Name == "StopColor")
            {
                _stopColor = PELMETRAColorPair.ReadSingleColorFromXmlNode(childNode);
            }
        }
    }

    public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
        // The direction is stored as its integer value and the colors as named child nodes, which
        // matches what ReadFromXmlNode looks for.
        XmlHelper.SetAttributeValue("Direction", (int)_direction, yNode, yDocument);
        PELMETRAColorPair.WriteSingleColorToSubNode(_startColor, "StartColor", yNode, yDocument);
        PELMETRAColorPair.WriteSingleColorToSubNode(_stopColor, "StopColor", yNode, yDocument);
    }
}
