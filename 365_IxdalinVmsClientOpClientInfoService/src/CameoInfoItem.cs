namespace Ixdalin.Vms.Client.OpClient.InfoService
{
    /// <summary>
    /// One line of the information printed or saved below a pane's picture (e.g. the camera's name or the time of
    /// the picture): a caption and its value.
    /// </summary>
    public class CameoInfoItem
    {
        public CameoInfoItem(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
