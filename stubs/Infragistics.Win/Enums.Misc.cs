// Stand-in for the Infragistics control suite: enumerations of the masked editor and tab namespaces, and the
// Infragistics.Shared namespaces, which callers import (048, 113, 120) without using a type from them.
namespace Infragistics.Win.UltraWinMaskedEdit { public enum MaskMode { Raw, IncludeLiterals, IncludePromptChars, IncludeBoth, IncludeLiteralsWithPadding } public enum AutoFillDate { None, Year, MonthAndYear } public enum AutoFillTime { None, CurrentTime } }
namespace Infragistics.Win.UltraWinTabs { public enum TabStyle { Default, Standard, Office2007Ribbon, VisualStudio2005 } }
namespace Infragistics.Shared { internal static class NamespaceMarker { } }
namespace Infragistics.Shared.Controls { internal static class NamespaceMarker { } }
