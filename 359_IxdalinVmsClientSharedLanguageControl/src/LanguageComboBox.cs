using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.Shared.LanguageControl
{
    /// <summary>
    /// Lists the languages the client's texts come in (English, the neutral resources, and each culture that has a
    /// satellite folder beside the program) and stores the chosen culture name through an <see cref="ISelection"/>,
    /// at once when AutoSave is set, else when SaveSelectedLanguage is called.
    /// </summary>
    public class LanguageComboBox : ComboBox
    {
        private ISelection selection;

        public bool AutoSave { get; set; } = true;

        public void Init(ISelection selection)
        {
            DisplayMember = nameof(CultureInfo.NativeName);
            Items.Clear();
            foreach (CultureInfo culture in AvailableLanguages())
            {
                Items.Add(culture);
            }

            string selected = selection.SetSelectedLanguage();
            List<CultureInfo> cultures = Items.Cast<CultureInfo>().ToList();
            SelectedItem = cultures.FirstOrDefault(c => c.Name == selected)
                ?? cultures.FirstOrDefault(c => c.Name == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                ?? cultures[0];
            // Set last, so the selection made here is not saved back.
            this.selection = selection;
        }

        public void SaveSelectedLanguage()
        {
            if (selection != null && SelectedItem is CultureInfo culture)
            {
                selection.SaveSelectedLanguage(culture.Name);
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (AutoSave)
            {
                SaveSelectedLanguage();
            }
        }

        private static IEnumerable<CultureInfo> AvailableLanguages()
        {
            yield return CultureInfo.GetCultureInfo("en");
            foreach (string folder in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
            {
                CultureInfo culture;
                try
                {
                    culture = CultureInfo.GetCultureInfo(Path.GetFileName(folder));
                }
                catch (CultureNotFoundException)
                {
                    continue;
                }

                if (culture.Name != "en" && Directory.GetFiles(folder, "*.resources.dll").Length > 0)
                {
                    yield return culture;
                }
            }
        }
    }
}
