/*
 * Exception raised when a data object cannot be created. Besides its message it carries a
 * LocalizedFailureReason that survives serialization. Each constructor sets that reason, to an
 * empty string unless one is passed. The serialization constructor and GetObjectData restore and
 * store it under the same key.
 */
using System;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter
{
   [Serializable]
   public class DataObjectCreationFailedException : Exception
   {
      public string LocalizedFailureReason { get; set; }

      public DataObjectCreationFailedException()
         : base ()
      {
         LocalizedFailureReason = string.Empty;
      }

      public DataObjectCreationFailedException(string message)
        : base(message)
      {
         LocalizedFailureReason = string.Empty;
      }

      public DataObjectCreationFailedException(string message, string localizedFailureReason)
        : base(message)
      {
         LocalizedFailureReason = localizedFailureReason;
      }

      public DataObjectCreationFailedException(string message, Exception innerException)
        : base(message, innerException)
      {
         LocalizedFailureReason = string.Empty;
      }

      /// <summary>
      /// Reads the value GetObjectData wrote; if the key is absent, GetString throws a
      /// SerializationException.
      /// </summary>
      protected DataObjectCreationFailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
      {
         LocalizedFailureReason = info.GetString("LocalizedFailureReason");
      }

      [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
      public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      {
         if (info == null)
         {
            throw new ArgumentNullException("info");
         }

         // Adds the reason under the key the serialization constructor reads; the base call then
         // stores the standard exception state.
         info.AddValue("LocalizedFailureReason", LocalizedFailureReason);

         base.GetObjectData(info, context);
      }

   }
}
