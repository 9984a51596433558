/// <summary>
/// One localized string: its id and one field per language code (LocalizationManager reads them by name).
/// </summary>
public class XMLLocalizedStringNode
{
    public string id;

    public string en;
    public string de;
    public string fr;
    public string es;
    public string pt;
    public string it;
    public string ru;
}
