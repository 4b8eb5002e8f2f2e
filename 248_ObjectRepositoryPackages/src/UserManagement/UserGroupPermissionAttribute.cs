/*
 * Property attribute carrying a CanBeCopied flag; the parameterless constructor defaults it to
 * true, the other sets it explicitly.
 */
namespace ObjectRepository.Packages.UserManagement
{
  using System;

  [AttributeUsage(AttributeTargets.Property)]
  public class UserGroupPermissionAttribute : Attribute
  {
    public bool CanBeCopied { get; set; }

    public UserGroupPermissionAttribute()
    {
      CanBeCopied = true;
    }

    public UserGroupPermissionAttribute(bool canBeCopied)
    {
      CanBeCopied = canBeCopied;
    }
  }
}
