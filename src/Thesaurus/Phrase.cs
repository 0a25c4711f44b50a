namespace Thesaurus
{
    /// <summary>
    /// Фразы, тексты которых выдаёт MultiLang.ResourceFactory.
    /// </summary>
    public enum Phrase
    {
        RemoveHardwareOperation
    }
}
