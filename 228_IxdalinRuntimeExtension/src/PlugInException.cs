namespace Ixdalin.RuntimeExtension
{
  #region PlugInException

  /// <summary>
  /// Raised by XmlBatchLoader when a plug-in list can't be read or a plug-in can't be
  /// loaded, notified or unloaded. The message names the list or plug-in and the cause.
  /// </summary>
  internal sealed class PlugInException : Exception
  {
    internal PlugInException( string msg ) : base( msg )
    { }
    internal PlugInException( string msg, System.Exception innerException ) : base( msg, innerException )
    { }
  }

  #endregion
}
