namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// Implemented by the data packages that grant user groups access to newly added objects of
    /// their classes. The repository access calls it for every user group when an object is added.
    /// </summary>
    public interface IAuthorizationCreator
    {
        /// <summary>
        /// Creates the authorization of <paramref name="userGroup"/> for <paramref name="newObject"/>.
        /// </summary>
        void CreateAuthorization(ObjectBroker broker, DataObject newObject, UserGroupBaseDataObject userGroup);
    }
}
