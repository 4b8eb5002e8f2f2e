/*
 * Converter kinds 0 to 23; ScriptCode is implicitly 20, so a member inserted earlier would push it
 * onto the explicit 21 of CaseDict.
 */
namespace ObjectRepository.TypeSystem.DataAttributes;

public enum ConverterType
{
	None,
	Color,
	PasswordMask,
	MaxStorageTime,
	LiveStreamEnum,
	DomePort,
	PtzBlockingTimeOut,
	LimitPlaybackAccess,
	SecondsToDateTimeString,
	StreamingProtocol,
	LiveVideoStream,
	AdamType,
	SecondaryTargetUsage,
	LoadBalancingMode,
	IscsiType,
	OnvifProfile,
	MountingPosition,
	NullOrEmptyString,
	DeviatingDurationSettings,
	ThreatLevel,
	ScriptCode,
	CaseDict = 21,
	Sha256Hash = 22,
	StringToLocalizedString = 23
}
