/*
 * Gives seven field names fixed integer values, zero through six, in declared order.
 */
using System;

namespace ObjectRepository.Storage.MSSQL
{
  internal enum Fields
  {
    Id         = 0,
    OwnerId    = 1,
    TypeCode   = 2,
    Version    = 3,
    Deleted    = 4,
    ValueRef   = 5,
    ValueContent = 6
  }
}
