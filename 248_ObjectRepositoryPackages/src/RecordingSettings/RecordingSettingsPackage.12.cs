using System;
using System.Collections;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using CameraDataObject = ObjectRepository.Packages.Vms.CameraDataObject;
using log4net;

namespace ObjectRepository.Packages.RecordingSettings
{
  public partial class RecordingSettingsPackage : IDataPackage
  {
    /// <summary>
    /// Get the Default RecordingQualityGroup to use.
    /// </summary>
    /// <returns>The Default RecordingQualityGroup.</returns>
    public static RecordingQualityProxyDataObject GetDefaultQualityGroupStream3( ObjectBroker broker )
    {
      // Broker may throw exceptions on open projects!
      // Instead of returning null, be really agressive here!
      var result =
        ( RecordingQualityProxyDataObject ) broker[ typeof( RecordingQualityProxyDataObject ) ].Filter( "IsDefaultStream3", true ).GetFirst() ??
        ( RecordingQualityProxyDataObject ) broker[ typeof( RecordingQualityProxyDataObject ) ].Filter( "IsDefault", true ).GetFirst();
      return result;
    }

    /// <summary>
    /// Get the default RecordingSet to use.
    /// </summary>
    /// <param name="broker">The broker to ask.</param>
    /// <returns>The default RecordingSetDataObject.</returns>
    public static VcsRecordingSetDataObject GetDefaultRecordingSet( ObjectBroker broker )
    {
      return ( VcsRecordingSetDataObject ) broker[ typeof( VcsRecordingSetDataObject ) ].Filter( "IsDefault", true ).GetFirst();
    }

    /// <summary>
    /// Examines the RecordingSets assigned to a Camera and returns the largest pre alarm time of all assigned RecordingSets.
    /// </summary>
    /// <param name="broker">The broker to ask.</param>
    /// <param name="cameraDo">The Camera to examine.</param>
    /// <param name="isBufferedRecording">Indicates that a buffered recording should also be considered. With VSG 4.0 it is no longer necessary to add a buffered recording duration to the maxPreAlarmDuration.</param>
    /// <param name="maxPreAlarmDuration">The maximum value to examine.</param>
    public static void GetMaxAlarmDuration( ObjectBroker broker, CameraDataObject cameraDo, bool isBufferedRecording, out int maxPreAlarmDuration )
    {
      var vsgCameraDo = cameraDo.ProxyAttachedCamera as StreamingGatewayChannelDataObject;
      var recordingCameraDo = vsgCameraDo == null ? cameraDo as RecordingCameraDataObject : null;
      maxPreAlarmDuration = 0;
      var found = false;
      var chipSet = ChipSet.None;
      VcsRecordingSetDataObject recordingSet = null;

      if ( recordingCameraDo != null )
      {
        found = true;
        recordingSet = recordingCameraDo.ScheduledRecordingSet;
        chipSet = recordingCameraDo.Encoder.EncoderFamily;
      }

      if ( vsgCameraDo != null )
      {
        found = true;
        recordingSet = vsgCameraDo.ScheduledRecordingSet;
        chipSet = ChipSet.Vsg;
      }

      if ( found )
      {
        foreach ( var schedule in recordingSet.Settings )
        {
          if ( schedule.Schedule.HasTimeIntervals() && EncoderDeviceDataObject.IsEqualEncoderFamily( chipSet, schedule.DeviceFamily ) && schedule.Recording == RecordingEnum.On &&
            ( schedule.RecordingMode == RecordingModeEnum.Prealarm ) && ( maxPreAlarmDuration < schedule.AlarmPrealarmTime ) )
            maxPreAlarmDuration = schedule.AlarmPrealarmTime;
        }
      }
    }


    // Special install logic is required for the RecordingSettings package: Create IDataPackage interface.
    // -Install
    public void Install( ObjectBroker broker )
    {
      Logger.InfoFormat( "Install" );
      CreateDefaultRecordingSchedules( broker );
      AddDefaultQualitiesGoodNormalExcellent( broker );
      CreateDefaultRecordingQualitiesV11dot1( broker );
      CreateDefaultUseRecordingQuality( broker );
      CreateDefaultRecordingSettingsInstall( broker );
    }

    // -Upgrade
    public bool Upgrade( MigrationHelper helper, int majorVersion )
    {
      // Import from VRM 3.0
      if ( majorVersion == 27 )
      {
        foreach ( RecordingCameraDataObject recordingCameraDo in helper.Broker[ typeof( RecordingCameraDataObject ) ] )
        {
          recordingCameraDo.MinStorageTimeSecondary = 1;
          recordingCameraDo.MaxStorageTimeSecondary = 30;
        }

        return true;
      }
      // Another Import
      if ( majorVersion == 28 )
      {
        AddDefaultGroupQualitiesV28( helper.Broker );
        return true;
      }
      // RecordingQualities are based on RecordingQualityProxies for code integration
      if ( majorVersion == 29 )
      {
        var proxyMap = CreateRecordingQualityProxies( helper.Broker );

        // Add Platform "OtherHd" to proxies where missing
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.IsGroup )
          {
            bool hasOtherHd = false;
            foreach ( RecordingQualityDataObject quality in proxy.Qualities )
            {
              if ( quality.Platform == EncoderPlatformEnum.OtherHd )
              {
                hasOtherHd = true;
                break;
              }
            }
            if ( !hasOtherHd )
              AddOtherHdToProxy( proxy );
          }

          string displayName = proxy.DisplayName;
          string displayName2 = displayName.TrimEnd( new char[] { '$' } );
          if ( displayName2 != displayName )
          {
            proxy.DisplayName = displayName2;
            foreach ( RecordingQualityDataObject quality in proxy.Qualities )
              quality.DisplayName = displayName2;
          }
        }

        // Adjust references in VcsRecordingPlanDataObject
        foreach ( VcsRecordingPlanDataObject recordingDo in helper.Broker[ typeof( VcsRecordingPlanDataObject ) ] )
        {
          if ( recordingDo.RecordingQuality != null )
          {
            recordingDo.RecordingQualityProxy = proxyMap[ recordingDo.RecordingQuality.DisplayName ];
            recordingDo.RecordingQuality = null;
          }
          if ( recordingDo.AlarmRecordingQuality != null )
          {
            recordingDo.AlarmRecordingQualityProxy = proxyMap[ recordingDo.AlarmRecordingQuality.DisplayName ];
            recordingDo.AlarmRecordingQuality = null;
          }
        }

        return true;
      }
      // Adjust SchedulesDataObjects in DefaultRecordingSet to VSG
      if ( majorVersion == 30 )
      {
        // Adjust settings for alarm recording
        foreach ( VcsRecordingPlanDataObject recordingDo in helper.Broker[ typeof( VcsRecordingPlanDataObject ) ] )
        {
          if ( recordingDo.DeviceFamily == ChipSet.Vsg )
          {
            // Keep RecordingMode but set recording stream to 1.
            recordingDo.AlarmRecordingStream = RecordingStreamEnum.Stream1;
          }
        }
        return true;
      }
      // Rename CIF column to PIXELS
      if ( majorVersion == 31 )
      {
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          switch ( quality.Platform )
          {
            // SD formats
            case EncoderPlatformEnum.None:     // upgrades lost their info
            case EncoderPlatformEnum.Other:
            case EncoderPlatformEnum.OtherHd:
              switch ( quality.CIF )
              {
                // CIF=1:  704x576
                // CIF=2:  640x480
                // CIF=3:  704x288
                // CIF=4:  352x576
                // CIF=5:  352x240
                // CIF=6:  320x240
                case 1:
                  quality.CIF = 1;
                  break;
                case 2:
                  quality.CIF = 2;
                  break;
                case 3:
                  quality.CIF = 0;
                  break;
                case 4:
                  quality.CIF = 3;
                  break;
                case 5:
                  quality.CIF = 4;
                  break;
                case 6:
                  quality.CIF = 5;
                  break;
              }
              break;
            // VGA/720P like encoders all share the same pixel format of 1280x720P
            case EncoderPlatformEnum.Cpp4Hd720P30:
            case EncoderPlatformEnum.Cpp4Hd720P60:
            case EncoderPlatformEnum.Cpp4Hd1080P30:
            case EncoderPlatformEnum.Cpp4Hd1080P30Dome:
            case EncoderPlatformEnum.Cpp6Hd1080P30:
              quality.CIF = 10;
              break;
            // CIF column to MP:  640x480
            case EncoderPlatformEnum.Cpp4Sd640X480:
            case EncoderPlatformEnum.Cpp4MpP12:
            case EncoderPlatformEnum.Cpp6Mp5Ratio4To3:
              quality.CIF = 11;
              break;
            case EncoderPlatformEnum.Cpp4Sd4CifDome: // CIF=3
            case EncoderPlatformEnum.Cpp5Sd4Cif:     // CIF=3
              quality.CIF = 3;
              break;
            case EncoderPlatformEnum.Cpp6Mp12Ration4To3:
            case EncoderPlatformEnum.Cpp6UltraHd:
            case EncoderPlatformEnum.Cpp6Mp5Ratio16To9:
              quality.CIF = 10;
              break;
          }
        }
        return true;
      }

      // Adjust IFrame distance
      if ( majorVersion == 32 )
      {
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          if ( !quality.UseManualIFrameDistanceSettings )
            quality.IFrameDistance = 30;  //the GOP was set to 30 by default before. Now the defaults are to be removed, and this value written explicitly
        }

        return true;
      }

      // Set additional Default Quality Proxy AnalogSettings
      if ( majorVersion == 33 )
      {
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.DisplayName == Res.Quality_BitRateOptimized )
            proxy.IsDefaultStream1 = true;
          if ( proxy.DisplayName == Res.Quality_ImageOptimized )
            proxy.IsDefaultStream2 = true;
        }
        return true;
      }

      if ( majorVersion == 34 )
      {
        // changes AlarmRecording as not TC or standard mode if VSG is present (and assigned) to the system
        if ( helper.Broker[ typeof( StreamingGatewayDataObject ) ].Count == 0 ) // Delay until we have real DataBase... 
        {
          foreach ( VcsRecordingSetDataObject recordingSet in helper.Broker[ typeof( VcsRecordingSetDataObject ) ] )
          {
            if ( recordingSet.DisplayName == Res.RecSetAlarmRecording || recordingSet.DisplayName == Res.RecSetAlarmRecordingNightWeekend )
            {
              if ( !recordingSet.IsUserDefined )
              {
                foreach ( VcsRecordingPlanDataObject recordingPlan in recordingSet.Settings )
                {
                  if ( recordingPlan.DeviceFamily == ChipSet.Vsg )
                    recordingPlan.RecordingMode = RecordingModeEnum.Prealarm;
                }
              }
            }
          }
        }
        return true;
      }

      // Set High quality option as default (since before; this wasn't the case)
      if ( majorVersion == 35 )
      {
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.DisplayName == Res.Quality_ImageOptimized )
          {
            Logger.InfoFormat( "Setting RecordingQualityProxyDataObject with Quality_ImageOptimized to IsDefaultStream2 = false" );
            proxy.IsDefaultStream2 = false;
          }
          if ( proxy.DisplayName == Res.Quality_Balanced )
          {
            Logger.InfoFormat( "Setting RecordingQualityProxyDataObject with Quality_Balanced to IsDefaultStream2 = true" );
            proxy.IsDefaultStream2 = true;
          }
        }
        return true;
      }

      // Adjust IFrame distance
      if ( majorVersion == 36 )
      {
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          if ( !quality.UseManualIFrameDistanceSettings )
            quality.IFrameDistance = 10;  // Before this version it was always 30 as the user was able to setup the IFrame distance
        }

        return true;
      }

      // Set the quality for CPP7 encoders
      if ( majorVersion == 37 )
      {
        AddDefaultGroupQualitiesIps2V37( helper.Broker );
        AddDefaultGroupQualitiesIps4V37( helper.Broker );
        AddDefaultGroupQualitiesIps8V37( helper.Broker );

        CreateRecordingQualityProxies2( helper.Broker, Res.Quality_BitRateOptimized, Res.Quality_Balanced );

        return true;
      }

      // Adjust IFrame distance
      if ( majorVersion == 38 )
      {
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          if ( !quality.UseManualIFrameDistanceSettings )
          {
            quality.UseManualIFrameDistanceSettings = true;
            quality.IFrameDistance = 10;  // Before this version it was always 30 as the user was able to setup the IFrame distance
          }
        }

        return true;
      }

      // Adjust max bitrate
      if ( majorVersion == 39 )
      {
        foreach ( RecordingQualityPredefinedDataObject predefinedQualityDo in helper.Broker[ typeof( RecordingQualityPredefinedDataObject ) ] )
        {
          if ( predefinedQualityDo.Bitrate > predefinedQualityDo.MaxBitrate )
          {
            if ( predefinedQualityDo.Bitrate == 5625 )
            {
              predefinedQualityDo.Bitrate = 563;
            }
            else if ( predefinedQualityDo.Bitrate == 4219 )
            {
              predefinedQualityDo.Bitrate = 422;
            }
            else if ( predefinedQualityDo.Bitrate == 3164 )
            {
              predefinedQualityDo.Bitrate = 316;
            }
            else
            {
              predefinedQualityDo.Bitrate = predefinedQualityDo.MaxBitrate * 9 / 10;
            }
          }
        }
        return true;
      }

      // Add the quality for DINION IP starlight 8000 MP
      if ( majorVersion == 40 )
      {
        AddDefaultGroupQualitiesCpp73( helper.Broker );
        CreateRecordingQualityProxies2( helper.Broker, Res.Quality_BitRateOptimized, Res.Quality_Balanced );
        return true;
      }

      if ( majorVersion == 41 )
      {
        // Adjust BitrateOptimization
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          quality.BitrateOptimization = BitrateOptimizationEnum.Medium;
        }

        return true;
      }

      // Add the quality for ONVIF encoders
      if ( majorVersion == 42 )
      {
        ResetDefaultProfiles( helper.Broker );

        CreateDefaultRecordingQualitiesV90( helper.Broker );

        return true;
      }

      // Set additional Default Quality Proxy AnalogSettings
      if ( majorVersion == 43 )
      {
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.DisplayName == Res.Quality_ImageOptimized )
          {
            Logger.InfoFormat( "Setting RecordingQualityProxyDataObject with Quality_ImageOptimized to IsDefaultStream2 = false" );
            proxy.IsDefaultStream3 = false;
          }
          if ( proxy.DisplayName == Res.Quality_Balanced )
          {
            Logger.InfoFormat( "Setting RecordingQualityProxyDataObject with Quality_Balanced to IsDefaultStream2 = true" );
            proxy.IsDefaultStream3 = true;
          }
        }
        return true;
      }

      // Set the quality for Dynamic Transcoder encoders
      if ( majorVersion == 44 )
      {
        UpgradeRecordingQualitiesV11dot1( helper.Broker );

        return true;
      }

      // Upgrade the default recording schedules colors
      if ( majorVersion == 45 )
      {
        UpgradeDefaultRecordingSchedulesColorsV45( helper.Broker );

        return true;
      }

      if ( majorVersion == 46 )
      {
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.DisplayName == Res.Quality_Balanced )
          {
            proxy.IsDefaultStream3 = false;
          }
        }

        return true;
      }


      // reset default quality proxies
      if ( majorVersion == 47 )
      {
        foreach ( RecordingQualityPredefinedDataObject recordingQualityDo in helper.Broker[ typeof( RecordingQualityPredefinedDataObject ) ] )
        {
          if ( recordingQualityDo.InternalName == DefaultRecordingQuality.Balanced.ToString() )
          {
            recordingQualityDo.QualityProxy.IsDefaultStream3 = false;
            break;
          }
        }

        return true;
      }

      if ( majorVersion == 48 )
      {
        UpgradeV48( helper.Broker );
        return true;
      }

      return false;
    }

    /// Indicates whether recording quality proxy name is unique.
    private static bool IsQualityProxyNameUnique(string name, RecordingQualityProxyDataObject skipQualityProxy, RecordingQualityProxyDataObject[] qualityProxyDos )
    {
        return qualityProxyDos.All ( x => ReferenceEquals ( x, skipQualityProxy ) || x.DisplayName != name );
    }

    //Update when the name/display display name is too long.
    //It's only necessary up to version 2.71. In the versions later than 2.71, the name/display name is generated the same way as this method.
    //Previously, there is a bug that the name/display name is too long to an error.
    internal static void UpgradeV48 ( ObjectBroker objectBroker )
    {
      // returns the smallest length left for the display name over all qualities of the proxy.
      int GetQualityProxyDisplayNameMaxLength ( RecordingQualityProxyDataObject d, int aliasDisplayNameMaxLength )
      {
        return d.Qualities.Min ( qualityDo =>
        {
          var encoderPlatformNameFullLength =
            EncoderPlatformNameProvider.FullName ( string.Empty, qualityDo.Platform, qualityDo.Stream ).Length;

          return aliasDisplayNameMaxLength - encoderPlatformNameFullLength;
        } );
      }

      //Returns a unique quality proxy name by adding suffixes to the end.
      string ToUniqueStringWithMaxLength( string str, int maxLength, Func<string, bool> isUnique,  
        int minSuffixNumber, int maxSuffixNumber, Func<int, string> convertSuffixNumberToString )
      {
        var modifiedStr = str.Length > maxLength ? str.Substring( 0, maxLength ) : str;

        if ( isUnique ( modifiedStr ) )
        {
          return modifiedStr;
        }

        foreach ( var suffixNumber in Enumerable.Range ( minSuffixNumber, maxSuffixNumber - minSuffixNumber + 1 ) )
        {
          var suffix = convertSuffixNumberToString ( suffixNumber );

          //Return error to not end in infinity loop.
          if ( maxLength < suffix.Length )
          {
            break;
          }

          modifiedStr = str.Substring( 0, Math.Min( str.Length, maxLength - suffix.Length ) ) + suffix;

          if ( isUnique ( modifiedStr ) )
          {
            return modifiedStr;
          }
        }

        throw new InvalidOperationException("Unable to find a unique string");
      }


      var qualityProxyDos = objectBroker.GetAllObjects<RecordingQualityProxyDataObject>().ToArray();
      foreach ( var qualityProxyDo in qualityProxyDos )
      {
        var qualityProxyMaxLen = GetQualityProxyDisplayNameMaxLength( qualityProxyDo, 31 );

        if ( qualityProxyDo.DisplayName.Length > qualityProxyMaxLen )
        {
          //Find a unique quality proxy name by adding suffixes to end. i.e.: NameOfQualityProxy_2, NameOfQualityPr_3 ... NameOfQualityProxy_999 ,, N_999
          string generatedName = ToUniqueStringWithMaxLength( qualityProxyDo.DisplayName, qualityProxyMaxLen, 
            ( name ) => IsQualityProxyNameUnique( name, qualityProxyDo, qualityProxyDos ), 2, 999, 
            ( number ) => $"_{number}" );

          Logger.InfoFormat( "Changing DisplayName of RecordingQualityProxyDataObject with id '{0}' from '{1}' to '{2}'",
            qualityProxyDo.DataObjectId,
            qualityProxyDo.DisplayName,
            generatedName );

          qualityProxyDo.DisplayName = generatedName;

          foreach (var qualityDo in qualityProxyDo.Qualities)
          {
            Logger.InfoFormat( "Changing DisplayName of RecordingQualityDataObject with id '{0}' from '{1}' to '{2}' (parent id: {3})",
              qualityDo.DataObjectId,
              qualityDo.DisplayName,
              generatedName,
              qualityProxyDo.DataObjectId );
            
            qualityDo.DisplayName = generatedName;
          }

        }
      }
    }

    private void UpgradeDefaultRecordingSchedulesColorsV45( ObjectBroker objectBroker )
    {
      // update schedules display color
      foreach ( RecordingScheduleDataObject recordingSchedule in objectBroker[ typeof( RecordingScheduleDataObject ) ] )
      {
        if ( recordingSchedule.OrderBy >= 0 && recordingSchedule.OrderBy < 10 )
        {
          recordingSchedule.DisplayColor = defaultScheduleColor[ recordingSchedule.OrderBy ];
        }
        else
        {
          Logger.Error( $"ScheduleDataObject.OrderBy value {recordingSchedule.OrderBy} is invalid" );
        }
      }
    }

    /// <summary>
    /// Create Recording Schedules.
    /// </summary>
    /// <param name="broker">DataObject broker.</param>
    public static void CreateDefaultRecordingSchedules( ObjectBroker broker )
    {
      if ( broker[ typeof( RecordingScheduleDataObject ) ].Exists() )
        return;

      var arrayList = new ArrayList( DefaultSchedulesCount );

      for ( var i = 0; i < DefaultSchedulesCount; i++ )
      {
        var recordingSchedule = new RecordingScheduleDataObject();
        recordingSchedule.OrderBy = i;
        recordingSchedule.DisplayName = Res.GetString( "Default_Schedule_" + i );
        recordingSchedule.DisplayColor = defaultScheduleColor[ i ];
        broker.Add( recordingSchedule );
        arrayList.Add( recordingSchedule );
      }

      SetDayRecordingSchedule( ( RecordingScheduleDataObject ) arrayList[ 0 ] );
      SetNightRecordingSchedule( ( RecordingScheduleDataObject ) arrayList[ 1 ] );
      SetWeekendRecordingSchedule( ( RecordingScheduleDataObject ) arrayList[ 2 ] );
    }

    private static void SetDayRecordingSchedule( RecordingScheduleDataObject schedule )
    {
      schedule.IsDefault = true;
      schedule.CreateScheduledDay( DayOfWeek.Monday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Tuesday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Wednesday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Thursday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Friday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
    }

    private static void SetNightRecordingSchedule( RecordingScheduleDataObject schedule )
    {
      schedule.IsDefault = true;
      schedule.CreateScheduledDay( DayOfWeek.Monday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Monday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Tuesday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Tuesday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Wednesday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Wednesday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Thursday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Thursday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Friday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Friday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
    }

    private static void SetWeekendRecordingSchedule( RecordingScheduleDataObject schedule )
    {
      schedule.IsDefault = true;
      schedule.CreateScheduledDay( DayOfWeek.Saturday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Sunday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 0, 0 ) );
    }

    private static TimeSpan TimeToTimeSpan( int hour, int minute )
    {
      return new TimeSpan( hour, minute, 0 );
    }

    /// <summary>
    /// Objects of primary recording settings may be left with no recording settings values because of:
    /// - Import of VRM 3.x
    /// - Removed Recording Settings Package (Prototyping)
    /// - Failed linking at install of the Recording Settings Package
    /// </summary>
    /// <param name="broker">DataObject broker.</param>
    public static void GenerateRecordingSettings( ObjectBroker broker )
    {
      // defaults needed
      var defaultQuality = GetDefaultQuality( broker );
      var previousDefaultQuality = GetDefaultQuality( broker );
      var recordingDefaultQuality = GetQuality( broker, DefaultRecordingQuality.Normal ); // Recording default
      var defaultQualityGroupStream1 = GetDefaultQualityGroupStream1( broker );
      var defaultQualityGroupStream2 = GetDefaultQualityGroupStream2( broker );
      var defaultQualityGroupStream3 = GetDefaultQualityGroupStream3( broker );
      var defaultRecordingSet = GetDefaultRecordingSet( broker );

      // check the recording objects     
      foreach ( EncoderDeviceDataObject deviceDo in broker[ typeof( EncoderDeviceDataObject ) ] )
      {
        if ( deviceDo != null && !broker.IsRemoved( deviceDo ) )
        {
          bool vsgEncoder = deviceDo.Parent is StreamingGatewayDataObject;

          foreach ( CameraDataObject cameraDo in deviceDo.Cameras )
          {
            if ( vsgEncoder )
            {
              var vsgCameraDo = cameraDo.StreamingGatewayChannel;
              if ( vsgCameraDo != null )
              {
                // Just set the recording parameters if pending data found
                if ( vsgCameraDo.ScheduledRecordingSet == null )
                  vsgCameraDo.ScheduledRecordingSet = defaultRecordingSet;

                // Set default stream for BVIP cameras, VSG does not support any stream at all! Leads to empty views on Management Server!
                if ( vsgCameraDo.CameraLiveStream == LiveStreamEnum.None && vsgCameraDo.IsBvipCamera )
                {
                  vsgCameraDo.CameraLiveStream = LiveStreamEnum.Stream1;
                }
              }
            }
            else
            {
              var recordingCameraDo = cameraDo as RecordingCameraDataObject;
              if ( recordingCameraDo != null && !broker.IsRemoved( recordingCameraDo ) )
              {
                if ( deviceDo.Parent is VrmDataObject || deviceDo.Parent is LocalStorageDataObject || deviceDo.HasSecondaryRecordingParent )
                {
                  // No initial defaults available write new defaults!
                  if ( ( cameraDo.LiveStream == LiveStreamEnum.None ) || ( recordingCameraDo.Stream1Quality == null ) || ( recordingCameraDo.Stream2Quality == null ) )
                  {
                    cameraDo.LiveStream = cameraDo.NumberOfVideoStreamsSettings > 1 ? LiveStreamEnum.Stream2 : LiveStreamEnum.Stream1;
                    recordingCameraDo.Stream1Quality = defaultQualityGroupStream1.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream1, recordingCameraDo.ActivePlatformStream1 );
                    recordingCameraDo.Stream2Quality = defaultQualityGroupStream2.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream2, recordingCameraDo.ActivePlatformStream2 );
                    recordingCameraDo.RecordingSettings.Clear();
                  }
                  else
                  {
                    // Render all needded Stream1 to actual Encoder Platform ( if pending platform delay it )
                    if ( recordingCameraDo.Stream1Quality.Platform != deviceDo.EncoderPlatform )
                    {
                      if ( ( recordingCameraDo.ActivePlatformStream1 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream1Quality.Platform != recordingCameraDo.ActivePlatformStream1 ) )
                      {
                        // No initial defaults available write new defaults!
                        recordingCameraDo.Stream1Quality = recordingCameraDo.Stream1Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream1, recordingCameraDo.ActivePlatformStream1 );
                      }
                    }

                    // Render all needded Stream2 to actual Encoder Platform ( if pending platform delay it )
                    if ( recordingCameraDo.Stream2Quality.Platform != deviceDo.EncoderPlatform )
                    {
                      if ( ( recordingCameraDo.ActivePlatformStream2 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream2Quality.Platform != recordingCameraDo.ActivePlatformStream2 ) )
                      {
                        recordingCameraDo.Stream2Quality = recordingCameraDo.Stream2Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream2, recordingCameraDo.ActivePlatformStream2 );
                      }
                    }
                  }

                  // Set Stream3 if more then two streams
                  if ( recordingCameraDo.NumberOfLiveStreams > 2 )
                  {
                    if ( recordingCameraDo.Stream3Quality == null )
                    {
                      recordingCameraDo.Stream3Quality = defaultQualityGroupStream3.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream3, recordingCameraDo.ActivePlatformStream3 );
                    }
                    else
                    {
                      // Render all needded Stream3 to actual Encoder Platform ( if pending platform delay it )
                      if ( recordingCameraDo.Stream3Quality.Platform != deviceDo.EncoderPlatform )
                      {
                        if ( ( recordingCameraDo.ActivePlatformStream3 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream3Quality.Platform != recordingCameraDo.ActivePlatformStream3 ) )
                        {
                          // No initial defaults available write new defaults!
                          recordingCameraDo.Stream3Quality = recordingCameraDo.Stream3Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream3, recordingCameraDo.ActivePlatformStream3 );
                        }
                      }
                    }
                  }


                  // Just set recording parameters if pending data found
                  if ( recordingCameraDo.ScheduledRecordingSet == null && deviceDo.Parent != null )
                    recordingCameraDo.ScheduledRecordingSet = ( deviceDo.HasSecondaryRecordingParent && recordingCameraDo.SecondaryScheduledRecordingSet != null ) ? recordingCameraDo.SecondaryScheduledRecordingSet : defaultRecordingSet;

                  if ( deviceDo.Parent == null )
                    recordingCameraDo.ScheduledRecordingSet = null;

                  // Just set recording parameters if pending data found    
                  if ( recordingCameraDo.SecondaryScheduledRecordingSet == null && deviceDo.HasSecondaryRecordingParent )
                    recordingCameraDo.SecondaryScheduledRecordingSet = ( deviceDo.Parent != null && recordingCameraDo.ScheduledRecordingSet != null ? recordingCameraDo.ScheduledRecordingSet : defaultRecordingSet );

                  if ( !deviceDo.HasSecondaryRecordingParent )
                    recordingCameraDo.SecondaryScheduledRecordingSet = null;
                }
                else
                {
                  // No initial defaults available write new defaults!
                  if ( ( cameraDo.LiveStream == LiveStreamEnum.None ) || ( recordingCameraDo.Stream1Quality == null ) || ( recordingCameraDo.Stream2Quality == null ) )
                  {
                    cameraDo.LiveStream = cameraDo.NumberOfVideoStreamsSettings > 1 ? LiveStreamEnum.Stream2 : LiveStreamEnum.Stream1;
                    recordingCameraDo.Stream1Quality = defaultQualityGroupStream1.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream1, recordingCameraDo.ActivePlatformStream1 );
                    recordingCameraDo.Stream2Quality = defaultQualityGroupStream2.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream2, recordingCameraDo.ActivePlatformStream2 );
                    recordingCameraDo.ScheduledRecordingSet = null;
                    recordingCameraDo.RecordingSettings.Clear();
                  }
                  else
                  {
                    // Render all needded Stream1 to actual Encoder Platform ( if pending platform delay it )
                    if ( recordingCameraDo.Stream1Quality.Platform != deviceDo.EncoderPlatform )
                    {
                      if ( ( recordingCameraDo.ActivePlatformStream1 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream1Quality.Platform != recordingCameraDo.ActivePlatformStream1 ) )
                      {
                        // No initial defaults available write new defaults!
                        recordingCameraDo.Stream1Quality = recordingCameraDo.Stream1Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream1, recordingCameraDo.ActivePlatformStream1 );
                      }
                    }

                    // Render all needded Stream2 to actual Encoder Platform ( if pending platform delay it )
                    if ( recordingCameraDo.Stream2Quality.Platform != deviceDo.EncoderPlatform )
                    {
                      if ( ( recordingCameraDo.ActivePlatformStream2 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream2Quality.Platform != recordingCameraDo.ActivePlatformStream2 ) )
                      {
                        recordingCameraDo.Stream2Quality = recordingCameraDo.Stream2Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream2, recordingCameraDo.ActivePlatformStream2 );
                      }
                    }
                  }

                  // Set Stream3 if more then two streams
                  if ( recordingCameraDo.NumberOfLiveStreams > 2 )
                  {
                    if ( recordingCameraDo.Stream3Quality == null )
                    {
                      recordingCameraDo.Stream3Quality = defaultQualityGroupStream3.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream3, recordingCameraDo.ActivePlatformStream3 );
                    }
                    else
                    {
                      // Render all needded Stream3 to actual Encoder Platform ( if pending platform delay it )
                      if ( recordingCameraDo.Stream3Quality.Platform != deviceDo.EncoderPlatform )
                      {
                        if ( ( recordingCameraDo.ActivePlatformStream3 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream3Quality.Platform != recordingCameraDo.ActivePlatformStream3 ) )
                        {
                          // No initial defaults available write new defaults!
                          recordingCameraDo.Stream3Quality = recordingCameraDo.Stream3Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream3, recordingCameraDo.ActivePlatformStream3 );
                        }
                      }
                    }
                  }

                }
              }
            }
          }
        }
      }
    }

    public bool ReintegrateBranch( MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion )
    {
      resultingVersion = -1;
      return false;
    }

  }
}
