using System.Collections.Generic;

namespace MultiLang
{
    /// <summary>
    /// Тексты фраз Thesaurus.Phrase.
    /// </summary>
    public class ResourceFactory
    {
        private static readonly ResourceFactory instance = new ResourceFactory();

        private readonly Dictionary<Thesaurus.Phrase, string> phrases = new Dictionary<Thesaurus.Phrase, string>
        {
            // {0} - удаляемое оборудование
            { Thesaurus.Phrase.RemoveHardwareOperation, "Удаление оборудования: {0}." },
        };

        public static ResourceFactory Instance { get { return instance; } }

        public string GetTypedResourceString(Thesaurus.Phrase phrase)
        {
            return phrases[phrase];
        }
    }
}
