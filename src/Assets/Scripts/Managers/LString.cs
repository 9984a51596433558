/// <summary>
/// Ids of the localized strings in Resources/localized_texts/text.xml.
/// </summary>
public static class LString
{
    #region Ids

    /// <summary>
    /// Each value equals its constant's name. A new id is added as one more constant of the same
    /// form, matching an id entry in text.xml.
    /// </summary>
    public const string CLAIM = "CLAIM";
    public const string BONUS = "BONUS";
    public const string OPEN = "OPEN";
    public const string COMBO = "COMBO";
    public const string NEWHIGHSCORE = "NEWHIGHSCORE";
    public const string SCORE = "SCORE";
    public const string TAP = "TAP";
    public const string BALLS = "BALLS";
    public const string INSTRUCTIONS = "INSTRUCTIONS";
    public const string TARGETSCORE = "TARGETSCORE";
    public const string REACHTHETARGETSCORE = "REACHTHETARGETSCORE";
    public const string CHALLENGES = "CHALLENGES";
    public const string BEST = "BEST";

    #endregion
}
