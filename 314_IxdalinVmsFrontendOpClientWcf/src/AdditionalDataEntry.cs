namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// One value of the additional data of an event or alarm: the attribute it belongs to, its text and
    /// whether it is shown to operators.
    /// </summary>
    public class AdditionalDataEntry
    {
        public string AttributeId { get; set; }

        public string Data { get; set; }

        public bool IsHidden { get; set; }
    }
}
