/*
 * Holds an immutable status flag and message that converts implicitly to its flag and compares by
 * value on both fields.
 */
namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
  [System.Serializable]
  public sealed class RichErrorObject
  {
    public readonly bool Status;
    public readonly string Message;

    public RichErrorObject(bool status, string message)
    {
      Status = status;
      // A null message becomes empty, so Equals and GetHashCode can call into Message without null
      // checks.
      Message = string.IsNullOrEmpty(message) ? string.Empty : message;
    }

    public static implicit operator bool(RichErrorObject err)
    {
      return err.Status;
    }
    public override bool Equals(object obj)
    {
      RichErrorObject richError = obj as RichErrorObject;
      if (richError != null)
        return (Status == richError.Status) && (this.Message.Equals(richError.Message));
      else
        return false;
    }

    public override int GetHashCode()
    {
      return Status.GetHashCode() ^ this.Message.GetHashCode();
    }

    public static bool operator ==(RichErrorObject lhs, RichErrorObject rhs)
    {
      // object.Equals treats two nulls as equal and one null as unequal, otherwise calling the
      // override above.
      return object.Equals(lhs, rhs);
    }

    public static bool operator !=(RichErrorObject lhs, RichErrorObject rhs)
    {
      return !object.Equals(lhs, rhs);
    }
  }
}
