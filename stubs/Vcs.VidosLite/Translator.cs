// Stand-in for Vcs.Translator of Vcs.VidosLite: a text with its translation key. There are no translation tables
// here, so a text reads as given.
namespace Vcs
{
    public class Translator
    {
        private readonly string key;
        private readonly string text;

        public Translator(string key, string text)
        {
            this.key = key;
            this.text = text;
        }

        public override string ToString()
        {
            return text ?? key ?? string.Empty;
        }
    }
}
