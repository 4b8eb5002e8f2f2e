namespace Ixdalin.Vms.Client.Shared.LanguageControl
{
    /// <summary>
    /// Where a client keeps the user's language: the combo box reads the stored culture name through
    /// SetSelectedLanguage and writes the chosen one through SaveSelectedLanguage.
    /// </summary>
    public interface ISelection
    {
        void SaveSelectedLanguage(string LanguageName);

        string SetSelectedLanguage();
    }
}
