namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// Handles the page content and its number
    /// </summary>
    public class PageDescriptor
    {
        /// <summary>
        /// Gets or sets wizard page content.
        /// </summary>
        public object PageContent { get; set; }

        /// <summary>
        /// Gets or sets wizard page number.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Gets the content type and its string representation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Content that is null gives an empty string.
            if (PageContent != null)
            {
                // Example: a page of type WelcomePage gives "Ω_WelcomePage".
                return string.Format("Ω_{0}", PageContent.GetType().Name);
            }

            return string.Empty;
        }
    }
}
