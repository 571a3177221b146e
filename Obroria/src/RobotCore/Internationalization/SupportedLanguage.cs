namespace Obroria.RobotCore.Internationalization
{
    /// <summary>
    /// A language the app has strings for, named like "en-US" (language, then region).
    /// </summary>
    public class SupportedLanguage
    {
        public SupportedLanguage(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// The name shown to the user, in the app's current language.
        /// </summary>
        public string TranslatedName { get; set; }

        /// <summary>
        /// The string id of the language's own name.
        /// </summary>
        public string NameToken => "language_" + Name;

        public string Language => Name?.Split('-')[0];

        public string Region => Name != null && Name.Contains("-") ? Name.Substring(Name.IndexOf('-') + 1) : null;

        public override bool Equals(object obj) => obj is SupportedLanguage other && other.Name == Name;

        public override int GetHashCode() => Name?.GetHashCode() ?? 0;

        public override string ToString() => Name;
    }
}
