using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Types;

namespace ObjectRepository.Packages.UserManagement
{
	/// <summary>Managed collection of objects authorized to access by a user/user group.</summary>
	public class ManagedAuthorizedObjectCollection : ICollection
	{
		/// <summary>
		/// Persisted list of authorized objects. The reference-count cache is rebuilt from it on
		/// construction and kept in step by every Add and Remove.
		/// </summary>
		internal IValueList innerList;
		/// <summary>Dictionary to store the ids of DataObjects and their number of authorizations.</summary>
		private Dictionary<ObjectId, int> objectAuthorizations;

		/// <summary>
		/// Loads the cache at once, so Contains answers from the counts and never scans the list.
		/// </summary>
		internal ManagedAuthorizedObjectCollection(IValueList innerList)
		{
			this.innerList = innerList;
			Load();
		}

		private void Load()
		{
			//First add all saved objects from innerList to cache
			objectAuthorizations = new Dictionary<ObjectId, int>();
			// Each stored entry counts once for itself and once more for what it grants
			// indirectly. A camera linked by two tree nodes therefore counts 2, and it stays
			// authorized until both nodes are removed.
			foreach (DataObject dataObject in innerList)
			{
				AddToCache(dataObject);

				//Second add all indirect given objects to cache
				if (dataObject is LogicalTreeNode)
				{
					if (((LogicalTreeNode)dataObject).LinkedObject is DataObject linkedObject)
						AddToCache(linkedObject);
				}
				if (dataObject is Vms.IMatrixOutput)
				{
					// The encoder camera is counted as it is assigned at load time. A later
					// reassignment is not tracked, so Remove decrements whatever camera is
					// assigned at that moment.
					Vms.CameraDataObject assignedEncoderCamera = ((Vms.IMatrixOutput)dataObject).AssignedEncoderCamera;
					if (assignedEncoderCamera != null)
					{
						AddToCache(assignedEncoderCamera);
					}
				}
			}
		}

		/// <summary>
		/// The count is the number of distinct reasons an object is authorized. Example: a node and
		/// its linked camera give camera=1; a second node linking the same camera gives camera=2.
		/// </summary>
		private void AddToCache(DataObject o)
		{
			ObjectId id = DataObject.GetObjectId(o);
			if (!objectAuthorizations.TryGetValue(id, out int count))
				objectAuthorizations.Add(id, 1);
			else
				objectAuthorizations[id] = count + 1;
		}

		/// <summary>
		/// An id that is not cached is ignored, so an extra Remove never drives a count below zero.
		/// Reaching zero deletes the key, so Contains turns false.
		/// </summary>
		private void RemoveFromCache(DataObject o)
		{
			ObjectId id = DataObject.GetObjectId(o);
			if (objectAuthorizations.TryGetValue(id, out int count))
			{
				if (count == 1)
					objectAuthorizations.Remove(id);
				else
					objectAuthorizations[id] = count - 1;
			}
		}

		/// <summary>Returns true if the list contains the object given by <paramref name="o"/> otherwise false.</summary>
		public bool Contains(DataObject o)
		{
			// Answers from the cache, which includes indirectly authorized objects that are not in
			// the persisted list.
			return objectAuthorizations.ContainsKey(DataObject.GetObjectId(o));
		}

		/// <summary>Returns true if the list contains the object given by <paramref name="id"/> otherwise false.</summary>
		public bool Contains(ObjectId id)
		{
			return objectAuthorizations.ContainsKey(id);
		}

		/// <summary>Adds the logical tree node <paramref name="node"/> to the list.</summary>
		public void Add(LogicalTreeNode node)
		{
			//Authorization are necessary for the tree node and the object it is refering to
			if (!innerList.Contains(node))
			{
				// This guard keeps the list and the cache from counting the same node twice.
				// Remove has no such guard, so removing a node that is absent still decrements its
				// own count and its linked object's count.
				innerList.Add(node);
				AddToCache(node);

				// A linked object that is not a DataObject reaches AddToCache as null.
				if (node.LinkedObject != null)
					AddToCache(node.LinkedObject as DataObject);
			}
		}

		/// <summary>Removes the logical tree node <paramref name="node"/> from the list.</summary>
		public void Remove(LogicalTreeNode node)
		{
			innerList.Remove(node);
			//Try to remove any linked objects if no other node is using it.
			RemoveFromCache(node);

			if (node.LinkedObject != null)
				RemoveFromCache(node.LinkedObject as DataObject);
		}

		/// <summary>Adds any IMatrixOutput <paramref name="output"/> to the list.</summary>
		/// <exception cref="ArgumentException">When <paramref name="output"/> is not a DataObject.</exception>
		public void Add(Vms.IMatrixOutput output)
		{
			// The cache is keyed by DataObject ids, so outputs of any other type are rejected
			// before anything changes.
			if (!(output is DataObject))
				throw new ArgumentException("Parameter must be a data object.");

			if (!innerList.Contains(output))
			{
				innerList.Add(output);
				AddToCache((DataObject)output);

				//For an authorized matrix entry the camera currently assigned is authorized too
				if (output.AssignedEncoderCamera != null)
					AddToCache(output.AssignedEncoderCamera);
			}
		}

		/// <summary>Removes any IMatrixOutput <paramref name="output"/> from the list.</summary>
		/// <exception cref="ArgumentException">When <paramref name="output"/> is not a DataObject.</exception>
		public void Remove(Vms.IMatrixOutput output)
		{
			if (!(output is DataObject))
				throw new ArgumentException("Parameter must be a data object.");

			// This must decrement the camera assigned now. If the assignment changed since Add or
			// Load, a different camera's count is reduced.
			innerList.Remove(output);
			RemoveFromCache((DataObject)output);

			//Authorization includes the camera
			if (output.AssignedEncoderCamera != null)
				RemoveFromCache(output.AssignedEncoderCamera);
		}

		/// <summary>Adds the event type <paramref name="o"/></summary>
		public void Add(EventTypeDataObject o)
		{
			if (!innerList.Contains(o))
			{
				innerList.Add(o);
				AddToCache(o);
			}
		}

		/// <summary>Removes the event type <paramref name="o"/> from the list</summary>
		public void Remove(EventTypeDataObject o)
		{
			innerList.Remove(o);
			RemoveFromCache(o);
		}

		/// <summary>Removes the decoder channel <paramref name="o"/> from the list</summary>
		public void Remove(Vms.DecoderChannelDataObject o)
		{
			innerList.Remove(o);
			RemoveFromCache(o);
		}

		/// <summary>Adds the decoder channel <paramref name="o"/></summary>
		public void Add(Vms.DecoderChannelDataObject o)
		{
			if (!innerList.Contains(o))
			{
				innerList.Add(o);
				AddToCache(o);
			}
		}

		/// <summary>Removes the decoder device <paramref name="o"/> from the list</summary>
		public void Remove(Vms.DecoderDeviceDataObject o)
		{
			// Uses RemoveAll, so every list entry equal to the device goes, while the cache count
			// drops by only one.
			innerList.RemoveAll(o);
			RemoveFromCache(o);
		}

		/// <summary>Provides the authorized decoder channels.</summary>
		internal IEnumerable<Vms.DecoderChannelDataObject> AuthorizedDecoderChannels
		{
			get
			{
				// Returns a copy, so callers may change this collection while walking the result.
				List<Vms.DecoderChannelDataObject> list = new List<Vms.DecoderChannelDataObject>();
				foreach (object o in innerList)
					if (o is Vms.DecoderChannelDataObject)
						list.Add(o as Vms.DecoderChannelDataObject);

				return list;
			}
		}

		internal int CopyDecoderChannelAuthorizations(UserGroupBaseDataObject fromUserGroup)
		{
			return CopyDecoderChannelAuthorizationsImp(fromUserGroup.AuthorizedDecoderChannels);
		}

		internal int CopyDecoderChannelAuthorizations(IEnumerable<Vms.DecoderChannelDataObject> fromCollection)
		{
			return CopyDecoderChannelAuthorizationsImp(fromCollection);
		}

		/// <summary>Updates the decoder authorizations of this collection to match the <paramref name="fromCollection"/> collection.</summary>
		/// <returns>Number of actually copied authorizations.</returns>
		private int CopyDecoderChannelAuthorizationsImp(IEnumerable<Vms.DecoderChannelDataObject> fromCollection)
		{
			// Snapshots the source first, so the source may be this same collection or a live view
			// of it.
			List<Vms.DecoderChannelDataObject> snapshotDecoderChannels = new List<Vms.DecoderChannelDataObject>(fromCollection);
			int numberOfCopies = 0;

			// Iterates over a copy because Remove changes innerList during the loop.
			ArrayList removedChanges = new ArrayList(innerList);
			foreach (DataObject dataObject in removedChanges)
			{
				if (dataObject is Vms.DecoderChannelDataObject decoderChannel)
				{
					if (!snapshotDecoderChannels.Contains(decoderChannel))
					{
						Remove(decoderChannel);
						numberOfCopies++;
					}
				}
			}
			// Re-snapshots after the removals so the add pass tests against the current contents.
			// The result counts removals plus additions; with no differences it is 0.
			ArrayList addedChanges = new ArrayList(innerList);
			foreach (Vms.DecoderChannelDataObject channel in snapshotDecoderChannels)
			{
				if (!addedChanges.Contains(channel))
				{
					Add(channel);
					numberOfCopies++;
				}
			}
			return numberOfCopies;
		}

		public IEnumerator GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		/// <exclude/>
		public bool IsSynchronized => innerList.IsSynchronized;

		/// <exclude/>
		public int Count => innerList.Count;

		/// <exclude/>
		public void CopyTo(Array array, int index)
		{
			innerList.CopyTo(array, index);
		}

		/// <exclude/>
		public object SyncRoot => innerList.SyncRoot;
	}
}
