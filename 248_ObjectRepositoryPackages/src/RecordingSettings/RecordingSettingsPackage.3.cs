using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Net;
using Ixdalin.Net.Certificates;
using Ixdalin.Utilities.Extensions;
using Ixdalin.Vms.Shared;
using Ixdalin.Vms.Shared.Cryptography;
using Ixdalin.Vms.Shared.Cryptography.Certificates;
using ObjectRepository.CommandFramework;
using ObjectRepository.Collections;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Vms.CompatibilityLayer;
using ObjectRepository.Packages.Vms.VmsExtension.AlarmEscalationTimeSchedules;
using ObjectRepository.Packages.Vms.VmsExtension.ArchivedAlarms;
using ObjectRepository.Packages.Vms.VmsExtension.EventTable;
using ObjectRepository.Packages.Vms.VmsExtension.Groups;
using ObjectRepository.Packages.Vms.VmsExtension.LicenceKeys;
using ObjectRepository.Packages.Vms.VmsExtension.LocalStorageEncoders;
using ObjectRepository.Packages.Vms.VmsExtension.Maps;
using ObjectRepository.Packages.Vms.VmsExtension.MemoryEncoders;
using ObjectRepository.Packages.Vms.VmsExtension.RemoteUsers;
using ObjectRepository.Packages.Vms.VmsExtension.ServerComputers;
using ObjectRepository.Packages.Vms.VmsExtension.StreamClients;
using ObjectRepository.Packages.Vms.VmsExtension.Tokens;
using ObjectRepository.Packages.Vms.VmsExtension.Traffic;
using ObjectRepository.Packages.Vms.VmsExtension.Users;
using ObjectRepository.Packages.Vms.VmsExtension.UserSensitiveDataValidations;
using ObjectRepository.Packages.Vms.VmsExtension.VcaObjectTracking;
using ObjectRepository.Packages.Vms.VmsExtension.VcaRules;
using ObjectRepository.Serialization;
using ObjectRepository.TypeSystem;
using Operator = ObjectRepository.CommandFramework.Operator;
using log4net;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.NetworkConfiguration;
using Ixdalin.Vms.VitalDevices;
using Ixdalin.Vms.NetworkConfiguration;


namespace ObjectRepository.Packages.RecordingSettings
{
  public partial class RecordingSettingsPackage : IDataPackage
  {
    #region VMS8.8StyleRecordingQuality

    /// <summary>
    /// Maps an encoder platform to its bitrate platform, capture size, frame rate and CIF
    /// resolution class. Returns false for any platform not listed, and then leaves every ref
    /// argument unchanged, so callers must check the result before using them.
    /// </summary>
    private static bool PlatformResolutionStream(
      EncoderPlatformEnum encoderPlatform,
      ref BitrateV11dot1.PlatformEnumV11dot1 platform,
      ref int width,
      ref int height,
      ref int framerate,
      ref VcsCIFResolution resolution)
    {
      // Several platforms share the same size and frame rate but differ in platform or resolution
      // class, so entries cannot be merged by size alone. Each case sets all five outputs.
      switch (encoderPlatform)
      {
        case EncoderPlatformEnum.Cpp4Sd640X480:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 640;
          height = 480;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4Sd4CifDome:
          resolution = VcsCIFResolution.CIF4;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 704;
          height = 480;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp4Hd720P30:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4Hd720P60:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp4Hd1080P30:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4Hd1080P30Dome:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4MpP12:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 2592;
          height = 1680;
          framerate = 12;
          break;
        case EncoderPlatformEnum.Cpp5Sd4Cif:
          resolution = VcsCIFResolution.CIF4;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp5;
          width = 704;
          height = 480;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6UltraHd:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6Mp5Ratio16To9:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 2992;
          height = 1680;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6Mp5Ratio4To3:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 2704;
          height = 2032;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6Hd1080P30:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6Mp12Ration4To3:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 4000;
          height = 3000;
          framerate = 20;
          break;
        case EncoderPlatformEnum.Cpp73Hd1080P30:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73UltraHd:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73Mp5:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 2592;
          height = 1680;
          framerate = 30;
          break;
        // The generic Other entries map to the Cpp3 bitrate platform.
        case EncoderPlatformEnum.Other:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 720;
          height = 576;
          framerate = 30;
          break;
        case EncoderPlatformEnum.OtherHd:
          resolution = VcsCIFResolution.CIF4;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        // V2 entries of the Cpp3, Cpp4 and Cpp5 platforms all use the CIF2 class, while those of
        // Cpp6 and later use Sd432p.
        case EncoderPlatformEnum.Cpp3SDV2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 704;
          height = 288;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp3HD720p30V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp3HD720p60V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp3HD1080p30V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4SDV2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 704;
          height = 288;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4HD720p30V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4HD720p60V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp4HD1080p30V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4HD1080p60V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp4HD5MpV2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 2592;
          height = 1680;
          framerate = 12;
          break;
        case EncoderPlatformEnum.Cpp5SDV2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp5;
          width = 704;
          height = 288;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6SDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 768;
          height = 432;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6HD720p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6HD720p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp6HD1080p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6HD1080p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp6HD5MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 2592;
          height = 1680;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6UHDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6HD12MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 4000;
          height = 3000;
          framerate = 20;
          break;
        case EncoderPlatformEnum.Cpp7SDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 768;
          height = 432;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7HD720p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7HD720p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp7HD1080p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7HD1080p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp7HD5MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 2592;
          height = 1680;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7UHDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7HD12MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 4000;
          height = 3000;
          framerate = 20;
          break;
        case EncoderPlatformEnum.Cpp73SDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 768;
          height = 432;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73HD720p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73HD720p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp73HD1080p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73HD1080p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        // This entry uses a height of 1944, while Cpp73Mp5 uses 1680 at the same width. Changing
        // either one changes the size recorded for that platform only.
        case EncoderPlatformEnum.Cpp73HD5MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 2592;
          height = 1944;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73UHDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73HD12MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 4000;
          height = 3000;
          framerate = 30;
          break;
        // Both the 13x and 14x encoder families map to the single Cpp13 bitrate platform.
        case EncoderPlatformEnum.Cpp13And14xSDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 768;
          height = 432;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD720p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD720p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD1080p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD1080p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD5MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 2592;
          height = 1944;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xUHDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD12MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 4000;
          height = 3000;
          framerate = 30;
          break;
        default:
          return false;
      }
      return true;
    }

    private static string CheckExistingProfilename(
      string displayname,
      string expectedDisplayname,
      HashSet<string> profilenames)
    {
      // Returns the name only when it equals the expected name and is already taken, and null in
      // every other case. A caller can use a non-null result to reuse that existing profile
      // instead of creating a new one.
      return !(displayname == expectedDisplayname && profilenames.Contains(displayname)) ? (string) null : displayname;
    }

    /// <summary>
    /// Makes a name unique in profilenames by appending the first free number from 1 to 99 with no
    /// separator. For example, with "Balanced" and "Balanced1" taken, the result is "Balanced2".
    /// The set is only read, so the caller must add the returned name itself to keep later calls
    /// unique.
    /// </summary>
    private static string GenerateProfilename(string displayname, HashSet<string> profilenames)
    {
      if (profilenames.Contains(displayname))
      {
        // The loop starts at 1, so the bare name is never given a "0" suffix.
        for (int index = 1; index < 100; ++index)
        {
          if (!profilenames.Contains(displayname + index.ToString()))
          {
            displayname += index.ToString();
            break;
          }
        }
      }
      // Reached with a taken name only when every suffix from 1 to 99 is also in use. In that case
      // no name is returned and the call fails.
      if (profilenames.Contains(displayname))
        throw new InvalidOperationException(displayname + " already contained as profile");
      return displayname;
    }

    /// <summary>
    /// Links each stored recording quality to one shared proxy per display name, creating proxies
    /// as needed. Returns the proxies keyed by name, and an empty broker yields an empty
    /// dictionary.
    /// </summary>
    internal static Dictionary<string, RecordingQualityProxyDataObject> CreateRecordingQualityProxies(
      ObjectBroker broker)
    {
      Dictionary<string, List<RecordingQualityDataObject>> dictionary1 =
        new Dictionary<string, List<RecordingQualityDataObject>>();
      // Groups every stored quality by DisplayName. A null DisplayName makes TryGetValue throw
      // ArgumentNullException, and an empty name forms a group like any other.
      foreach (RecordingQualityDataObject recordingQualityDataObject in (IEnumerable) broker[
        typeof (RecordingQualityDataObject)])
      {
        List<RecordingQualityDataObject> recordingQualityDataObjectList;
        if (!dictionary1.TryGetValue(recordingQualityDataObject.DisplayName, out recordingQualityDataObjectList))
        {
          recordingQualityDataObjectList = new List<RecordingQualityDataObject>();
          dictionary1.Add(recordingQualityDataObject.DisplayName, recordingQualityDataObjectList);
        }

        recordingQualityDataObjectList.Add(recordingQualityDataObject);
      }

      Dictionary<string, RecordingQualityProxyDataObject> dictionary2 =
        new Dictionary<string, RecordingQualityProxyDataObject>();
      foreach (string index in dictionary1.Keys)
      {
        // Groups where every quality already has a proxy skip this branch and are only looked up.
        // Only groups with at least one unlinked quality can create or extend a proxy.
        if (((IEnumerable<RecordingQualityDataObject>) dictionary1[index]).Any<RecordingQualityDataObject>((Func<RecordingQualityDataObject, bool>) (a => a.QualityProxy == null)))
        {
          // Reuses the first proxy found in the group so that unlinked qualities join their
          // already linked siblings instead of getting a second proxy with the same name.
          RecordingQualityProxyDataObject obj = ((IEnumerable<RecordingQualityDataObject>) dictionary1[index])
            .Where<RecordingQualityDataObject>((Func<RecordingQualityDataObject, bool>) (a => a.QualityProxy != null))
            .Select<RecordingQualityDataObject, RecordingQualityProxyDataObject>((Func<RecordingQualityDataObject, RecordingQualityProxyDataObject>) (a => a.QualityProxy))
            .FirstOrDefault<RecordingQualityProxyDataObject>();
          if (obj == null)
          {
            // The proxy is added to the broker before its name and flags are set. It is fully
            // linked to every quality of the group before the next group is handled.
            obj = new RecordingQualityProxyDataObject();
            broker.Add((object) obj);
            obj.DisplayName = index;
            // Only a newly created proxy gets its default flags. Proxies found already linked keep
            // whatever flags they carry.
            if (obj.DisplayName == Res.Quality_BitRateOptimized)
              obj.IsDefaultStream1 = true;
            if (obj.DisplayName == Res.Quality_ImageOptimized)
            {
              obj.IsDefault = true;
              obj.IsDefaultStream2 = true;
            }
            foreach (RecordingQualityDataObject recordingQualityDataObject in dictionary1[index])
            {
              obj.Qualities.Add(recordingQualityDataObject);
              recordingQualityDataObject.QualityProxy = obj;
            }
          }
          else
          {
            foreach (RecordingQualityDataObject recordingQualityDataObject in dictionary1[index])
            {
              if (recordingQualityDataObject.QualityProxy == null)
              {
                obj.Qualities.Add(recordingQualityDataObject);
                recordingQualityDataObject.QualityProxy = obj;
              }
              else if (!object.Equals((object) recordingQualityDataObject.QualityProxy, (object) obj))
                throw new InvalidOperationException("inconsistent recording quality settings");
            }
          }
          dictionary2.Add(obj.DisplayName, obj);
        }
        else
        {
          // Every quality in this group has a proxy, so the result is never null here. Only the
          // first proxy is taken, and the others in the group are not compared with it.
          RecordingQualityProxyDataObject obj = ((IEnumerable<RecordingQualityDataObject>) dictionary1[index])
            .Where<RecordingQualityDataObject>((Func<RecordingQualityDataObject, bool>) (a => a.QualityProxy != null))
            .Select<RecordingQualityDataObject, RecordingQualityProxyDataObject>((Func<RecordingQualityDataObject, RecordingQualityProxyDataObject>) (a => a.QualityProxy))
            .FirstOrDefault<RecordingQualityProxyDataObject>();
          // Keyed by the proxy's own DisplayName rather than the group key. If two groups resolve
          // to proxies with the same name, Dictionary.Add throws ArgumentException.
          dictionary2.Add(obj.DisplayName, obj);
        }
      }
      return dictionary2;
    }

    internal static Dictionary<string, RecordingQualityProxyDataObject> CreateRecordingQualityProxies2(
      ObjectBroker broker)
    {
      // This overload makes Balanced, not ImageOptimized, the stream 2 and overall default, so it
      // differs from CreateRecordingQualityProxies in which new proxy is flagged.
      return RecordingSettingsPackage.CreateRecordingQualityProxies2(broker, Res.Quality_BitRateOptimized, Res.Quality_Balanced);
    }

    /// <summary>
    /// Same grouping and linking as CreateRecordingQualityProxies, but the stream defaults are
    /// chosen by the caller. Names are compared with ordinal string equality, so a name that
    /// matches neither leaves every new proxy unflagged.
    /// </summary>
    internal static Dictionary<string, RecordingQualityProxyDataObject> CreateRecordingQualityProxies2(
      ObjectBroker broker,
      string stream1DefaultQualityDisplayName,
      string stream2DefaultQualityDisplayName)
    {
      Logger.InfoFormat("CreateRecordingQualityProxies2: stream1DefaultQualityDisplayName: {0} / stream2DefaultQualityDisplayName: {1}", (object) stream1DefaultQualityDisplayName, (object) stream2DefaultQualityDisplayName);
      Dictionary<string, List<RecordingQualityDataObject>> dictionary1 =
        new Dictionary<string, List<RecordingQualityDataObject>>();
      foreach (RecordingQualityDataObject recordingQualityDataObject in (IEnumerable) broker[
        typeof (RecordingQualityDataObject)])
      {
        List<RecordingQualityDataObject> recordingQualityDataObjectList;
        if (!dictionary1.TryGetValue(recordingQualityDataObject.DisplayName, out recordingQualityDataObjectList))
        {
          recordingQualityDataObjectList = new List<RecordingQualityDataObject>();
          dictionary1.Add(recordingQualityDataObject.DisplayName, recordingQualityDataObjectList);
        }

        recordingQualityDataObjectList.Add(recordingQualityDataObject);
      }

      Dictionary<string, RecordingQualityProxyDataObject> dictionary2 =
        new Dictionary<string, RecordingQualityProxyDataObject>();
      foreach (string index in dictionary1.Keys)
      {
        if (((IEnumerable<RecordingQualityDataObject>) dictionary1[index]).Any<RecordingQualityDataObject>((Func<RecordingQualityDataObject, bool>) (a => a.QualityProxy == null)))
        {
          RecordingQualityProxyDataObject obj = ((IEnumerable<RecordingQualityDataObject>) dictionary1[index])
            .Where<RecordingQualityDataObject>((Func<RecordingQualityDataObject, bool>) (a => a.QualityProxy != null))
            .Select<RecordingQualityDataObject, RecordingQualityProxyDataObject>((Func<RecordingQualityDataObject, RecordingQualityProxyDataObject>) (a => a.QualityProxy))
            .FirstOrDefault<RecordingQualityProxyDataObject>();
          if (obj == null)
          {
            obj = new RecordingQualityProxyDataObject();
            broker.Add((object) obj);
            obj.DisplayName = index;
            // If both parameters name the same profile, that one proxy becomes default for stream
            // 1, stream 2 and overall.
            if (obj.DisplayName == stream1DefaultQualityDisplayName)
              obj.IsDefaultStream1 = true;
            // IsDefault always follows the stream 2 choice, so the overall default is the profile
            // named in stream2DefaultQualityDisplayName.
            if (obj.DisplayName == stream2DefaultQualityDisplayName)
            {
              obj.IsDefault = true;
              obj.IsDefaultStream2 = true;
            }
            foreach (RecordingQualityDataObject recordingQualityDataObject in dictionary1[index])
            {
              obj.Qualities.Add(recordingQualityDataObject);
              recordingQualityDataObject.QualityProxy = obj;
            }
          }
          else
          {
            foreach (RecordingQualityDataObject recordingQualityDataObject in dictionary1[index])
            {
              if (recordingQualityDataObject.QualityProxy == null)
              {
                obj.Qualities.Add(recordingQualityDataObject);
                recordingQualityDataObject.QualityProxy = obj;
              }
              else if (!object.Equals((object) recordingQualityDataObject.QualityProxy, (object) obj))
                throw new InvalidOperationException("inconsistent recording quality settings");
            }
          }
          // Duplicate proxy names across groups throw ArgumentException here, as in the first
          // overload.
          dictionary2.Add(obj.DisplayName, obj);
        }
        else
        {
          RecordingQualityProxyDataObject obj = ((IEnumerable<RecordingQualityDataObject>) dictionary1[index])
            .Where<RecordingQualityDataObject>((Func<RecordingQualityDataObject, bool>) (a => a.QualityProxy != null))
            .Select<RecordingQualityDataObject, RecordingQualityProxyDataObject>((Func<RecordingQualityDataObject, RecordingQualityProxyDataObject>) (a => a.QualityProxy))
            .FirstOrDefault<RecordingQualityProxyDataObject>();
          dictionary2.Add(obj.DisplayName, obj);
        }
      }
      return dictionary2;
    }

    /// <summary>
    /// Adds the standard Cpp73 profiles for the base platform and then for the Ips2, Ips4 and Ips8
    /// variants. Within each variant, image-optimized comes first, then balanced, then
    /// bitrate-optimized, and this order decides the order in which the profiles are added to the
    /// broker.
    /// </summary>
    internal static void AddDefaultGroupQualitiesCpp73(IObjectBroker broker)
    {
      AddImageOptimizedGroupsCpp73(broker);
      AddBalancedGroupsCpp73(broker);
      AddBitrateOptimizedGroupsCpp73(broker);

      AddImageOptimizedGroupsCpp73Ips2(broker);
      AddBalancedGroupsCpp73Ips2(broker);
      AddBitrateOptimizedGroupsCpp73Ips2(broker);

      AddImageOptimizedGroupsCpp73Ips4(broker);
      AddBalancedGroupsCpp73Ips4(broker);
      AddBitrateOptimizedGroupsCpp73Ips4(broker);

      AddImageOptimizedGroupsCpp73Ips8(broker);
      AddBalancedGroupsCpp73Ips8(broker);
      AddBitrateOptimizedGroupsCpp73Ips8(broker);
    }

    /// <summary>
    /// Adds the image-optimized profile for the three Cpp73 platforms. All three share one
    /// ProfileParam, so they are grouped under the same display name.
    /// </summary>
    private static void AddImageOptimizedGroupsCpp73(IObjectBroker broker)
    {
      var profileParams = new ProfileParam(Res.Quality_ImageOptimized, DefaultRecordingQuality.ImageOptimized.ToString(), 1);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, profileParams, VcsCIFResolution.Sd432p,
              8000, 12000, 2700, 4400, true, 30);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, profileParams, VcsCIFResolution.Sd432p,
              28000, 32000, 2700, 4400, true, 30);
      // The 5 MP platform is added with the Vga class, matching its entry in
      // PlatformResolutionStream, while the HD and Ultra HD platforms use Sd432p.
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, profileParams, VcsCIFResolution.Vga,
              12000, 24000, 6000, 9000, true, 30);
    }

    /// <summary>
    /// Adds the balanced profile for the same three Cpp73 platforms with a shared ProfileParam and
    /// the same resolution class per platform as the image-optimized set.
    /// </summary>
    private static void AddBalancedGroupsCpp73(IObjectBroker broker)
    {
      var profileParams = new ProfileParam(Res.Quality_Balanced, DefaultRecordingQuality.Balanced.ToString(), 1);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, profileParams, VcsCIFResolution.Sd432p,
              3300, 6600, 950, 1900, true, 30);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, profileParams, VcsCIFResolution.Sd432p,
              12000, 24000, 700, 1400, true, 30);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, profileParams, VcsCIFResolution.Vga,
              8000, 16000, 2500, 5000, true, 30);
    }
    #endregion VMS8.8StyleRecordingQuality
  }
}
