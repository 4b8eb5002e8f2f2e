namespace Ixdalin.RuntimeExtension
{
  #region Message

  /// <summary>
  /// The kind of notification a host sends to a plug-in's [RxEntryPoint] method
  /// ( static bool Entry( Message msg, object data ) ). The message's arguments travel
  /// beside it in the entry's data parameter.
  /// </summary>
  public enum Message
  {
    /// <summary>
    /// The plug-in has been loaded; EntryPoint.ProcessEntryPoint calls OnLoad( data ).
    /// </summary>
    Load,
    /// <summary>
    /// The plug-in is about to be unloaded; EntryPoint.ProcessEntryPoint calls OnUnload( data ).
    /// </summary>
    Unload
  }

  #endregion
}
