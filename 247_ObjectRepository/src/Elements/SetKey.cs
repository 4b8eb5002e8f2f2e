using System;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Elements
{
    /// <summary>
    /// Describes an element set by the keys that are filled in. The style follows from them: an
    /// owner gives an owner set (with an element id a single set), a reference a ref set, a lookup
    /// flag a lookup set, delta versions a delta set, and otherwise a type code gives a type set.
    /// Latest version adds LatestVersionSet, any other version HistoricalVersionSet, _History adds
    /// HistorySet. A style assigned explicitly (ListOwnersSet) replaces the derived one.
    /// </summary>
    [Serializable]
    public class SetKey : ISetKey
    {
        private SetStyle? style;

        public TypeCode _TypeCode { get; set; } = TypeCode.Null;
        public ObjectId _Owner { get; set; } = ObjectId.Null;
        public ObjectId _Ref { get; set; } = ObjectId.Null;
        public ElementId _Element { get; set; } = ElementId.Null;
        public ElementVersion _Version { get; set; } = ElementVersion.Latest;
        public bool _History { get; set; }
        public bool _Lookup { get; set; }
        public ElementVersion _DeltaStartVersion { get; set; } = ElementVersion.Blank;
        public ElementVersion _DeltaEndVersion { get; set; } = ElementVersion.Blank;
        public SetOption Option { get; set; }

        public SetStyle Style
        {
            get
            {
                if (style.HasValue)
                    return style.Value;
                SetStyle s;
                if (_DeltaStartVersion != ElementVersion.Blank || _DeltaEndVersion != ElementVersion.Blank)
                    return SetStyle.DeltaSet;
                if (_Owner != ObjectId.Null)
                    s = _Element != ElementId.Null ? SetStyle.SingleSet | SetStyle.OwnerSet : SetStyle.OwnerSet;
                else if (_Ref != ObjectId.Null)
                    s = SetStyle.RefSet;
                else if (_Lookup)
                    s = SetStyle.LookupSet | SetStyle.TypeSet;
                else if (_TypeCode != TypeCode.Null)
                    s = SetStyle.TypeSet;
                else
                    s = SetStyle.None;
                s |= _Version == ElementVersion.Latest ? SetStyle.LatestVersionSet : SetStyle.HistoricalVersionSet;
                if (_History)
                    s |= SetStyle.HistorySet;
                return s;
            }
            set { style = value; }
        }

        public bool HasStyle(SetStyle setStyle)
        {
            return (Style & setStyle) == setStyle;
        }

        public bool HasOption(SetOption setOption)
        {
            return (Option & setOption) == setOption;
        }

        /// <summary>Style in the low 32 bits, option above: one value per kind of query.</summary>
        public SetType GetSetType()
        {
            return (SetType)((long)Style | ((long)Option << 32));
        }

        /// <summary>
        /// Whether a changed element of the latest version belongs to this set. Historical, delta
        /// and list-owner sets take no changes.
        /// </summary>
        public bool Matches(IElement element)
        {
            SetStyle s = Style;
            if ((s & (SetStyle.DeltaSet | SetStyle.ListOwnersSet)) != 0 || _Version != ElementVersion.Latest)
                return false;
            if (_Owner != ObjectId.Null && element.OwnerId != _Owner)
                return false;
            if (_Element != ElementId.Null && element.Id != _Element)
                return false;
            if (_Ref != ObjectId.Null && element.RefId != _Ref)
                return false;
            if (_TypeCode != TypeCode.Null && element.TypeCode != _TypeCode)
                return false;
            return s != SetStyle.LatestVersionSet;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public string DebugInfo
        {
            get
            {
                return string.Format("[{0}; type {1}; owner {2}; ref {3}; version {4}{5}]", Style, _TypeCode.DebugInfo,
                    _Owner == ObjectId.Null ? "-" : _Owner.DebugInfo, _Ref == ObjectId.Null ? "-" : _Ref.DebugInfo, _Version,
                    Option == SetOption.None ? string.Empty : "; " + Option);
            }
        }

        public override string ToString()
        {
            return DebugInfo;
        }
    }
}
