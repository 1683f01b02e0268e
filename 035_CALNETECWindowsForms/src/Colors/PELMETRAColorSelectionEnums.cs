using System;

namespace CALNETEC.Windows.Forms.Colors;
/// <summary>
/// Which kinds of colors the selection panel lists; a color is shown only when every kind it
/// belongs to is set.
/// </summary>
[Flags]
[Serializable]
public enum PELMETRAColorSelectionFlags
{
    KnownColors = 1,
    SystemColors = 2,
    Empty = 4,
    Transparent = 8,
    All = KnownColors | SystemColors | Empty | Transparent,
}

/// <summary>
/// SingleColor (0) is the default: only fore color picks count. ColorPair also takes back color
/// picks with the right button.
/// </summary>
[Serializable]
public enum PELMETRAColorSelectionMode
{
    SingleColor,
    ColorPair,
}

/// <summary>
/// The part of its owner that a selection popup edits.
/// </summary>
[Serializable]
public enum PELMETRAColorSelectionPart
{
    ForeColor,
    BackColor,
    Both,
}

/// <summary>
/// Orders handled by <see cref="PELMETRAColorSorter"/>; the selection panel offers them in this
/// order in its sort menu.
/// </summary>
[Serializable]
public enum PELMETRAColorSortOrder
{
    Hue,
    Saturation,
    Brightness,
    Red,
    Green,
    Blue,
    Argb,
    HSB,
    VS,
}
