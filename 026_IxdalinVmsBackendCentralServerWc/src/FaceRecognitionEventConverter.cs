/*
 * Flattens face recognition events into string-keyed property dictionaries and rebuilds them, so
 * an event can travel through a generic event parameter list. EventToProperties writes the keys,
 * and PropertiesToEvent reads the same keys back through GetFaceRecProp, which turns missing or
 * mistyped entries into default values instead of throwing. The triggering device id and the
 * primary subject group id are not part of the event and are handled as separate key-value pairs.
 * When a subject management service is supplied, each classification's subject id is translated by
 * a blocking lookup, falling back to the original id on non-critical failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Utilities;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Events;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Shared.Events.EventInterfaces;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FaceRecognitionService
{
  public static class FaceRecognitionEventConverter
  {
    /// <summary>
    /// The primary subject keys come from the shared event property names. EventToProperties writes
    /// only the subject id key, and the group id key is produced only by
    /// PrimarySubjectGroupIdToProperty.
    /// </summary>
    private static readonly string FaceRecognitionPrimarySubjectIdKey =
      FaceRecognitionEventPropertyNames.PrimarySubjectId;

    private static readonly string FaceRecognitionPrimarySubjectGroupIdKey =
      FaceRecognitionEventPropertyNames.PrimarySubjectGroupId;
    private const string ArgumentMustNotBeNull = "Argument must not be null.";
    /// <summary>
    /// Each of these keys is written by one method and read by another. Changing one side breaks
    /// the round trip, and readers then silently get default values instead of an error.
    /// </summary>
    private const string FaceRecognitionIdKey = "FaceRecognitionId";
    private const string FaceRecognitionCameraIdKey = "FaceRecognitionCameraId";
    private const string FaceRecognitionStartTimeKey = "FaceRecognitionStartTime";
    private const string FaceRecognitionEndTimeKey = "FaceRecognitionEndTime";
    private const string FaceRecognitionVideoSrcObjIdKey = "FaceRecognitionVideoSrcObjId";
    private const string FaceRecognitionClassificationListKey = "FaceRecognitionClassificationList";
    private const string FaceRecognitionReferenceDataListKey = "FaceRecognitionReferenceDataList";
    private const string FaceRecognitionImageUriListKey = "FaceRecognitionImageUriList";
    private const string FaceRecognitionTrsDeviceIdKey = "FaceRecognitionTrsDeviceId";

    /// <summary>
    /// Convert a FaceRecognitionEvent to a Dictionary.
    /// </summary>
    /// <param name="faceRecognitionEvent">FaceRecognitionEvent.</param>
    /// <param name="subjectManagementService">Subject management service, can be null.</param>
    /// <returns>Parameter dictionary.</returns>
    public static IDictionary<string, object> EventToProperties(
      FaceRecognitionEvent faceRecognitionEvent,
      ITrsSubjectManagementService subjectManagementService = null)
    {
      if (faceRecognitionEvent == null)
      {
        throw new ArgumentNullException(nameof(faceRecognitionEvent), "Argument must not be null.");
      }

      // Subject ids are remapped only when both a service and a classification list are present;
      // otherwise the list is turned into an array unchanged, and it stays null if the event had
      // none. Select is lazy, so the ToArray call is what runs the lookups, once per
      // classification.
      var classifications = subjectManagementService != null && faceRecognitionEvent.Classifications != null
              ? faceRecognitionEvent.Classifications?.Select(c => new Classification
              {
                Confidence = c.Confidence,
                SubjectName = c.SubjectName,
                SubjectId = SubjectId2CrossId(c, subjectManagementService)
              })?.ToArray()
              : faceRecognitionEvent.Classifications?.ToArray();

      // The first classification counts as the primary subject. With no list or an empty list, the
      // primary subject id stored below is Guid.Empty.
      var mainSubject = classifications != null ? classifications.FirstOrDefault() : null;

      var primarySubjectId = mainSubject == null ? Guid.Empty : mainSubject.SubjectId;
      // Both branches above produce a Classification[] or null. GetAdditionalDataFromProperties
      // relies on that array type when it casts the entry back.
      return new Dictionary<string, object>
      {
        { FaceRecognitionIdKey, faceRecognitionEvent.Id },
        { FaceRecognitionCameraIdKey, faceRecognitionEvent.CameraId },
        { FaceRecognitionStartTimeKey, faceRecognitionEvent.StartTimeUtc },
        { FaceRecognitionEndTimeKey, faceRecognitionEvent.EndTimeUtc },
        { FaceRecognitionVideoSrcObjIdKey, faceRecognitionEvent.VideoSourceObjectId },
        { FaceRecognitionClassificationListKey, classifications },
        { FaceRecognitionReferenceDataListKey, faceRecognitionEvent.ReferencedData },
        { FaceRecognitionImageUriListKey, faceRecognitionEvent.ImageUrls },
        { FaceRecognitionPrimarySubjectIdKey, primarySubjectId }
      };
    }

    /// <summary>
    /// Create FaceRecognitionEvent from parameter dict.
    /// </summary>
    /// <param name="faceRecognitionProps">Parameter dictionary.</param>
    /// <returns>FaceRecognitionEvent</returns>
    public static FaceRecognitionEvent PropertiesToEvent(
      IDictionary<string, object> faceRecognitionProps)
    {
      if (faceRecognitionProps == null)
      {
        throw new ArgumentNullException(nameof(faceRecognitionProps), "Argument must not be null.");
      }

      // The argument order follows the FaceRecognitionEvent constructor. A key that is absent or
      // holds another type yields null for the lists, Guid.Empty for the ids or DateTime.MinValue
      // for the times. A stored Classification[] satisfies the IList<Classification> cast, so
      // EventToProperties output round-trips.
      return new FaceRecognitionEvent(
        GetFaceRecProp<Guid>(faceRecognitionProps, FaceRecognitionIdKey),
        GetFaceRecProp<IList<Classification>>(faceRecognitionProps, FaceRecognitionClassificationListKey),
        GetFaceRecProp<Guid>(faceRecognitionProps, FaceRecognitionCameraIdKey),
        GetFaceRecProp<Guid>(faceRecognitionProps, FaceRecognitionVideoSrcObjIdKey),
        GetFaceRecProp<DateTime>(faceRecognitionProps, FaceRecognitionStartTimeKey),
        GetFaceRecProp<DateTime>(faceRecognitionProps, FaceRecognitionEndTimeKey),
        GetFaceRecProp<IList<ReferenceData>>(faceRecognitionProps, FaceRecognitionReferenceDataListKey),
        GetFaceRecProp<IList<Uri>>(faceRecognitionProps, FaceRecognitionImageUriListKey));
    }

    /// <summary>
    /// Store the Guid of the triggering device in the event parameter list.
    /// </summary>
    /// <param name="triggeringTrsDeviceIdGuid">Guid of the triggering device.</param>
    /// <returns>The key - value pair.</returns>
    public static KeyValuePair<string, object> TrsDeviceIdToProperty(Guid triggeringTrsDeviceIdGuid)
    {
      return new KeyValuePair<string, object>(FaceRecognitionTrsDeviceIdKey, triggeringTrsDeviceIdGuid);
    }

    /// <summary>
    /// Get the Guid of the triggering device from the event parameter list.
    /// </summary>
    /// <param name="faceRecognitionProps">The event parameter list.</param>
    /// <returns>The Guid of the triggering device.</returns>
    public static Guid PropertiesToTrsDeviceId(IDictionary<string, object> faceRecognitionProps)
    {
      // Returns Guid.Empty when no device id was stored under the key or when the entry is not a
      // Guid.
      return GetFaceRecProp<Guid>(faceRecognitionProps, FaceRecognitionTrsDeviceIdKey);
    }
	
    /// <summary>
    /// Store the Guid of the primary subject group id to the event parameter list.
    /// </summary>
    /// <param name="primarySubjectGroupId">Guid of the subject group.</param>
    public static KeyValuePair<string, object> PrimarySubjectGroupIdToProperty(Guid primarySubjectGroupId)
    {
      // PropertiesToEvent does not read this key back; it only travels alongside the event
      // properties.
      return new KeyValuePair<string, object>(FaceRecognitionPrimarySubjectGroupIdKey, primarySubjectGroupId);
    }

    /// <summary>
    /// Reads one entry and casts it to T. A missing key and an entry of another type both return
    /// default(T), so callers cannot tell absence from a type mismatch. A null entry read as a
    /// value type such as Guid makes the unboxing cast throw NullReferenceException, which neither
    /// handler catches.
    /// </summary>
    private static T GetFaceRecProp<T>(IDictionary<string, object> faceRecognitionProps, string propKey)
    {
      try
      {
        return (T)faceRecognitionProps[propKey];
      }
      catch (KeyNotFoundException)
      {
        return default(T);
      }
      catch (InvalidCastException)
      {
        return default(T);
      }
    }

    /// <summary>
    /// Maps a recognition-server subject id to the VMS subject id. Result blocks the calling thread
    /// until the async lookup finishes. When the lookup yields no subject or no mapped id, the
    /// incoming id is kept.
    /// </summary>
    private static Guid SubjectId2CrossId(Classification c, ITrsSubjectManagementService subjectManagementService)
    {
      try
      {
        return subjectManagementService.GetSubjectAsync(c.SubjectId).Result?.VmsSubjectId() ?? c.SubjectId;
      }
      catch (Exception e)
      {
        // Exceptions judged critical by IsCritical are rethrown. All others are absorbed and the
        // unmapped id is returned, so one failed lookup does not abort the whole event conversion.
        if (e.IsCritical())
        {
          throw;
        }

        return c.SubjectId;
      }
    }

    /// <summary>
    /// Gets AdditionalData from trs event properties for reporting to TRS service.
    /// </summary>
    /// <param name="faceRecognitionProps">Trs event properties of face recognition event.</param>
    /// <returns>Trs event properties of additional data for FR event reporting.</returns>
    public static IDictionary<string, object> GetAdditionalDataFromProperties(IDictionary<string, object> faceRecognitionProps)
    {
      if (faceRecognitionProps == null)
      {
        throw new ArgumentNullException(nameof(faceRecognitionProps));
      }

      // Returns null rather than an empty dictionary when there is no classification entry at all.
      if (!faceRecognitionProps.TryGetValue(FaceRecognitionClassificationListKey, out var classificationsAsObj))
      {
        return null;
      }

      // The as-cast matches only a Classification[]. A classification list stored as another
      // collection type, such as a List, is treated like having no classification and returns
      // null.
      var mainClassification = (classificationsAsObj as Classification[])?.FirstOrDefault();
      if (mainClassification == null)
      {
        return null;
      }

      // The keys are the Classification property names, so the result holds exactly the SubjectId
      // and SubjectName entries.
      return new Dictionary<string, object>
      {
        { nameof(Classification.SubjectId), mainClassification.SubjectId },
        { nameof(Classification.SubjectName), mainClassification.SubjectName },
      };
    }
  }
}
