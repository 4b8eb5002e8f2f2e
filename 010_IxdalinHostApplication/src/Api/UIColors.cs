/*
 * Holds the string keys under which the Host Application's Appearance indexer is asked for UI
 * colors, each a const string whose value equals its identifier. Keys are grouped by UI part, and
 * many follow a part + optional state (Hover, Pressed, Disabled, Selected, Active, Inactive) +
 * role (Background, Foreground, Border, Marker) pattern. Because they are const, each literal is
 * copied into calling assemblies at compile time, so changing a value takes effect only after
 * every caller is rebuilt. A final set carries the CT~ prefix held in ColorTablePrefix.
 */
namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// A list of constants which can be used to reference semantically customizable
    /// Host Application UI colors.
    /// </summary>
    /// <remarks>
    /// The refernced color keys are semantically customizable. Color keys may change
    /// between different Host Application versions.
    /// Only use the constants to let the Host Application decide which color to use.
    /// Each component should use its own color key and only reference semantically
    /// customizable colors if this is intended by the original design. Also note that
    /// many UI parts still work static (static in terms of you cannot semantically
    /// customize UI appearance by using the colors listed here).
    /// </remarks>
    public static class UIColors
    {
        /// <summary>
        /// Stands alone rather than in a group; as with every key here, passing the constant or the
        /// literal "ControlBackground" asks the Appearance indexer for the same color.
        /// </summary>
        public const string ControlBackground                   = "ControlBackground";

        /// <summary>
        /// Active-window keys: a border plus title background and foreground, each matched by a key
        /// of the same shape in the inactive set below.
        /// </summary>
        public const string WindowActiveBorder                  = "WindowActiveBorder";
        public const string WindowTitleActiveBackground         = "WindowTitleActiveBackground";
        public const string WindowTitleActiveForeground         = "WindowTitleActiveForeground";

        /// <summary>
        /// For example, WindowTitleInactiveForeground is WindowTitleActiveForeground with Active
        /// replaced by Inactive.
        /// </summary>
        public const string WindowInactiveBorder                = "WindowInactiveBorder";
        public const string WindowTitleInactiveBackground       = "WindowTitleInactiveBackground";
        public const string WindowTitleInactiveForeground       = "WindowTitleInactiveForeground";

        /// <summary>
        /// Title bar buttons get only hover and pressed backgrounds; there is no key here for their
        /// resting state or their foreground.
        /// </summary>
        public const string WindowTitleButtonHoverBackground    = "WindowTitleButtonHoverBackground";
        public const string WindowTitleButtonPressedBackground  = "WindowTitleButtonPressedBackground";

        /// <summary>
        /// The close button has its own hover and pressed backgrounds, separate from the general
        /// title button keys above, so the two can take different colors.
        /// </summary>
        public const string WindowTitleCloseButtonHoverBackground   = "WindowTitleCloseButtonHoverBackground";
        public const string WindowTitleCloseButtonPressedBackground = "WindowTitleCloseButtonPressedBackground";

        /// <summary>
        /// Login dialog keys are foreground only: one for its labels and one for its status label.
        /// </summary>
        public const string LoginDialogLabelsForeground             = "LoginDialogLabelsForeground";
        public const string LoginDialogStatusLabelForeground        = "LoginDialogStatusLabelForeground";
        
        /// <summary>
        /// General dialog colors: background, foreground and border, with no state variants.
        /// </summary>
        public const string DialogBackground                        = "DialogBackground";
        public const string DialogForeground                        = "DialogForeground";
        public const string DialogBorder                            = "DialogBorder";

        /// <summary>
        /// Besides a border and a disabled background, the arrow buttons have their own foreground
        /// and background, and thumb and track each have one key with no role suffix.
        /// </summary>
        public const string ScrollBarBorder                         = "ScrollBarBorder";
        public const string ScrollBarDisabledBackground             = "ScrollBarDisabledBackground";
        public const string ScrollBarButtonForeground               = "ScrollBarButtonForeground";
        public const string ScrollBarButtonBackground               = "ScrollBarButtonBackground";
        public const string ScrollBarThumb                          = "ScrollBarThumb";
        public const string ScrollBarTrack                          = "ScrollBarTrack";
        /// <summary>
        /// UltraTreeDrawFilter reads this color by the literal "ScrollBarIntersection" rather than
        /// through the constant, as the back color of scroll bar intersections; both spellings must
        /// stay equal for that lookup to match.
        /// </summary>
        public const string ScrollBarIntersection                   = "ScrollBarIntersection";

        /// <summary>
        /// Tab keys form a 3 x 3 grid: Standard, Hover and Selected states, each with Background,
        /// Foreground and Border, nine keys in all.
        /// </summary>
        public const string TabStandardBackground                   = "TabStandardBackground";
        public const string TabStandardForeground                   = "TabStandardForeground";
        public const string TabStandardBorder                       = "TabStandardBorder";
        public const string TabHoverBackground                      = "TabHoverBackground";
        public const string TabHoverForeground                      = "TabHoverForeground";
        public const string TabHoverBorder                          = "TabHoverBorder";
        public const string TabSelectedBackground                   = "TabSelectedBackground";
        public const string TabSelectedForeground                   = "TabSelectedForeground";
        public const string TabSelectedBorder                       = "TabSelectedBorder";

        /// <summary>
        /// Group boxes have only a foreground and a border key, no background.
        /// </summary>
        public const string GroupBoxForeground                      = "GroupBoxForeground";
        public const string GroupBoxBorder                          = "GroupBoxBorder";

        /// <summary>
        /// Normal, hover and disabled states, each with a background and a foreground; six keys, no
        /// border.
        /// </summary>
        public const string ToolbarBackground                       = "ToolbarBackground";
        public const string ToolbarForeground                       = "ToolbarForeground";
        public const string ToolbarHoverBackground                  = "ToolbarHoverBackground";
        public const string ToolbarHoverForeground                  = "ToolbarHoverForeground";
        public const string ToolbarDisabledBackground               = "ToolbarDisabledBackground";
        public const string ToolbarDisabledForeground               = "ToolbarDisabledForeground";

        /// <summary>
        /// The resting state has foreground, background and border, while hover, pressed and
        /// disabled each add only a background and a foreground, nine keys in all.
        /// </summary>
        public const string ButtonForeground                        = "ButtonForeground";
        public const string ButtonBackground                        = "ButtonBackground";
        public const string ButtonBorder                            = "ButtonBorder";
        public const string ButtonHoverBackground                   = "ButtonHoverBackground";
        public const string ButtonHoverForeground                   = "ButtonHoverForeground";
        public const string ButtonPressedBackground                 = "ButtonPressedBackground";
        public const string ButtonPressedForeground                 = "ButtonPressedForeground";
        public const string ButtonDisabledBackground                = "ButtonDisabledBackground";
        public const string ButtonDisabledForeground                = "ButtonDisabledForeground";

        /// <summary>
        /// Same state scheme as buttons but with no hover and no border keys: resting, pressed and
        /// disabled, each with a background and a foreground.
        /// </summary>
        public const string EditorButtonBackground                  = "EditorButtonBackground";
        public const string EditorButtonForeground                  = "EditorButtonForeground";
        public const string EditorButtonPressedBackground           = "EditorButtonPressedBackground";
        public const string EditorButtonPressedForeground           = "EditorButtonPressedForeground";
        public const string EditorButtonDisabledBackground          = "EditorButtonDisabledBackground";
        public const string EditorButtonDisabledForeground          = "EditorButtonDisabledForeground";

        /// <summary>
        /// Resting, hover, pressed and disabled states, each with border, background and marker, 4
        /// x 3 = 12 keys. UltraTreeDrawFilter draws tree check boxes from a glyph image, not from
        /// these keys.
        /// </summary>
        public const string CheckBoxBorder                          = "CheckBoxBorder";
        public const string CheckBoxBackground                      = "CheckBoxBackground";
        public const string CheckBoxMarker                          = "CheckBoxMarker";
        public const string CheckBoxHoverBorder                     = "CheckBoxHoverBorder";
        public const string CheckBoxHoverBackground                 = "CheckBoxHoverBackground";
        public const string CheckBoxHoverMarker                     = "CheckBoxHoverMarker";
        public const string CheckBoxPressedBorder                   = "CheckBoxPressedBorder";
        public const string CheckBoxPressedBackground               = "CheckBoxPressedBackground";
        public const string CheckBoxPressedMarker                   = "CheckBoxPressedMarker";
        public const string CheckBoxDisabledBorder                  = "CheckBoxDisabledBorder";
        public const string CheckBoxDisabledBackground              = "CheckBoxDisabledBackground";
        public const string CheckBoxDisabledMarker                  = "CheckBoxDisabledMarker";

        /// <summary>
        /// Mirrors the check box layout exactly: the same four states and three parts, twelve keys,
        /// with RadioButton in place of CheckBox.
        /// </summary>
        public const string RadioButtonBorder                       = "RadioButtonBorder";
        public const string RadioButtonBackground                   = "RadioButtonBackground";
        public const string RadioButtonMarker                       = "RadioButtonMarker";
        public const string RadioButtonHoverBorder                  = "RadioButtonHoverBorder";
        public const string RadioButtonHoverBackground              = "RadioButtonHoverBackground";
        public const string RadioButtonHoverMarker                  = "RadioButtonHoverMarker";
        public const string RadioButtonPressedBorder                = "RadioButtonPressedBorder";
        public const string RadioButtonPressedBackground            = "RadioButtonPressedBackground";
        public const string RadioButtonPressedMarker                = "RadioButtonPressedMarker";
        public const string RadioButtonDisabledBorder               = "RadioButtonDisabledBorder";
        public const string RadioButtonDisabledBackground           = "RadioButtonDisabledBackground";
        public const string RadioButtonDisabledMarker               = "RadioButtonDisabledMarker";

        /// <summary>
        /// Background, foreground and border only, with no disabled variant.
        /// </summary>
        public const string TextBoxBackground                       = "TextBoxBackground";
        public const string TextBoxForeground                       = "TextBoxForeground";
        public const string TextBoxBorder                           = "TextBoxBorder";

        /// <summary>
        /// Keys for the edit portion: base colors, selected and disabled pairs, then the drop-down
        /// button's background, foreground and border.
        /// </summary>
        public const string ComboBoxBackground                      = "ComboBoxBackground";
        public const string ComboBoxForeground                      = "ComboBoxForeground";
        public const string ComboBoxBorder                          = "ComboBoxBorder";
        public const string ComboBoxSelectedBackground              = "ComboBoxSelectedBackground";
        public const string ComboBoxSelectedForeground              = "ComboBoxSelectedForeground";
        public const string ComboBoxDisabledBackground              = "ComboBoxDisabledBackground";
        public const string ComboBoxDisabledForeground              = "ComboBoxDisabledForeground";
        public const string ComboBoxButtonBackground                = "ComboBoxButtonBackground";
        public const string ComboBoxButtonForeground                = "ComboBoxButtonForeground";
        public const string ComboBoxButtonBorder                    = "ComboBoxButtonBorder";
        /// <summary>
        /// The drop-down list has its own border, background and foreground plus a selected pair,
        /// separate from the edit portion's selected pair above.
        /// </summary>
        public const string ComboBoxListBorder                      = "ComboBoxListBorder";
        public const string ComboBoxListBackground                  = "ComboBoxListBackground";
        public const string ComboBoxListForeground                  = "ComboBoxListForeground";
        public const string ComboBoxListSelectedBackground          = "ComboBoxListSelectedBackground";
        public const string ComboBoxListSelectedForeground          = "ComboBoxListSelectedForeground";

        /// <summary>
        /// The field has border, background, foreground and a disabled pair; its spin button
        /// repeats that shape with Button inserted after NumericEditor, ten keys in all.
        /// </summary>
        public const string NumericEditorBorder                     = "NumericEditorBorder";
        public const string NumericEditorBackground                 = "NumericEditorBackground";
        public const string NumericEditorForeground                 = "NumericEditorForeground";
        public const string NumericEditorDisabledBackground         = "NumericEditorDisabledBackground";
        public const string NumericEditorDisabledForeground         = "NumericEditorDisabledForeground";
        public const string NumericEditorButtonBorder               = "NumericEditorButtonBorder";
        public const string NumericEditorButtonBackground           = "NumericEditorButtonBackground";
        public const string NumericEditorButtonForeground           = "NumericEditorButtonForeground";
        public const string NumericEditorButtonDisabledBackground   = "NumericEditorButtonDisabledBackground";
        public const string NumericEditorButtonDisabledForeground   = "NumericEditorButtonDisabledForeground";

        /// <summary>
        /// Background, foreground and border for the bar, plus a separate background and foreground
        /// for its filled part.
        /// </summary>
        public const string ProgressBarBackground                   = "ProgressBarBackground";
        public const string ProgressBarForeground                   = "ProgressBarForeground";
        public const string ProgressBarBorder                       = "ProgressBarBorder";
        public const string ProgressBarFilledBackground             = "ProgressBarFilledBackground";
        public const string ProgressBarFilledForeground             = "ProgressBarFilledForeground";

        /// <summary>
        /// List view keys come in five blocks: control, column header, items, hot tracking and
        /// selected item; control, items and hot tracking each have a disabled pair, the other two
        /// do not.
        /// </summary>
        public const string ListViewBackground                      = "ListViewBackground";
        public const string ListViewForeground                      = "ListViewForeground";
        public const string ListViewBorder                          = "ListViewBorder";
        public const string ListViewDisabledBackground              = "ListViewDisabledBackground";
        public const string ListViewDisabledForeground              = "ListViewDisabledForeground";

        public const string ListViewColumnHeaderBackground          = "ListViewColumnHeaderBackground";
        public const string ListViewColumnHeaderForeground          = "ListViewColumnHeaderForeground";
        public const string ListViewColumnHeaderBorder              = "ListViewColumnHeaderBorder";

        /// <summary>
        /// Items add a border key and their own disabled pair, apart from the control-level keys
        /// above.
        /// </summary>
        public const string ListViewItemsBackground                 = "ListViewItemsBackground";
        public const string ListViewItemsForeground                 = "ListViewItemsForeground";
        public const string ListViewItemsBorder                     = "ListViewItemsBorder";
        public const string ListViewItemsDisabledBackground         = "ListViewItemsDisabledBackground";
        public const string ListViewItemsDisabledForeground         = "ListViewItemsDisabledForeground";

        /// <summary>
        /// Same five-key shape as the items block: background, foreground, border and a disabled
        /// background and foreground.
        /// </summary>
        public const string ListViewHotTrackingBackground           = "ListViewHotTrackingBackground";
        public const string ListViewHotTrackingForeground           = "ListViewHotTrackingForeground";
        public const string ListViewHotTrackingBorder               = "ListViewHotTrackingBorder";
        public const string ListViewHotTrackingDisabledBackground   = "ListViewHotTrackingDisabledBackground";
        public const string ListViewHotTrackingDisabledForeground   = "ListViewHotTrackingDisabledForeground";

        public const string ListViewSelectedItemBackground          = "ListViewSelectedItemBackground";
        public const string ListViewSelectedItemForeground          = "ListViewSelectedItemForeground";
        public const string ListViewSelectedItemBorder              = "ListViewSelectedItemBorder";

        /// <summary>
        /// GridHeaderBackground and GridHeaderBackground2 are two distinct keys whose strings
        /// differ only by the trailing digit.
        /// </summary>
        public const string GridHeaderBackground                    = "GridHeaderBackground";
        public const string GridHeaderBackground2                   = "GridHeaderBackground2";
        public const string GridHeaderForeground                    = "GridHeaderForeground";
        /// <summary>
        /// A header key with no Background or Foreground suffix, like the scroll bar thumb and
        /// track keys.
        /// </summary>
        public const string GridHeaderColumnGripper                 = "GridHeaderColumnGripper";
        public const string GridCellForeground                      = "GridCellForeground";
        /// <summary>
        /// Rows have only a border key; cells have border, two background keys, and active and
        /// selected pairs.
        /// </summary>
        public const string GridRowBorder                           = "GridRowBorder";
        public const string GridCellBorder                          = "GridCellBorder";
        public const string GridCellBackground                      = "GridCellBackground";
        public const string GridCellBackground2                     = "GridCellBackground2";
        public const string GridCellActiveBackground                = "GridCellActiveBackground";
        public const string GridCellActiveForeground                = "GridCellActiveForeground";
        public const string GridCellSelectedBackground              = "GridCellSelectedBackground";
        public const string GridCellSelectedForeground              = "GridCellSelectedForeground";

        /// <summary>
        /// Two numbered keys, distinct strings differing only in the final digit.
        /// </summary>
        public const string CameoBackground1                        = "CameoBackground1";
        public const string CameoBackground2                        = "CameoBackground2";

        /// <summary>
        /// A background and a foreground for the error variant of the same part.
        /// </summary>
        public const string CameoErrorBackground                    = "CameoErrorBackground";
        public const string CameoErrorForeground                    = "CameoErrorForeground";

        /// <summary>
        /// A single key with no Background, Foreground or Border suffix.
        /// </summary>
        public const string SkinControlBase                         = "SkinControlBase";

        /// <summary>
        /// ContextMenuForegroundDisabled places Disabled after the role, unlike
        /// ButtonDisabledForeground and similar keys, so building the name as part + state + role
        /// yields ContextMenuDisabledForeground, a different string.
        /// </summary>
        public const string ContextMenuBorder                       = "ContextMenuBorder";
        public const string ContextMenuBackground                   = "ContextMenuBackground";
        public const string ContextMenuForeground                   = "ContextMenuForeground";
        public const string ContextMenuForegroundDisabled           = "ContextMenuForegroundDisabled";
        public const string ContextMenuHoverBorder                  = "ContextMenuHoverBorder";
        public const string ContextMenuHoverBackground              = "ContextMenuHoverBackground";
        public const string ContextMenuHoverForeground              = "ContextMenuHoverForeground";
        public const string ContextMenuSeparatorBackground          = "ContextMenuSeparatorBackground";

        public const string ToolTipBorder                           = "ToolTipBorder";
        public const string ToolTipBackground                       = "ToolTipBackground";
        public const string ToolTipForeground                       = "ToolTipForeground";

        /// <summary>
        /// These keys name a link state only, with no role suffix: normal, active and visited.
        /// </summary>
        public const string LinkLabel                               = "LinkLabel";
        public const string ActiveLinkLabel                         = "ActiveLinkLabel";
        public const string VisitedLinkLabel                        = "VisitedLinkLabel";

        /// <summary>
        /// An overall background and foreground, a monitor background with a disabled variant,
        /// monitor and camera number foregrounds, and a volume background; seven keys.
        /// </summary>
        public const string AmgBackground                           = "AmgBackground";
        public const string AmgForeground                           = "AmgForeground";
        public const string AmgMonitorBackground                    = "AmgMonitorBackground";
        public const string AmgMonitorDisabledBackground            = "AmgMonitorDisabledBackground";
        public const string AmgMonitorNumberForeground              = "AmgMonitorNumberForeground";
        public const string AmgCameraNumberForeground               = "AmgCameraNumberForeground";
        public const string AmgVolumeBackground                     = "AmgVolumeBackground";

        public const string MapBackground                           = "MapBackground";
        public const string MapWorkspaceBackground                  = "MapWorkspaceBackground";
        public const string MapHotspotBlinkBackground               = "MapHotspotBlinkBackground";

        /// <summary>
        /// Circle background and foreground, plus a separate foreground for the max circle.
        /// </summary>
        public const string CameoPtzCircleBackground                = "CameoPtzCircleBackground";
        public const string CameoPtzCircleForeground                = "CameoPtzCircleForeground";
        public const string CameoPtzMaxCircleForeground             = "CameoPtzMaxCircleForeground";

        // Colors for a special Color Table
        public const string ColorTablePrefix                        = "CT~";

        /// <summary>
        /// The next eight keys start with ColorTablePrefix; removing its three characters leaves
        /// the bare name, so CT~SeparatorLight gives SeparatorLight, but the constants keep the
        /// prefix in their values.
        /// </summary>
        public const string SeparatorLight                          = "CT~SeparatorLight";
        public const string PopupMenuToolOpenGradientDark           = "CT~PopupMenuToolOpenGradientDark";
        /// <summary>
        /// Dock area and toolbar gradients each come as a Light and Dark pair.
        /// </summary>
        public const string DockAreaGradientLight                   = "CT~DockAreaGradientLight";
        public const string DockAreaGradientDark                    = "CT~DockAreaGradientDark";
        public const string ToolbarCornerShadowLight                = "CT~ToolbarCornerShadowLight";
        public const string ToolbarGradientLight                    = "CT~ToolbarGradientLight";
        public const string ToolbarGradientDark                     = "CT~ToolbarGradientDark";
        public const string TaskPaneScrollButtonBorder              = "CT~TaskPaneScrollButtonBorder";
        /// <summary>
        /// Placed after the CT~ keys, but its value has no CT~ prefix, so
        /// StartsWith(ColorTablePrefix) returns false for it.
        /// </summary>
        public const string ConfigClientSplitterColor               = "ConfigClientSplitterColor";
    }
}
