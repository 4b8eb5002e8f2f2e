namespace Ixdalin.RuntimeExtension
{
  #region EntryPoint (Abstract Base)

  /// <summary>
  /// Base class of a plug-in's entry class. The plug-in's static [RxEntryPoint] method
  /// hands each message it gets to ProcessEntryPoint, which dispatches it to the
  /// matching hook.
  /// </summary>
  public abstract class EntryPoint
  {
    protected EntryPoint()
    { }

    /// <summary>
    /// Dispatches a host message: Load to OnLoad, Unload to OnUnload.
    /// </summary>
    /// <returns>The hook's result: true when the message was handled successfully.</returns>
    public bool ProcessEntryPoint( Message msg, object data )
    {
      switch( msg )
      {
        case Message.Load:
          return OnLoad( data );
        case Message.Unload:
          return OnUnload( data );
        default:
          return false;
      }
    }

    /// <summary>
    /// Called when the plug-in has been loaded. Return true if loading succeeded.
    /// </summary>
    protected abstract bool OnLoad( object data );

    /// <summary>
    /// Called before the plug-in gets unloaded. Return true if unloading succeeded.
    /// </summary>
    protected abstract bool OnUnload( object data );
  }

  #endregion
}
