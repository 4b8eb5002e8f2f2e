using System.Collections.Generic;
using log4net;
using ObjectRepository.Packages.Vcs;

namespace ObjectRepository.Vms.QualityPreset
{
    /// <summary>
    /// Similar to a <code>SortedList (int, QualityPresetDO)</code> with these differences:
    /// <list type="bullet">
    /// <item>clear distinction which member is the key which the value</item>
    /// <item>the index is always one-based as the value 0 is a reserved index which always references <code>null</code>.
    /// This is necessary as there is always no preset referenced when the camera is in idle state</item>
    /// <item>for every live and playback camera, a query string detailing the selected quality settings is appended to the
    /// camera network address. To avoid duplicate entries the list verifies that no QualityDataObject is added multiple
    /// times to the underlying sorted list. As different cameras may reference the same quality settings both the live
    /// camera and the quality preset are tracked in a separate hashtable each</item>
    /// </list>
    /// </summary>
    public class QualityPresetList : IQualityPresetList
    {
        /// <summary>
        /// Stored in insertion order; position i holds preset index i+1, so nothing may be removed
        /// or reordered without rewriting every index held in the camera maps.
        /// </summary>
        private readonly List<QualityPreset> presets = new List<QualityPreset>();
        /// <summary>
        /// Maps camera index to 1-based preset index; several cameras may point at the same preset,
        /// so values repeat.
        /// </summary>
        private readonly Dictionary<int, int> liveCameras = new Dictionary<int, int>();
        private readonly Dictionary<int, int> defaultCameras = new Dictionary<int, int>();
        private readonly Dictionary<int, int> stream3Cameras = new Dictionary<int, int>();
        private static readonly ILog logger = LogManager.GetLogger(typeof (QualityPresetList));

        internal QualityPresetList()
        {
        }

        #region IQualityPresetList Members

        /// <summary>
        /// Returns the 1-based index of the stream 3 preset of a camera. This index indicates which
        /// streaming quality parameters should be used.
        /// </summary>
        /// <returns>the 1-based index of the preset or 0 if camera <paramref name = "cameraIndex" /> has
        /// no stream 3 quality preset selected</returns>
        public int GetStream3PresetIndex(int cameraIndex)
        {
            // A camera that was never registered is reported as 0, the reserved "no preset" index.
            int presetIndex;
            if (!stream3Cameras.TryGetValue(cameraIndex, out presetIndex))
            {
                return 0;
            }
            return presetIndex;
        }

        /// <summary>
        /// Checks if there is a <see cref = "QualityPreset" /> for this camera.
        /// </summary>
        /// <returns><code>true</code> if there is a quality preset for this camera, <code>false</code>otherwise.</returns>
        public bool ExistsStream3Preset(int cameraIndex)
        {
            return GetStream3PresetIndex(cameraIndex) > 0;
        }

        /// <summary>
        /// Returns the 1-based index of the live preset of a camera. This index is used by live cameras to indicate which
        /// streaming quality parameters should be used.
        /// </summary>
        /// <returns>the 1-based index of the preset or 0 if live camera <paramref name = "cameraIndex" /> has
        /// no quality preset selected</returns>
        public int GetLivePresetIndex(int cameraIndex)
        {
            int presetIndex;
            if (liveCameras.TryGetValue(cameraIndex, out presetIndex))
            {
                return presetIndex;
            }
            return 0;
        }

        /// <summary>
        /// Checks if there is a <see cref = "QualityPreset" /> for this camera.
        /// </summary>
        /// <returns><code>true</code> if there is a quality preset for this camera, <code>false</code>otherwise.</returns>
        public bool ExistsLivePreset(int cameraIndex)
        {
            return GetLivePresetIndex(cameraIndex) > 0;
        }

        /// <summary>
        /// Returns <code>true</code> if <paramref name = "index" /> is a live <see cref = "QualityPreset" />.
        /// </summary>
        public bool IsLivePreset(int index)
        {
            // Linear scan over the map values; true when at least one live camera references this
            // preset index.
            return liveCameras.ContainsValue(index);
        }

        /// <summary>
        /// Returns the 1-based index of the default preset of a camera. This index indicates which
        /// streaming quality parameters should be used.
        /// </summary>
        /// <returns>the 1-based index of the preset or 0 if camera <paramref name = "cameraIndex" /> has
        /// no default quality preset selected</returns>
        public int GetDefaultPresetIndex(int cameraIndex)
        {
            int presetIndex;
            if (defaultCameras.TryGetValue(cameraIndex, out presetIndex))
            {
                return presetIndex;
            }
            return 0;
        }

        /// <summary>
        /// Checks if there is a <see cref = "QualityPreset" /> for this camera.
        /// </summary>
        /// <returns><code>true</code> if there is a quality preset for this camera, <code>false</code>otherwise.</returns>
        public bool ExistsDefaultPreset(int cameraIndex)
        {
            return GetDefaultPresetIndex(cameraIndex) > 0;
        }

        /// <summary>
        /// Returns <code>true</code> if <paramref name = "index" /> is a default <see cref = "QualityPreset" />.
        /// </summary>
        public bool IsDefaultPreset(int index)
        {
            return defaultCameras.ContainsValue(index);
        }

        /// <summary>
        /// Returns the 1-based index of the <see cref = "QualityPreset" /> that matches the <paramref name = "qualityId" /> of a
        /// <see cref = "QualityPreset" />. This is the index user by playback cameras to request a certain streaming quality
        /// parameters combination for a URL address.
        /// </summary>
        /// <returns>the 1-based index of the <see cref = "QualityPreset" /> that matches the <paramref name = "qualityId" /> or
        /// 0 if playback camera has no quality preset selected</returns>
        public int GetRecordingPresetIndex(System.Guid qualityId)
        {
            // Same linear search as FindPreset; the first preset with a matching QualityId wins,
            // e.g. a match at list position 2 returns 3.
            for (int index = 0; index < presets.Count; index++)
            {
                QualityPreset qualitypreset = presets[index];
                if (qualitypreset.QualityId.Equals(qualityId))
                {
                    return index + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Checks if there is a <code>QualityDataObject</code> for this camera.
        /// </summary>
        /// <returns><code>true</code> if there is a quality preset for this camera, <code>false</code>otherwise.</returns>
        public bool ExistsRecordingPreset(System.Guid qualityId)
        {
            return GetRecordingPresetIndex(qualityId) > 0;
        }

        internal QualityPreset GetRecordingPreset(System.Guid qualityId)
        {
            // An unknown qualityId yields index 0, which the indexer turns into null rather than
            // an exception.
            return (QualityPreset) this [GetRecordingPresetIndex(qualityId)];
        }

        #endregion

        internal void Add(QualityPreset preset)
        {
            // Presets are unique by QualityId; adding one whose id is already present is silently
            // ignored and the existing entry kept.
            int index = FindPreset(preset.QualityId);
            if (index == 0)
            {
                presets.Add(preset);
                logger.DebugFormat("{0}", preset);
            }
        }

        internal void AddLive(int cameraIndex, QualityPreset preset)
        {
            // Camera index 0 and negatives are rejected so that a camera key always lines up with
            // the 1-based numbering.
            if (cameraIndex < 1)
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " must be >0", "cameraIndex");
            }
            if (liveCameras.ContainsKey(cameraIndex))
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " already added as live", "cameraIndex");
            }
            // Reuses the stored preset when its QualityId is already known, so two cameras with
            // equal settings share one index.
            int presetIndex = FindPreset(preset.QualityId);
            if (presetIndex > 0)
            {
                liveCameras.Add(cameraIndex, presetIndex);
            }
            else
            {
                // The new preset is appended, so its 1-based index equals the count after the
                // append; e.g. with 4 presets it becomes 5.
                presets.Add(preset);
                liveCameras.Add(cameraIndex, presets.Count);
                logger.DebugFormat("{0}", preset);
            }
        }

        internal void AddLive(int cameraIndex, int presetIndex)
        {
            if (cameraIndex < 1)
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " must be >0", "cameraIndex");
            }
            if (liveCameras.ContainsKey(cameraIndex))
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " already added as live", "cameraIndex");
            }
            // Only indexes of presets already in the list are accepted, which keeps every stored
            // value within 1..Count.
            if (presetIndex < 1 || presetIndex > presets.Count)
            {
                throw new System.ArgumentException(
                    "presetIndex=" + presetIndex + " must be 1.." + presets.Count, "presetIndex");
            }
            liveCameras.Add(cameraIndex, presetIndex);
        }

        internal void AddDefault(int cameraIndex, QualityPreset preset)
        {
            if (cameraIndex < 1)
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " must be >0", "cameraIndex");
            }
            if (defaultCameras.ContainsKey(cameraIndex))
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " already added as live", "cameraIndex");
            }
            // Shares one preset list with the live and stream 3 maps, so an index returned here is
            // valid for the indexer as well.
            int presetIndex = FindPreset(preset.QualityId);
            if (presetIndex > 0)
            {
                defaultCameras.Add(cameraIndex, presetIndex);
            }
            else
            {
                // The append must come before reading Count, otherwise the camera would be mapped
                // to the previous last preset.
                presets.Add(preset);
                defaultCameras.Add(cameraIndex, presets.Count);
                logger.DebugFormat("{0}", preset);
            }
        }

        internal void AddDefault(int cameraIndex, int presetIndex)
        {
            if (cameraIndex < 1)
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " must be >0", "cameraIndex");
            }
            if (defaultCameras.ContainsKey(cameraIndex))
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " already added as live", "cameraIndex");
            }
            if (presetIndex < 1 || presetIndex > presets.Count)
            {
                throw new System.ArgumentException(
                    "presetIndex=" + presetIndex + " must be 1.." + presets.Count, "presetIndex");
            }
            defaultCameras.Add(cameraIndex, presetIndex);
        }

        internal void AddStream3(int cameraIndex, QualityPreset preset)
        {
            if (cameraIndex < 1)
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " must be >0", "cameraIndex");
            }
            if (stream3Cameras.ContainsKey(cameraIndex))
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " already added as live", "cameraIndex");
            }
            // Deduplication is by QualityId only; a preset with a new id but an existing name
            // still gets added here.
            int presetIndex = FindPreset(preset.QualityId);
            if (presetIndex > 0)
            {
                stream3Cameras.Add(cameraIndex, presetIndex);
            }
            else
            {
                presets.Add(preset);
                stream3Cameras.Add(cameraIndex, presets.Count);
                logger.DebugFormat("{0}", preset);
            }
        }

        internal void AddStream3(int cameraIndex, int presetIndex)
        {
            if (cameraIndex < 1)
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " must be >0", "cameraIndex");
            }
            if (stream3Cameras.ContainsKey(cameraIndex))
            {
                throw new System.ArgumentException("camera=" + cameraIndex + " already added as live", "cameraIndex");
            }
            if (presetIndex < 1 || presetIndex > presets.Count)
            {
                throw new System.ArgumentException(
                    "presetIndex=" + presetIndex + " must be 1.." + presets.Count, "presetIndex");
            }
            stream3Cameras.Add(cameraIndex, presetIndex);
        }
        
        /// <summary>
        /// Returns the 1-based position of the first match or 0, the value the Add methods use as
        /// "not found".
        /// </summary>
        private int FindPreset(System.Guid qualityId)
        {
            for (int index = 0; index < presets.Count; index++)
            {
                QualityPreset qualityPreset = presets[index];
                if (qualityPreset.QualityId.Equals(qualityId))
                {
                    return index + 1;
                }
            }
            return 0;
        }

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref = "System.Collections.IEnumerator" /> object that can be used to iterate through the
        /// collection.</returns>
        public IEnumerator<IQualityPreset> GetEnumerator()
        {
            for (int i = 0; i < presets.Count; i++)
            {
                // Enumerates in list order, so the nth item yielded has preset index n.
                yield return presets[i];
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref = "System.Collections.IEnumerator" /> object that can be used to iterate through the
        /// collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IQualityPresetList Members

        /// <summary>
        /// Returns the <see cref = "IQualityPreset" /> for the index.
        /// <para>The first <see cref = "IQualityPreset" /> object has index 1. In fact, the property returns an element at
        /// (<paramref name = "index" /> -1) in the vector. This is done in order to be consistent with double-indexing
        /// concept. If <paramref name = "index" /> equals to zero then the property doesn't perform any action and returns null.</para>
        /// </summary>
        public IQualityPreset this [int index]
        {
            get
            {
                // Index 0 is the reserved idle value; any other out-of-range index throws from the
                // underlying list.
                if (index == 0)
                {
                    return null;
                }
                return presets[index - 1];
            }
        }

        /// <summary>
        /// The number of <see cref = "IQualityPreset" /> objects that are in this <see cref = "IQualityPresetList" />
        /// collection.
        /// </summary>
        public int Count
        {
            get { return presets.Count; }
        }

        /// <summary>
        /// Fails when two presets share a QualityName or a live camera points outside 1..Count;
        /// default and stream 3 mappings are not checked.
        /// </summary>
        internal bool CheckPresetList()
        {
            // check the name of the presets
            for (int i = 0; i < presets.Count - 1; i++)
            {
                // Compares every pair once, so cost grows quadratically with the number of
                // presets.
                for (int j = i + 1; j < presets.Count; j++)
                {
                    if (presets[i].QualityName.Equals(presets[j].QualityName))
                    {
                        return false;
                    }
                }
            }
            // check the cameras
            foreach (int index in liveCameras.Values)
            {
                if (index < 1 || index > presets.Count)
                {
                    return false;
                }
                if (presets[index - 1] == null)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
