/*
 * Gives the namespace an abstract exception base over ApplicationException that subclasses can
 * only build with a message.
 */
using System;

namespace Ixdalin.RuntimeExtension
{
  #region Exception (Abstract Base)

  internal abstract class Exception : ApplicationException
  {
    /// <summary>
    /// Private, so derived types cannot skip the message.
    /// </summary>
    private Exception()
    { }
    protected Exception( string msg ) : base( msg )
    { }
    protected Exception( string msg, System.Exception innerException ) : base( msg, innerException )
    { }
  }

  #endregion
}
