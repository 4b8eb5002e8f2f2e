namespace Ixdalin.Vms.Shared.AdditionalData
{
    /// <summary>
    /// A known attribute of additional data: its id and the place its value takes when the
    /// additional data of an event is shown.
    /// </summary>
    public class AttributeInfo
    {
        public AttributeInfo(string attributeId, int ordinalNumber)
        {
            AttributeId = attributeId;
            OrdinalNumber = ordinalNumber;
        }

        public string AttributeId { get; private set; }

        public int OrdinalNumber { get; private set; }
    }
}
