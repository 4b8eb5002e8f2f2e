using System;
using System.Reflection;
using System.Text;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.TypeSystem.MetaData
{
	/// <summary>
	/// The repository's own package, registered before all others (TypeManager): it holds the
	/// records about the stored data itself, one PackageInfo per installed package, the bit
	/// allocation of classes with bit members, and where a snapshot was taken from.
	/// </summary>
	[DataPackage(MajorVersion = 1, MinorVersion = 0)]
	public class MetaPackage : IDataPackage
	{
		public void Install(ObjectBroker broker)
		{
			// The records are created by SchemaTool, BitAllocationMgr and MergeTool as needed.
		}

		public bool Upgrade(MigrationHelper helper, int newMajorVersion)
		{
			return false;
		}

		public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
		{
			resultingVersion = -1;
			return false;
		}
	}

	/// <summary>
	/// The installed schema version of one package. Built from a package type it holds the
	/// runtime values: the name TypeManager knows the package by, the versions of its
	/// DataPackage attribute, a hash over its classes and member codes (so a schema change
	/// without a version change is noticed), and the branch, which is empty for the main line
	/// the runtime packages are built from.
	/// </summary>
	[DataClass(typeof(MetaPackage), SecurityCheck = Secured.None)]
	public class PackageInfo : DataObject
	{
		public PackageInfo()
		{
		}

		public PackageInfo(Type packageType)
		{
			DataPackageAttribute attribute = TypeManager.GetPackageAttribute(packageType);
			if (attribute == null)
				throw new RepositoryException("class: " + packageType.Name + " is not equipped with a data package attribute!");
			PackageName = string.IsNullOrEmpty(attribute.TypeKey) ? packageType.FullName : attribute.TypeKey;
			MajorVersion = attribute.MajorVersion;
			MinorVersion = attribute.MinorVersion;
			PackageHash = ComputePackageHash(packageType);
			Branch = string.Empty;
			TimeStamp = DateTime.Now;
		}

		private static int ComputePackageHash(Type packageType)
		{
			StringBuilder schema = new StringBuilder();
			foreach (Type classType in TypeManager.GetPackageClasses(packageType))
			{
				schema.Append(classType.FullName).Append(':').Append((ulong)TypeManager.GetClassCode(classType));
				foreach (TypeCode memberCode in TypeManager.GetDeclaringMemberCodes(classType))
					schema.Append(',').Append((ulong)memberCode);
				schema.Append(';');
			}
			return TypeManager.GenerateHashCode(schema.ToString());
		}

		[DataMember]
		public string PackageName
		{
			get { return (string)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public int MajorVersion
		{
			get { return (int)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public int MinorVersion
		{
			get { return (int)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public int PackageHash
		{
			get { return (int)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public string Branch
		{
			get { return (string)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public DateTime TimeStamp
		{
			get { return (DateTime)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>An empty and a missing branch are the same (the main line).</summary>
		public bool IsBranchEquals(PackageInfo other)
		{
			return string.Equals(Branch ?? string.Empty, other.Branch ?? string.Empty, StringComparison.Ordinal);
		}

		/// <summary>
		/// Whether this branch comes before other's, so that data of other's branch has to be
		/// reintegrated: the main line comes before every named branch, and named branches are
		/// ordered by their version numbers ("1.1.4").
		/// </summary>
		public bool IsBranchLower(PackageInfo other)
		{
			string mine = Branch ?? string.Empty;
			string theirs = other.Branch ?? string.Empty;
			if (theirs.Length == 0 || IsBranchEquals(other))
				return false;
			if (mine.Length == 0)
				return true;
			Version myVersion, theirVersion;
			if (Version.TryParse(mine, out myVersion) && Version.TryParse(theirs, out theirVersion))
				return myVersion < theirVersion;
			return string.CompareOrdinal(mine, theirs) < 0;
		}

		public string GetVersionInfo()
		{
			string branch = string.IsNullOrEmpty(Branch) ? string.Empty : " branch " + Branch;
			return MajorVersion + "." + MinorVersion + branch + " (hash " + PackageHash + ")";
		}
	}

	/// <summary>Which bits of its bit data a class with bit members has handed out (BitAllocationMgr).</summary>
	[DataClass(typeof(MetaPackage), SecurityCheck = Secured.None)]
	public class DataClassInfo : DataObject
	{
		[DataMember(typeof(ulong))]
		public TypeCode ClassCode
		{
			get { return (TypeCode)(ulong)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = (ulong)value; }
		}

		[DataMember]
		public byte[] BitAllocationData
		{
			get { return (byte[])this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}
	}

	/// <summary>Where a snapshot's data came from, and up to which version it was copied (MergeTool).</summary>
	[DataClass(typeof(MetaPackage), SecurityCheck = Secured.None)]
	public class SnapshotInfo : DataObject
	{
		public SnapshotInfo()
		{
		}

		public SnapshotInfo(string sourceIdent, ElementVersion sourceVersion)
		{
			SourceIdent = sourceIdent;
			SourceVersion = sourceVersion;
			TimeStamp = DateTime.Now;
		}

		[DataMember]
		public string SourceIdent
		{
			get { return (string)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}

		[DataMember(typeof(int))]
		public ElementVersion SourceVersion
		{
			get { return (ElementVersion)(int)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
		}

		[DataMember]
		public DateTime TimeStamp
		{
			get { return (DateTime)this[MethodInfo.GetCurrentMethod()]; }
			set { this[MethodInfo.GetCurrentMethod()] = value; }
		}
	}
}
