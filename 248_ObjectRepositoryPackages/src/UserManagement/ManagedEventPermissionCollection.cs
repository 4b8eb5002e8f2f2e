using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using log4net;

using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;

namespace ObjectRepository.Packages.UserManagement
{
	/// <summary>
	/// Per-event-type permissions. Having an entry means the event type is granted; the entry's
	/// DeniedDevices lists exceptions for particular devices. No entry means the event type is
	/// denied for all devices.
	/// </summary>
	public class ManagedEventPermissionCollection : ICollection
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(ManagedEventPermissionCollection));

		private readonly IValueList innerList;
		/// <summary>
		/// Index over innerList with one permission per event type. When the persisted list holds
		/// duplicates, Load keeps the first one.
		/// </summary>
		private Dictionary<EventTypeDataObject, EventTypePermission> innerEventPermissions;
		private readonly object syncRoot = new object();

		internal ManagedEventPermissionCollection(IValueList permissionList)
		{
			innerList = permissionList;
			Load();
		}

		private void Load()
		{
			lock (syncRoot)
			{
				innerEventPermissions = new Dictionary<EventTypeDataObject, EventTypePermission>();
				foreach (EventTypePermission permission in innerList)
				{
					if (!innerEventPermissions.ContainsKey(permission.EventType))
					{
						innerEventPermissions.Add(permission.EventType, permission);
					}
				}
			}
		}

		///<overloads>
		///<summary>
		///Configures the permissions for events.
		///</summary>
		///<remarks>
		///Grants or denies the permission for a specific %DataObject instance.
		///<para>A <paramref name="device"/> refers to the local device of the user which will receive the event.
		///Typically it is the Management Server.
		///Except for the GARTEVO_ALARM event, which gets denied for remote servers.</para>
		///</remarks>
		///</overloads>
		/// <summary>Grants the authority to receive all instances of the event type given by <paramref name="eventType"/>.</summary>
		public void Grant(EventTypeDataObject eventType)
		{
			if (!innerEventPermissions.TryGetValue(eventType, out EventTypePermission permission))
			{
				//Permission does not exist
				permission = new EventTypePermission();
				permission.EventType = eventType;
				//All devices are permitted
				AddPermission(permission);
			}
			else
			{
				// An existing permission is reset to cover all devices by clearing its device
				// exceptions.
				permission.DeniedDevices.Clear();
			}
		}

		/// <summary>
		/// <para>
		/// Denies the authority to receive all instances of the event type given by
		/// <paramref name="eventType"/>.
		/// </para>
		/// </summary>
		public void Deny(EventTypeDataObject eventType)
		{
			// Deny for all devices removes the entry. Later per-device grants create it again with
			// no exceptions, which then covers every device.
			RemovePermission(eventType);
		}

		/// <summary>
		/// <para>
		/// Grants the authority to receive instances of the event type given by
		/// <paramref name="eventType"/> which have been triggered on the device given by <paramref name="device"/>.
		/// </para>
		///
		/// <para>
		/// A <paramref name="device"/> refers to the local device of the user which will receive the event.
		/// Typically it is the Management Server.
		/// Except for the GARTEVO_ALARM event, which gets denied for remote servers.
		/// </para>
		/// </summary>
		public void Grant(EventTypeDataObject eventType, CoreDataObject device)
		{
			if (!innerEventPermissions.TryGetValue(eventType, out EventTypePermission permission))
			{
				permission = new EventTypePermission();
				permission.EventType = eventType;
				// A new entry starts with no denied devices, so granting one device of an
				// ungranted type grants it for every device.
				AddPermission(permission);
				return;
			}

			permission.DeniedDevices.Remove(device);
		}

		///<overloads>
		///<summary>
		///Retrieves information on the current event permissions.
		///</summary>
		///<remarks>
		///<para>A <paramref name="device"/> refers to the local device of the user which will receive the event.
		///Typically it is the Management Server.
		///Except for the GARTEVO_ALARM event, which gets denied for remote servers.</para>
		///</remarks>
		///</overloads>
		/// <summary>
		///   <para>Queries whether access is granted to receive all instances of the event type given by <paramref name="eventType"/>.</para>
		/// </summary>
		/// <param name="eventType">
		///   <para>The event type to check permission for.</para>
		/// </param>
		public bool IsAuthorized(EventTypeDataObject eventType)
		{
			if (eventType == null)
				return false;

			// An entry with denied devices still counts as authorized here. Only the
			// device-specific overload looks at the exceptions.
			return innerEventPermissions.ContainsKey(eventType);
		}

		/// <summary>
		///   <para>Queries whether access is granted to receive instances of the event type given by <paramref name="eventType"/> which have been triggered on the device given by <paramref name="device"/>.</para>
		/// </summary>
		/// <param name="eventType">
		///   <para>The event type to check permission for.</para>
		/// </param>
		/// <param name="device">
		///   <para>Only event instances triggered by the device given by <paramref name="device"/> are considered.</para>
		/// </param>
		public bool IsAuthorized(EventTypeDataObject eventType, CoreDataObject device)
		{
			if (eventType == null || device == null)
				return false;

			if (!innerEventPermissions.TryGetValue(eventType, out EventTypePermission permissionCollection))
				return false;

			return !permissionCollection.DeniedDevices.Contains(device);
		}

		/// <summary>
		/// Copies permission from the given collection.
		/// </summary>
		/// <param name="fromCollection">the source collection.</param>
		public void CopyFrom(ManagedEventPermissionCollection fromCollection)
		{
			// Makes this collection equal to the source in three steps: drop types the source
			// lacks, copy the denied devices of shared types, add missing types. The dictionary is
			// still the old one during the add pass, so types that were just removed are skipped
			// as already present; only Load at the end brings the index back in step.
			lock (syncRoot)
			{
				int addCount = 0;
				int addDenyCount = 0;
				int removeCount = 0;
				int removeDenyCount = 0;
				int changeCount = 0;
				int changeDenyCount = 0;

				//Remove changed or deleted permissions
				System.Collections.IList removedChanges = new ArrayList();

				foreach (EventTypePermission permission in innerList)
				{
					EventTypeDataObject eventType = permission.EventType;
					if (!fromCollection.innerEventPermissions.ContainsKey(eventType))
					{
						removedChanges.Add(permission);
						removeCount++;
						removeDenyCount += permission.DeniedDevices.Count;
						continue;
					}

					//Take over the denied devices
					EventTypePermission permissionFromCollection = fromCollection.innerEventPermissions[eventType];
					permission.DeniedDevices.CopyFrom(permissionFromCollection.DeniedDevices);
					changeCount++;
					changeDenyCount += permission.DeniedDevices.Count;
				}
				// Removal is deferred until after enumeration because innerList cannot change
				// while it is being iterated.
				foreach (EventTypePermission permission in removedChanges)
				{
					innerList.Remove(permission);
				}

				//Add new permissions
				foreach (EventTypePermission permission in fromCollection)
				{
					var eventType = permission.EventType;
					if (innerEventPermissions.ContainsKey(eventType))
						continue;

					//New permission
					var newPermission = new EventTypePermission();
					newPermission.EventType = eventType;
					// New entries get their own permission object with copied denials, so the two
					// collections share no mutable state.
					newPermission.DeniedDevices.CopyFrom(permission.DeniedDevices);
					innerList.Add(newPermission);
					addCount++;
					addDenyCount += newPermission.DeniedDevices.Count;
				}

				//Reload dictionary
				Load();

				logger.InfoFormat("Successfully copied alarm and event permissions. {0}/{1}/{2} added/removed/changed event types with {3}/{4}/{5} denied devices.",
					addCount, removeCount, changeCount, addDenyCount, removeDenyCount, changeDenyCount);
			}
		}

		/// <exclude/>
		public IEnumerator GetEnumerator() => innerList.GetEnumerator();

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

		public void Deny(EventTypeDataObject eventType, CoreDataObject device)
		{
			// Denying one device on an ungranted type changes nothing, as it is already denied
			// for every device.
			if (!innerEventPermissions.TryGetValue(eventType, out EventTypePermission permission))
			{
				//Permission does not exist
				return;
			}

			if (permission.DeniedDevices.Contains(device))
			{
				//Denied device exists
				return;
			}

			permission.DeniedDevices.Add(device);
		}

		/// <summary>
		/// Both structures are checked on their own. A duplicate is logged with the thread and
		/// stack and never added twice, so a list entry without a dictionary entry remains
		/// possible.
		/// </summary>
		private void AddPermission(EventTypePermission permission)
		{
			lock (syncRoot)
			{
				if (innerList.Contains(permission))
				{
					logger.ErrorFormat("innerList already Contains Permission\nThread: {0}\nStackStrace: {1}",
						Thread.CurrentThread.Name, Environment.StackTrace);
				}
				else
				{
					innerList.Add(permission);
				}

				if (innerEventPermissions.ContainsKey(permission.EventType))
				{
					logger.ErrorFormat("innerEventPermissions already Contains EventType\nThread: {0}\nStackStrace: {1}",
						Thread.CurrentThread.Name, Environment.StackTrace);
					return;
				}
				innerEventPermissions.Add(permission.EventType, permission);
			}
		}

		private void RemovePermission(EventTypeDataObject eventType)
		{
			lock (syncRoot)
			{
				if (!innerEventPermissions.TryGetValue(eventType, out EventTypePermission permission))
				{
					//Permission does not exist
					return;
				}
				innerList.Remove(permission);
				innerEventPermissions.Remove(eventType);
			}
		}
	}
}
