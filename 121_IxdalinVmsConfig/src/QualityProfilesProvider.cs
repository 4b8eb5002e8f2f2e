/*
 * Reads recording quality proxy objects from the broker and turns them into profile views, and
 * passes add and remove calls for profiles and proxies straight to the broker. Proxies flagged
 * IsUseStream1 are skipped. A group proxy becomes a RecordingQualityGroup whose qualities are
 * sorted into one platform entry per platform name. Any other proxy must hold exactly one quality,
 * which is yielded on its own. Enumeration is lazy, so the broker is read only as the caller
 * iterates.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.RecordingSettings;

#endregion

namespace Ixdalin.Vms.Config
{
	/// <summary>
	/// Provides recording quality profiles.
	/// </summary>
	internal class QualityProfilesProvider
	{
		public QualityProfilesProvider(ObjectBroker broker)
		{
			this.broker = broker;
		}

		public IEnumerable<IRecordingQualityData> GetProfiles()
		{
			// The broker indexer returns a non-generic collection, so it is cast to IEnumerable
			// and each item is cast to the proxy type by the foreach.
			foreach( RecordingQualityProxyDataObject recordingQualityProxyDataObject in (IEnumerable)broker[typeof(RecordingQualityProxyDataObject)] )
			{
				if( recordingQualityProxyDataObject.IsUseStream1 )
				{
					continue;
				}
				if( recordingQualityProxyDataObject.IsGroup )
				{
					RecordingQualityGroup recordingQualityGroup = new RecordingQualityGroup { IsPredefined = recordingQualityProxyDataObject.IsPredefined, Name = recordingQualityProxyDataObject.DisplayName, DataObject = recordingQualityProxyDataObject };
					foreach( RecordingQualityDataObject profileDo in recordingQualityProxyDataObject.Qualities )
					{
						RecordingQualityData recordingQualityData = new RecordingQualityData(profileDo);
						recordingQualityData.Group = recordingQualityGroup;
						// Platforms are matched by name; two qualities on the same platform share
						// one entry and both go into its Streams.
						RecordingQualityPlatform item = recordingQualityGroup.Platforms.Find(( RecordingQualityPlatform a ) => a.Name == ObjectRepository.Packages.EncoderPlatformNameProvider.PlatformName(profileDo.Platform));
						if( item == null )
						{
							// OrderId takes the numeric platform value, set only when the entry is
							// first created.
							item = new RecordingQualityPlatform { IsPredefined = recordingQualityProxyDataObject.IsPredefined, Name = ObjectRepository.Packages.EncoderPlatformNameProvider.PlatformName(profileDo.Platform), OrderId = (int)profileDo.Platform };
							recordingQualityGroup.Platforms.Add(item);
						}
						item.Streams.Add(recordingQualityData);
					}
					yield return recordingQualityGroup;
				}
				else
				{
					object[] array = recordingQualityProxyDataObject.Qualities.ToArray();
					// Zero or several qualities throw during enumeration, after earlier items have
					// already been yielded.
					if( array.Length != 1 )
					{
						throw new InvalidOperationException("single profile contains not exactly one profile");
					}
					RecordingQualityData recordingQualityData = new RecordingQualityData((RecordingQualityDataObject)array[0]);
					yield return recordingQualityData;
				}
			}
			yield break;
		}

		public void RemoveProfile(RecordingQualityDataObject dataObject)
		{
			broker.Remove(dataObject);
		}

		public void AddProfile(RecordingQualityDataObject dataObject)
		{
			broker.Add(dataObject);
		}

		public void RemoveRecordingQualityProxy(RecordingQualityProxyDataObject dataObject)
		{
			broker.Remove(dataObject);
		}

		public void AddRecordingQualityProxy(RecordingQualityProxyDataObject dataObject)
		{
			broker.Add(dataObject);
		}

		private ObjectBroker broker;
	}
}
