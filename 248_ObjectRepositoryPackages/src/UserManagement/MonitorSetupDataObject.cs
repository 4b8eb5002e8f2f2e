/*
 * Holds per-user settings for four numbered monitors: a layout name, an image aspect ratio and a
 * maximum cameo row count for each, plus control and alarm monitor numbers and a playback row
 * limit. Every property reads and writes its value through the base DataObject indexer, keyed by
 * the MethodInfo of the accessor that is running. The numbered Get and Set methods map a monitor
 * number from 1 to 4 onto the matching Monitor1 to Monitor4 property, so callers can pick a
 * monitor by number instead of by property name.
 */
using System.Collections.Generic;

using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
	[DataClass(typeof(UserManagementPackage))]
	public class MonitorSetupDataObject : DataObject
	{
		///<exclude/>
		public MonitorSetupDataObject()
		{
			// Only the aspect ratios get a value here, and every monitor starts at 16:9; this
			// constructor does not set the other settings.
			Monitor1AspectRatio = ImagePaneAspectRatioEnum.Ratio16To9;
			Monitor2AspectRatio = ImagePaneAspectRatioEnum.Ratio16To9;
			Monitor3AspectRatio = ImagePaneAspectRatioEnum.Ratio16To9;
			Monitor4AspectRatio = ImagePaneAspectRatioEnum.Ratio16To9;
		}

		/// <summary>The control monitor number.</summary>
		[DataMember]
		public short ControlMonitorNr
		{
			// The getter unboxes straight to short, so the stored value has to be a boxed short;
			// the setter keeps to that by storing the short value itself.
			get { return (short)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>The monitor number, alarms open on.</summary>
		[DataMember]
		public short AlarmMonitorNr
		{
			get { return (short)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public string Monitor1
		{
			get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public string Monitor2
		{
			get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public string Monitor3
		{
			get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public string Monitor4
		{
			get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[DataMember(IsObsolete = true)]
		internal bool SaveUiSettings
		{
			get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		public void SetMonitorLayoutName(int monitorNumber, string layoutName)
		{
			#region Guard
			// The null check runs before the switch, so a null name throws even for a monitor
			// number that the switch would ignore.
			if (layoutName == null)
			{
				throw new System.ArgumentNullException("layoutName");
			}
			#endregion

			// Numbers outside 1 to 4 fall to the default case and change nothing, unlike
			// GetMonitorLayoutName, which throws for them; for example SetMonitorLayoutName(5,
			// "A") returns without storing anything.
			switch (monitorNumber)
			{
				case 1:
					Monitor1 = layoutName;
					break;
				case 2:
					Monitor2 = layoutName;
					break;
				case 3:
					Monitor3 = layoutName;
					break;
				case 4:
					Monitor4 = layoutName;
					break;
				default:
					break;
			}
		}

		///<exclude/>
		[DataMember]
		public ImagePaneAspectRatioEnum Monitor1AspectRatio
		{
			// The enum is stored as an int: the setter converts it, and the getter unboxes the int
			// before converting it back, so anything else that writes this slot must also store an
			// int.
			get { return (ImagePaneAspectRatioEnum)(int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = (int)value; }
		}

		///<exclude/>
		[DataMember]
		public ImagePaneAspectRatioEnum Monitor2AspectRatio
		{
			get { return (ImagePaneAspectRatioEnum)(int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = (int)value; }
		}

		///<exclude/>
		[DataMember]
		public ImagePaneAspectRatioEnum Monitor3AspectRatio
		{
			get { return (ImagePaneAspectRatioEnum)(int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = (int)value; }
		}

		///<exclude/>
		[DataMember]
		public ImagePaneAspectRatioEnum Monitor4AspectRatio
		{
			get { return (ImagePaneAspectRatioEnum)(int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = (int)value; }
		}

		///<exclude/>
		[DataMember]
		public int Monitor1MaxCameoRows
		{
			get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public int Monitor2MaxCameoRows
		{
			get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public int Monitor3MaxCameoRows
		{
			get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public int Monitor4MaxCameoRows
		{
			get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public int MaxPlaybackCameoRows
		{
			get { return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// The value is stored with no range check, so zero or negative row counts pass through;
		/// unknown monitor numbers are ignored, as in SetMonitorLayoutName.
		/// </summary>
		public void SetMaxCameoRows(int monitorNumber, int value)
		{
			switch (monitorNumber)
			{
				case 1:
					Monitor1MaxCameoRows = value;
					break;
				case 2:
					Monitor2MaxCameoRows = value;
					break;
				case 3:
					Monitor3MaxCameoRows = value;
					break;
				case 4:
					Monitor4MaxCameoRows = value;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Returns the currently assigned Layoutname to a given monitor (robust in case of unassigned monitors)
		/// </summary>
		/// <param name="monitorNumber">Monitor number. Currently monitorNumbers 1 ... 4 are supported</param>
		/// <exception cref="System.IndexOutOfRangeException">when monitor number is not in the supported range. Doesn't throw an exception if the monitor is unassigned, but returns null in this case.</exception>
		public string GetMonitorLayoutName(int monitorNumber)
		{
			// This uses the same numbering as the setters, but an out-of-range number throws
			// instead of being ignored; for example GetMonitorLayoutName(0) throws
			// IndexOutOfRangeException.
			switch (monitorNumber)
			{
				case 1:
					return Monitor1;
				case 2:
					return Monitor2;
				case 3:
					return Monitor3;
				case 4:
					return Monitor4;
				default:
					throw new System.IndexOutOfRangeException("Currently only monitor numbers 1 ... 4 are supported");
			}
		}

		/// <summary>
		/// Returns the currently assigned MaxCameoRows to a given monitor
		/// </summary>
		/// <param name="monitorNumber">Monitor number. Currently monitorNumbers 1 ... 4 are supported</param>
		/// <exception cref="System.IndexOutOfRangeException">when monitor number is not in the supported range.</exception>
		public int GetMaxCameoRows(int monitorNumber)
		{
			switch (monitorNumber)
			{
				case 1:
					return Monitor1MaxCameoRows;
				case 2:
					return Monitor2MaxCameoRows;
				case 3:
					return Monitor3MaxCameoRows;
				case 4:
					return Monitor4MaxCameoRows;
				default:
					throw new System.IndexOutOfRangeException("Currently only monitor numbers 1 ... 4 are supported");
			}
		}

		/// <summary>
		/// This is an iterator, so the names are read only when the sequence is enumerated; each
		/// enumeration sees the values current at that time, four of them in order 1 to 4.
		/// </summary>
		public IEnumerable<string> MonitorLayoutNames
		{
			get
			{
				yield return Monitor1;
				yield return Monitor2;
				yield return Monitor3;
				yield return Monitor4;
			}
		}

		/// <summary>
		/// Fixed at 4 to match the four monitor slots handled by the switches; it does not count
		/// how many layouts are assigned.
		/// </summary>
		public int Count
		{
			get { return 4; }
		}
	}
}
