namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.AddEditDialog
{
  /// <summary>
  /// Gap fill: the state TrsConnectResult carries. No file of the first commit names a member, so
  /// it declares none.
  /// </summary>
  public enum TrsConnectStatus
  {
  }
}
