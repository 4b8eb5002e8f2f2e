// Stand-in for the Infragistics control suite (Infragistics.Win): the shared enumerations its callers name.
using System;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Top, Middle, Bottom }
    public enum GradientStyle { Default, None, Vertical, Horizontal, BackwardDiagonal, ForwardDiagonal, Elliptical }
    public enum GradientAlignment { Default, Element, Client, Form }
    public enum UIElementBorderStyle { Default, None, Solid, Dotted, Dashed, Raised, Inset }
    public enum TextTrimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum HeaderStyle { Default, Standard, WindowsXPCommand, XPThemed, WindowsVista }
    public enum Alpha { Default, Opaque, Transparent, UseAlphaLevel }
    public enum DropDownStyle { Default, DropDown, DropDownList }
    public enum ButtonDisplayStyle { Always, Never, OnMouseEnter, OnMouseEnterOrFocus }
    public enum ShowInkButton { Default, Always, Disable, Never }
    public enum UIElementButtonStyle { Default, Button3D, Flat, FlatBorderless, Office2003ToolbarButton }
    public enum AutoCompleteMode { Default, None, Append, Suggest, SuggestAppend }

    [Flags]
    public enum DrawPhase
    {
        None = 0,
        BeforeDrawElement = 1,
        BeforeDrawBackColor = 2,
        AfterDrawElementBackground = 4,
        BeforeDrawForeground = 8,
        AfterDrawElement = 16,
        BeforeDrawFocus = 32,
    }
}
