/*
 * Records denials rather than grants: the wrapped value list holds only denied event settings, and
 * any setting absent from it counts as authorized. Grant and Deny edit that list and IsAuthorized
 * tests membership. Count, enumeration and copying pass straight through, so they report denied
 * entries, not authorized ones.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Soap;

using ObjectRepository.Packages.EventsAndAlarms;

namespace ObjectRepository.Packages.UserManagement
{
	public class ManagedAuthorizedEventObjectCollection : ICollection
	{
		#region Public Methods

		public void Grant(EventSettingItem eventSetting)
		{
			// Removing the entry lifts the denial, and granting a setting that was never denied
			// leaves the list unchanged.
			innerList.Remove(eventSetting);
		}

		public void Deny(EventSettingItem eventSetting)
		{
			// The membership check keeps each denied setting in the list at most once, so a single
			// Grant undoes repeated Deny calls.
			if (!innerList.Contains(eventSetting))
			{
				innerList.Add(eventSetting);
			}
		}

		public bool IsAuthorized(EventSettingItem eventSetting)
		{
			return !innerList.Contains(eventSetting);
		}

		public void CopyFrom(ManagedAuthorizedEventObjectCollection collection)
		{
			innerList.CopyFrom(collection);
		}

		public IEnumerator GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		#endregion

		#region Internal Methods

		internal ManagedAuthorizedEventObjectCollection(IValueList innerList)
		{
			this.innerList = innerList;
		}

		#endregion

		#region Private classes

		[Serializable]
		internal struct EventAuthorization
		{
			#region Private Fields

			public Guid EventTypeId;
			public Guid EventObjectId;

			#endregion

			#region Constructor

			public EventAuthorization(Guid eventTypeId, Guid eventObjectId)
			{
				EventObjectId = eventObjectId;
				EventTypeId = eventTypeId;
			}

			#endregion
		}

		#endregion

		#region Private Fields

		private IValueList innerList;

		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get { return innerList.IsSynchronized; }
		}

		public int Count
		{
			get { return innerList.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			innerList.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return innerList.SyncRoot; }
		}

		#endregion
	}
}
