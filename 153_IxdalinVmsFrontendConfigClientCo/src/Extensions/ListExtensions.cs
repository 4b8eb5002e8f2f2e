/*
 * Joins strings into one display text, showing at most a given number of items and then a
 * formatted "more items" line.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions
{
    public static class ListExtensions
    {
        public static string MoreItemsResourceString
        {
            get { return Resource.MoreItems;  }
        }

        public static string ConcatItems(this IEnumerable<string> items, int maxItemsToShow)
        {
            // Items are separated by Environment.NewLine, and the count of hidden items goes into
            // the resource text.
            return ConcatItems(items, maxItemsToShow, Environment.NewLine, Resource.MoreItems);
        }

        public static string ConcatItems(this IEnumerable<string> items, int maxItemsToShow, string separator, string ellipsisString)
        {
            if(items == null)
            {
                throw new ArgumentNullException("items");
            }

            
            var itemCount = 0;
            
            var stringBuilder = new StringBuilder();
            foreach(string item in items)
            {
                // Hidden items are still counted so the ellipsis can report how many were left
                // out.
                if(itemCount < maxItemsToShow)
                {
                    if(itemCount > 0)
                    {
                        stringBuilder.Append(separator);
                    }

                    stringBuilder.Append(item);
                }

                itemCount++;
            }

            if(itemCount > maxItemsToShow)
            {
                // ellipsisString is a format string taking the hidden count. With 5 items and a
                // maximum of 3, the output is the first three items, a separator, and the ellipsis
                // formatted with 2. With a maximum of 0, the output starts with the separator.
                stringBuilder.Append(separator).Append(string.Format(ellipsisString, itemCount - maxItemsToShow));
            }

            return stringBuilder.ToString();
        }
    }
}
