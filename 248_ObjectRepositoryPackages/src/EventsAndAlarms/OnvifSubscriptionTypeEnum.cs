namespace ObjectRepository.Packages.EventsAndAlarms {
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;

    /// <summary>
    /// The ONVIF subscription type enumeration
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)OnvifSubscriptionTypeEnum.Default, (int)OnvifSubscriptionTypeEnum.BaseNotification, (int)OnvifSubscriptionTypeEnum.PullPoint })]
    [EnumFormats(FormatWithPrefix = new string[]{"Default", "Base Notification", "Pull Point"}, FormatWithoutPrefix = new string[]{"Default", "Base Notification", "Pull Point"})]
    public enum OnvifSubscriptionTypeEnum : int {
        /// <summary>
        /// Default ONVIF subscription type is Base Notification
        /// </summary>
        Default = 0,
        /// <summary>
        /// ONVIF subscription type is Base Notification
        /// </summary>
        BaseNotification = 1,
        /// <summary>
        /// ONVIF subscription type is Pull Point
        /// </summary>
        PullPoint = 2
    }
}
