using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Ixdalin.Vms.Shared.AdditionalData
{
    /// <summary>
    /// The known attributes of additional data. The data attributes carry the free text strings
    /// sent with a camera's or a virtual input's data, in the order they were sent; only known
    /// attributes are kept with events and recordings.
    /// </summary>
    public class AttributeInfoProvider
    {
        private const int DataAttributeCount = 10;

        private static readonly ReadOnlyCollection<string> dataIds = new ReadOnlyCollection<string>(
            Enumerable.Range(1, DataAttributeCount).Select(i => "Data" + i.ToString(CultureInfo.InvariantCulture)).ToList());

        private readonly Dictionary<string, AttributeInfo> attributes;

        private AttributeInfoProvider()
        {
            attributes = dataIds.Select((id, index) => new AttributeInfo(id, index + 1))
                .ToDictionary(info => info.AttributeId, StringComparer.Ordinal);
        }

        public static AttributeInfoProvider Instance { get; } = new AttributeInfoProvider();

        /// <summary>
        /// The ids of the data attributes, in their order.
        /// </summary>
        public static IList<string> DataIds
        {
            get { return dataIds; }
        }

        /// <summary>
        /// The attribute with this id, or null if it is not known.
        /// </summary>
        public AttributeInfo GetAttributeInfo(string attributeId)
        {
            AttributeInfo info;
            return attributeId != null && attributes.TryGetValue(attributeId, out info) ? info : null;
        }

        public static bool IsAttributeAllowedInRecordings(string attributeId)
        {
            return Instance.GetAttributeInfo(attributeId) != null;
        }
    }
}
