namespace Ixdalin.Vms.Shared.Events.EventInterfaces
{
    /// <summary>
    /// Keys of the face recognition entries in an event's property dictionary
    /// (<see cref="IMetaDataEvent.EventCallArguments"/>), shared by the writer and the readers.
    /// </summary>
    public static class FaceRecognitionEventPropertyNames
    {
        public const string PrimarySubjectId = "FaceRecognitionPrimarySubjectId";

        public const string PrimarySubjectGroupId = "FaceRecognitionPrimarySubjectGroupId";
    }
}
