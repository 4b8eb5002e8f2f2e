using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.MultisiteServer
{
  /// <summary>
  ///   Describes a server enabled for Multisite functionality.
  /// </summary>
  [DataClassAttribute(typeof(MultisiteServerPackage))]
  public class ServerDataObject : DataObject, INamedObject, IAssignable
  {
    /// <summary>
    ///   Maximum number of allowed additional columns
    /// </summary>
    public const int MaxAdditionalColumns = 10;

    /// <summary>
    ///   Display name of this Server.
    /// </summary>
    [DataMember]
    public string DisplayName { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Description of this Server.
    /// </summary>
    [DataMember]
    public string Description { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Internet address of this server.
    /// </summary>
    [DataMember]
    public string NetworkAddress { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Remote internet address of this server.
    /// </summary>
    [DataMember]
    public string RemoteNetworkAddress { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Deprecated. Internet address of this server (used by SDK externally).
    /// </summary>
    [DataMember(IsObsolete = true)]
    private string LocalAddressOfSdkHost { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Deprecated. Internet address of this server (used by SDK externally).
    /// </summary>
    [DataMember(IsObsolete = true)]
    private string RemoteAddressOfSdkHost { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Unique ID for each server.
    /// </summary>
    [DataMember, Unique]
    public int LogicalNumber { get { return (int)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets the value of the provided column as a string.
    /// </summary>
    /// <param name="i">Number of the column. Max value is <see cref="MaxAdditionalColumns" /> <br />
    ///   Between 1 and 3 are reserved for use by the VSS.
    /// </param>
    /// <returns><paramref name="i" /> column data as a string.</returns>
    public string GetColumn(int i)
    {
      // Valid column numbers are 1 to MaxAdditionalColumns; zero, negative or larger values fall
      // to the default case and throw ArgumentOutOfRangeException.
      switch (i)
      {
        // A column that was never set comes back as whatever the store holds for it, so callers
        // should be ready for null.
        case 1: return Column1;
        case 2: return Column2;
        case 3: return Column3;
        case 4: return Column4;
        case 5: return Column5;
        case 6: return Column6;
        case 7: return Column7;
        case 8: return Column8;
        case 9: return Column9;
        case 10: return Column10;
        default: throw new ArgumentOutOfRangeException("i");
      }
    }

    /// <summary>
    ///   Sets the provided column to the given value.
    /// </summary>
    /// <param name="i">Number of the column. Max value is <see cref="MaxAdditionalColumns" /> <br />
    ///   Between 1 and 3 are reserved for use by the VSS.
    /// </param>
    /// <param name="value">Desired column data as a string.</param>
    public void SetColumn(int i, string value)
    {
      // The range is checked up front so a bad index throws before anything is written; the switch
      // below has no default and would otherwise silently do nothing.
      if (i < 1 || i > MaxAdditionalColumns)
      {
        // Uses the same exception and parameter name as GetColumn, so both accessors fail the same
        // way on an out-of-range index.
        throw new ArgumentOutOfRangeException("i");
      }
      // Each case must stay in step with the matching case in GetColumn; adding an eleventh column
      // means raising MaxAdditionalColumns and extending both switches.
      switch (i)
      {
        // Columns 1 to 3 are reserved for the VSS, but nothing here stops a caller from
        // overwriting them.
        case 1: Column1 = value; break;
        case 2: Column2 = value; break;
        case 3: Column3 = value; break;
        case 4: Column4 = value; break;
        case 5: Column5 = value; break;
        case 6: Column6 = value; break;
        case 7: Column7 = value; break;
        case 8: Column8 = value; break;
        case 9: Column9 = value; break;
        case 10: Column10 = value; break;
      }
    }

    /// <summary>
    ///   Gets or sets column 1 of additional information about this server.
    /// </summary>
    /// <value>
    ///   Use of column 1 is reserved for the VSS.
    /// </value>
    [DataMember]
    public string Column1 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 2 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column2 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 3 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column3 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 4 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column4 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 5 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column5 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 6 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column6 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 7 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column7 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 8 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column8 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 9 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column9 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   Gets or sets column 10 of additional information about this server.
    /// </summary>
    [DataMember]
    public string Column10 { get { return (string)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = value; } }

    /// <summary>
    ///   To find whether the Server is assigned to monitor.
    /// </summary>
    [DataMember]
    public AssignmentState AssignmentState { get { return (AssignmentState)(int)this[MethodInfo.GetCurrentMethod()]; } set { this[MethodInfo.GetCurrentMethod()] = (int)value; } }
  }
}
