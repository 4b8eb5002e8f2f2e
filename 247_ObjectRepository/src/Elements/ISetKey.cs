/*
 * Key describing which elements a set holds: style and option flags, the owner, reference,
 * element, version and delta bounds it filters on, and Matches to test one element against them.
 */
using System;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Elements;

public interface ISetKey : ICloneable
{
	SetType GetSetType();
	SetStyle Style { get; }
	bool HasStyle(SetStyle setStyle);
	SetOption Option { get; }
	bool HasOption(SetOption setOption);
	TypeCode _TypeCode { get; }
	ObjectId _Owner { get; }
	ObjectId _Ref { get; }
	ElementId _Element { get; }
	ElementVersion _Version { get; }
	bool _History { get; }
	ElementVersion _DeltaStartVersion { get; }
	ElementVersion _DeltaEndVersion { get; }
	bool Matches(IElement element);
}
