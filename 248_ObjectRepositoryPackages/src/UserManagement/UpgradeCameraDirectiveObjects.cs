/*
 * Moves each queued user group's per-camera permission directives into one default camera
 * permission plus a list of per-camera exceptions. Add queues the groups, and Upgrade walks them
 * in order. For each group, CameraDirectiveKey turns the eleven permission flags of each
 * CameraDataDirectiveObject into a dictionary key, and CameraDirectiveValue collects the
 * directives that share those flags. The largest bucket becomes DefaultCameraPermission, and the
 * other buckets are copied into CameraPermissions. Every bucketed directive is then removed from
 * DirectiveObjects, while directives of other types stay.
 */
namespace ObjectRepository.Packages.UserManagement {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using ObjectRepository.Packages.Vms;
  using log4net;

  class UpgradeCameraDirectiveObjects {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(UpgradeCameraDirectiveObjects));
    /// <summary>
    /// Groups are kept in the order added, and Upgrade never clears this list, so a second Upgrade
    /// call processes the same groups again.
    /// </summary>
    private readonly List<UserGroupBaseDataObject> userGroups = new List<UserGroupBaseDataObject>();

    public void Add(UserGroupBaseDataObject userGroupDo)
    {
      userGroups.Add(userGroupDo);
    }

    /// <summary>
    /// Holds one bucket for a single flag combination. Counter starts at 1 with the first
    /// directive, and every later match both increments it and adds the directive (Upgrade does
    /// both), so Counter always equals Directives.Count.
    /// </summary>
    private class CameraDirectiveValue {
      public CameraDirectiveValue(CameraDataDirectiveObject directive)
      {
        Counter = 1;
        directives.Add(directive);
      }

      public int Counter { get; private set; }

      public List<CameraDataDirectiveObject> Directives {
        get { return directives; }
      }

      private readonly List<CameraDataDirectiveObject> directives = new List<CameraDataDirectiveObject>();

      public void IncrementCounter()
      {
        ++Counter;
      }

      public void Add(CameraDataDirectiveObject directive)
      {
        directives.Add(directive);
      }
    }

    /// <summary>
    /// Acts as a value key made only of the permission flags; the directive's Target is not copied.
    /// Two directives for different cameras with identical flags therefore compare equal and fall
    /// into the same bucket.
    /// </summary>
    private class CameraDirectiveKey {
      public CameraDirectiveKey(CameraDataDirectiveObject permissionDo)
      {
        Playback = permissionDo.Playback;
        Live = permissionDo.Live;
        PlaybackAudio = permissionDo.PlaybackAudio;
        LiveAudio = permissionDo.LiveAudio;
        MetaData = permissionDo.MetaData;
        PTZ = permissionDo.PTZ;
        PTZPresets = permissionDo.PTZPresets;
        PTZAux = permissionDo.PTZAux;
        Export = permissionDo.Export;
        ManualRecording = permissionDo.ManualRecording;
        ReferenceImage = permissionDo.ReferenceImage;
      }

      public CameraPermissionDataObject ToPermissionDataObject()
      {
        var permissionDataObject
          = new CameraPermissionDataObject(false)
            {
              Playback = Playback,
              Live = Live,
              PlaybackAudio = PlaybackAudio,
              LiveAudio = LiveAudio,
              MetaData = MetaData,
              PTZ = PTZ,
              PTZPresets = PTZPresets,
              PTZAux = PTZAux,
              Export = Export,
              ManualRecording = ManualRecording,
              ReferenceImage = ReferenceImage
            };
        return permissionDataObject;
      }

      private bool Playback { get; set; }

      private bool Live { get; set; }

      private bool PlaybackAudio { get; set; }

      private bool LiveAudio { get; set; }

      private bool MetaData { get; set; }

      private bool PTZ { get; set; }

      private bool PTZPresets { get; set; }

      private bool PTZAux { get; set; }

      private bool Export { get; set; }

      private bool ManualRecording { get; set; }

      private bool ReferenceImage { get; set; }

      public bool Equals(CameraDirectiveKey other)
      {
        if (other == null)
          return false;

        if (ReferenceEquals(this, other))
          return true;

        return other.Playback.Equals(Playback)
               && other.Live.Equals(Live)
               && other.PlaybackAudio.Equals(PlaybackAudio)
               && other.LiveAudio.Equals(LiveAudio)
               && other.MetaData.Equals(MetaData)
               && other.PTZ.Equals(PTZ)
               && other.PTZPresets.Equals(PTZPresets)
               && other.PTZAux.Equals(PTZAux)
               && other.Export.Equals(Export)
               && other.ManualRecording.Equals(ManualRecording)
               && other.ReferenceImage.Equals(ReferenceImage);
      }

      public override bool Equals(object obj)
      {
        if (obj == null)
          return false;

        if (ReferenceEquals(this, obj))
          return true;

        // Uses an exact type match rather than "is", so an instance of a derived type never equals
        // a CameraDirectiveKey.
        if (obj.GetType() != typeof(CameraDirectiveKey)) 
          return false;
        
        return Equals((CameraDirectiveKey)obj);
      }

      public override int GetHashCode()
      {
        unchecked {
          // Each bool hashes to 1 or 0, and each step multiplies by 397 and XORs in the next flag;
          // unchecked lets the multiplication wrap. For example, with Playback true and Live false
          // the hash is 1*397 ^ 0 = 397; with PlaybackAudio true it becomes 157609 ^ 1 = 157608.
          var hashCode = Playback.GetHashCode();
          hashCode = (hashCode*397) ^ Live.GetHashCode();
          hashCode = (hashCode * 397) ^ PlaybackAudio.GetHashCode();
          hashCode = (hashCode * 397) ^ LiveAudio.GetHashCode();
          hashCode = (hashCode * 397) ^ MetaData.GetHashCode();
          hashCode = (hashCode * 397) ^ PTZ.GetHashCode();
          hashCode = (hashCode * 397) ^ PTZPresets.GetHashCode();
          hashCode = (hashCode * 397) ^ PTZAux.GetHashCode();
          hashCode = (hashCode * 397) ^ Export.GetHashCode();
          hashCode = (hashCode * 397) ^ ManualRecording.GetHashCode();
          hashCode = (hashCode*397) ^ ReferenceImage.GetHashCode();
          return hashCode;
        }
      }
    }

    public void Upgrade()
    {
      var stopWatch =  new Stopwatch();
      foreach (var userGroupDo in userGroups) {
        Logger.InfoFormat("migrate camera permissions for user group {0}", userGroupDo.DisplayName);
        // The stopwatch is started here and reset at the end of each iteration, so the logged
        // duration covers only this group.
        stopWatch.Start();
        // Determine Default user permission, which is user permission that is most occurring in userGroupDo.DirectiveObjects... 
        // ...or a Permission object with everything allowed (Permission = true) when there is none
        var keyValueStore = new Dictionary<CameraDirectiveKey, CameraDirectiveValue>();
        foreach (var directiveDo in userGroupDo.DirectiveObjects) {
          // Directives that are not camera directives are skipped here and are never removed from
          // DirectiveObjects.
          var cameraDataDirectiveObject = directiveDo as CameraDataDirectiveObject;
          if (cameraDataDirectiveObject == null)
            continue;
          var key = new CameraDirectiveKey(cameraDataDirectiveObject);
          if (!keyValueStore.ContainsKey(key)) {
            keyValueStore.Add(key, new CameraDirectiveValue(cameraDataDirectiveObject));
            continue;
          }
          keyValueStore[key].IncrementCounter();
          keyValueStore[key].Add(cameraDataDirectiveObject);
        }

        var max = 0;
        CameraDirectiveKey maxKey = null;
        List<CameraDataDirectiveObject> normalPermissionDos = null;
        foreach (var keyValuePair in keyValueStore) {
          // The maxKey == null test selects the first bucket regardless of max. The strict < means
          // a tie keeps the bucket enumerated first: with counts 3, 5, 5, the first bucket of 5
          // reached wins.
          if (maxKey == null || max < keyValuePair.Value.Counter) {
            maxKey = keyValuePair.Key;
            max = keyValuePair.Value.Counter;
          }
        }

        if (maxKey != null)
          normalPermissionDos = keyValueStore[maxKey].Directives;

        CameraPermissionDataObject permissionDataObject = null;
        // maxKey stays null only when the group had no camera directives at all.
        if (maxKey == null) { // When everything is allowed
          permissionDataObject= new CameraPermissionDataObject(true);
          if (Logger.IsDebugEnabled)
            Logger.DebugFormat("default camera permissions set for {0} cameras", 0);
        } else {
          permissionDataObject = maxKey.ToPermissionDataObject();
          // After the winner is removed, keyValueStore holds only the exception buckets, and both
          // loops below depend on that.
          keyValueStore.Remove(maxKey);
          if (Logger.IsDebugEnabled)
            Logger.DebugFormat("default camera permissions set for {0} cameras", max);
        }

        userGroupDo.DefaultCameraPermission = permissionDataObject;
        
        // Add these CameraPermission(s) tot the userGroupDo
        foreach (var localDirectiveInfo in keyValueStore) {
          foreach (var directiveDo in localDirectiveInfo.Value.Directives) {
            // Each exception is a new directive object with its Target and values copied from the
            // original. This matters because the original is removed from DirectiveObjects further
            // down.
            var cameraAccessDataObject= new CameraDataDirectiveObject(false);
            cameraAccessDataObject.Target = directiveDo.Target;
            cameraAccessDataObject.AssignValues(directiveDo);
            userGroupDo.CameraPermissions.Add(cameraAccessDataObject);
            if (Logger.IsDebugEnabled)
              Logger.DebugFormat("other camera permissions set for user group {0} camera {1}", 
                                 userGroupDo.DisplayName, directiveDo.Target);
          }
          if (Logger.IsDebugEnabled)
            Logger.DebugFormat("other camera permissions set for {0} cameras", localDirectiveInfo.Value.Counter);
        }

        // Delete 'standard' cameraPermissions allowed cameras from the userGroupDo
        if (normalPermissionDos != null) {
          // Drops the originals that are now represented by DefaultCameraPermission.
          foreach (var directiveDo in normalPermissionDos) {
            userGroupDo.DirectiveObjects.Remove(directiveDo);
          }
        }

        // Remove 'local' cameraPermissions from the userGroupDo
        foreach (var directiveInfo in keyValueStore.Values) {
          foreach (var directiveDo in directiveInfo.Directives) {
            userGroupDo.DirectiveObjects.Remove(directiveDo);
          }
        }
        Logger.InfoFormat("duration of migration user group {0}: {1} msec", userGroupDo.DisplayName, stopWatch.ElapsedMilliseconds);
        stopWatch.Reset();
      }
    }
  }
}
