/*
 * Translates gradient direction flags into a GDI+ linear gradient mode plus reverse and center
 * switches. It also saves and loads those three settings as XML attributes.
 * PELMETRAGradient.CreateBrush builds one from its direction to choose the brush mode and the
 * order of its colors.
 */
using System;
using System.Drawing.Drawing2D;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms;

[Serializable]
public struct PELMETRALinearGradientStyle : IXmlNodeSaveable
{
    private LinearGradientMode _gradientMode;

    private bool _reverse;

    private bool _center;

    public LinearGradientMode GradientMode
    {
        get
        {
            return _gradientMode;
        }
        set
        {
            _gradientMode = value;
        }
    }

    public bool Reverse
    {
        get
        {
            return _reverse;
        }
        set
        {
            _reverse = value;
        }
    }

    public bool Center
    {
        get
        {
            return _center;
        }
        set
        {
            _center = value;
        }
    }

    public PELMETRALinearGradientStyle(PELMETRAGradientDirection yDirection)
    {
        // Reverse and Center are read apart from the axis flags, so they can combine with any of
        // them.
        _reverse = yDirection.HasFlag(PELMETRAGradientDirection.Reverse);
        _center = yDirection.HasFlag(PELMETRAGradientDirection.Center);
        // The axis flags are tested in a fixed order. If several are set, Vertical wins over
        // BackwardDiagonal, which wins over ForwardDiagonal. With none of them set, the mode is
        // Horizontal.
        if (yDirection.HasFlag(PELMETRAGradientDirection.Vertical))
        {
            _gradientMode = LinearGradientMode.Vertical;
        }
        else if (yDirection.HasFlag(PELMETRAGradientDirection.BackwardDiagonal))
        {
            _gradientMode = LinearGradientMode.BackwardDiagonal;
        }
        else if (yDirection.HasFlag(PELMETRAGradientDirection.ForwardDiagonal))
        {
            _gradientMode = LinearGradientMode.ForwardDiagonal;
        }
        else
        {
            _gradientMode = LinearGradientMode.Horizontal;
        }
    }

    public void ReadFromXmlNode(XmlNode yNode)
    {
        // The defaults are whatever the constructor derives from None, and any attribute missing
        // from the node takes that default instead of keeping the current value.
        PELMETRALinearGradientStyle defaults = new PELMETRALinearGradientStyle(PELMETRAGradientDirection.None);
        _center = XmlHelper.GetAttributeValue("Center", defaults._center, yNode);
        _reverse = XmlHelper.GetAttributeValue("Reverse", defaults._reverse, yNode);
        // The mode is read back as the integer that WriteToXmlNode stored and cast to the enum.
        _gradientMode = (LinearGradientMode)XmlHelper.GetAttributeValue("GradientMode", (int)defaults._gradientMode, yNode);
    }

    public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
        // These attribute names must match the ones read in ReadFromXmlNode for a save and load to
        // round-trip.
        XmlHelper.SetAttributeValue("Center", _center, yNode, yDocument);
        XmlHelper.SetAttributeValue("Reverse", _reverse, yNode, yDocument);
        XmlHelper.SetAttributeValue("GradientMode", (int)_gradientMode, yNode, yDocument);
    }
}
