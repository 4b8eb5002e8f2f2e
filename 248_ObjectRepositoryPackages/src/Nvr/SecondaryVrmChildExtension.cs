namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Extension helper class to reduce repetitive code of a redundancy-dependent device.
    /// </summary>
    internal static class SecondaryVrmChildExtension
    {

        public static void PrepareForDeleteParent(this ISecondaryVrmChild device, VrmPoolDataObject parentPool)
        {
            // A pool on a VrmDataObject clears only the primary link, and only while a secondary
            // parent still holds the device.
            if (parentPool.ParentVrm is VrmDataObject && device.SecondaryParent != null)
            {
                device.PrimaryParent = null;
            }

            // Mirror case: a pool on the secondary VRM clears only the secondary link while a
            // primary parent remains.
            if (parentPool.ParentVrm is SecondaryVrmDataObject && device.PrimaryParent != null)
            {
                device.SecondaryParent = null;
            }
        }
    }
}
