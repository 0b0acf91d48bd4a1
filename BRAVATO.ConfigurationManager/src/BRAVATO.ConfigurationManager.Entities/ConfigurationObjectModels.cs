using BravaTo.Searcher;

namespace BRAVATO.ConfigurationManager.Entities
{
    /// <summary>
    /// The configuration reader's name for a section's text-search settings: the same thing as SearchValidator
    /// </summary>
    public class ConfigurationObjectModels : SearchValidator
    {
    }
}
