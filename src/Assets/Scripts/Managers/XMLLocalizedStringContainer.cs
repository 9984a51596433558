using System.Collections.Generic;

/// <summary>
/// Root of Resources/localized_texts/text.xml, read by LocalizationManager through XmlSerializer.
/// </summary>
public class XMLLocalizedStringContainer
{
    public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}
