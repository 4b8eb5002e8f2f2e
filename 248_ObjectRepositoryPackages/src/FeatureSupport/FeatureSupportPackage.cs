namespace ObjectRepository.Packages.FeatureSupport
{
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// Contains the feature support data objects
    /// </summary>
    [DataPackage(MajorVersion = 1, MinorVersion=0)]
    public class FeatureSupportPackage: IDataPackage
    {
        #region Private Consts
        // these are the strings that get saved in the service, in a free form style

        // enc/dec counts, enable and disable at 0
        private const string FEAT_KEY_ENCDEC = "Cameras";
        // number of workstations, enable and disable at 0
        private const string FEAT_KEY_SESSION = "Workstations";
        // number of DVRs, enable and disable at 0
        private const string FEAT_KEY_DVR = "DVRs";
        /// <summary>
        /// These keys have no comment of their own. They are boolean features and start disabled.
        /// </summary>
        private const string FEAT_KEY_POS = "POSIntegration";
        private const string FEAT_KEY_ATM = "ATMIntegration";
        private const string FEAT_KEY_ALLEGIANT = "AllegiantIntegration";
        private const string FEAT_KEY_FAILOVER = "NVRBackup";
        private const string FEAT_KEY_LOGO = "Branding";
        #endregion

        /// <summary>
        /// Builds a new FeatureSupport object with some defaults sets
        /// </summary>
        public void Install(ObjectBroker broker)
        {
            // Seeds the feature list only when no record exists, so installing again keeps stored
            // limits.
            if (!broker[typeof(OfflineFeatureInfoDataObject)].Exists())
            {
                OfflineFeatureInfoDataObject oData = new OfflineFeatureInfoDataObject();
                // Info has no setter. The pairs are added to the live list before the object goes
                // to the broker.
                IValueList oInfo = oData.Info;

                // Count features start at 0, which also means disabled.
                oInfo.Add(BuildNumableFeature(FEAT_KEY_ENCDEC, 0L));
                oInfo.Add(BuildNumableFeature(FEAT_KEY_SESSION, 0L));
                oInfo.Add(BuildNumableFeature(FEAT_KEY_DVR, 0L));
                oInfo.Add(BuildBooleanFeature(FEAT_KEY_POS, false));
                oInfo.Add(BuildBooleanFeature(FEAT_KEY_ATM, false));
                oInfo.Add(BuildBooleanFeature(FEAT_KEY_ALLEGIANT, false));
                oInfo.Add(BuildBooleanFeature(FEAT_KEY_FAILOVER, false));
                oInfo.Add(BuildBooleanFeature(FEAT_KEY_LOGO, false));

                // Added once, after all eight pairs are in place.
                broker.Add(oData);
            }
        }

        /// <summary>
        /// All updates will be done within Install
        /// </summary>
        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // do nothing
            return false;
        }

        /// <summary>
        /// -1 with false means no branch was reintegrated.
        /// </summary>
        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch,
                                      out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }

        #region private methods
        /// <summary>
        /// returns a filled NumerableFeaturePair
        /// </summary>
        private NumerableFeaturePair BuildNumableFeature(string key, long value)
        {
            NumerableFeaturePair oPair = new NumerableFeaturePair();
            oPair.Key = key;
            oPair.Value = value;
            return oPair;
        }

        /// <summary>
        /// returns a filled BooleanFeaturePair
        /// </summary>
        private BooleanFeaturePair BuildBooleanFeature(string key, bool value)
        {
            BooleanFeaturePair oPair = new BooleanFeaturePair();
            oPair.Key = key;
            oPair.Value = value;
            return oPair;
        }

        #endregion
    }
}
