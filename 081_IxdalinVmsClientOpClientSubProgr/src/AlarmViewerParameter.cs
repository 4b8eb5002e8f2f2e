using System;
using System.Xml.Serialization;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp {
  /// <summary>
  /// Represents parameters for launching and operating instances of this application.
  /// An instance of this class can be serialized to and deserialized from XML.
  /// </summary>
  public class AlarmViewerParameter {
    /// <summary>
    /// Serialized as XML together with the other properties; the [XmlArrayItem] attribute writes
    /// each entry of Parameter as a "Data" element.
    /// </summary>
    public string NetworkAddress { get; set; }

    public string UserName { get; set; }

    public string Password { get; set; }

    public DateTime TimeStamp { get; set; }

    [XmlArrayItem("Data")]
    public string[] Parameter { get; set; }
  }
}
