/*
 * Loads the saved or system language into LocalizationManager and pushes uppercase localized text
 * and the matching font into the TextMeshPro fields. InitLanguage runs at start. It reads the
 * index saved under "languageIdx", or derives it from the system language name and saves it, then
 * fills the about texts and calls ReloadTexts. ChangeLanguage switches to a new index, reloads and
 * saves it, and plays a click through SoundManager. The language index links three things: the
 * position in the languages array, the value saved in PlayerPrefs, and the choice of the Russian
 * font.
 */
using UnityEngine;
using TMPro;

public class TextManager : MonoBehaviour
{
    public TMP_FontAsset normalFont;
    public TMP_FontAsset russianFont;

    [Header("Text")]
    public TextMeshProUGUI instructionText;
    public TextMeshProUGUI aboutVersionText;
    public TextMeshProUGUI aboutGameNameText;
    public TextMeshProUGUI reachTheTargetScoreText;
    public TextMeshProUGUI targetScoreText;
    public TextMeshProUGUI challengesText;
    public TextMeshProUGUI bestText;
    public TextMeshProUGUI ballHeaderText;
    public TextMeshProUGUI tapText;

    public TextMeshProUGUI chal_actualTargetScoreText;
    public TextMeshProUGUI chal_bonusText;
    public TextMeshProUGUI chal_claimText;
    public TextMeshProUGUI chal_totalPercentageText;

    public TextMeshProUGUI ms_bestScoreValueText;

    public TextMeshProUGUI inGameScoreText;
    public TextMeshProUGUI inGametapText;

    public TextMeshProUGUI resultScreen_totalPercentageText;

    public TextMeshProUGUI scoreContr_scoreText;
    public TextMeshProUGUI scoreContr_comboText;
    public TextMeshPro scoreContr_ringScoreText;
    public TextMeshProUGUI scoreContr_bestScoreText;

    public TextMeshProUGUI ballText;

    /// <summary>
    /// Uppercase words kept in static fields so they can be read without a TextManager instance;
    /// ReloadTexts refreshes them on every language change.
    /// </summary>
    public static string claimText;
    public static string bonusText;
    public static string openText;
    public static string comboText;
    public static string newHighScoreText;
    public static string scoreText;

    /// <summary>
    /// Order matters: an entry's position is the language index that is saved in PlayerPrefs and
    /// used by GetLanguageById and GetLanguageIndex.
    /// </summary>
    private string[] languages = new string[7] { "English", "German", "Spanish", "French", "Italian", "Portuguese", "Russian" };


    public static int languageIndex; //{english=0, german=1, spanish=2, french=3,  italian=4, portuguese=5, russian=6,}

    [Header("soundManager")]
    public SoundManager soundManager;

    /// <summary>
    /// Looks up a string by id in the current language and uppercases it, so every caller gets
    /// capitals.
    /// </summary>
    public static string GetText(string id)
    {
        return LocalizationManager.i.GetText(id).ToUpper();
    }

    private string GetLanguageById(int id)
    {
        // Any id outside 0 to 6, such as -1 or 7, falls back to English instead of indexing past
        // the array.
        if (id >= 0 && id <= 6)
        {
            return languages[id];
        }

        return "English";
    }

    public int GetLanguageIndex(string language) //{english=0, german=1, spanish=2, french=3,  italian=4, portuguese=5, russian=6,}
    {
        // Starts at 0, so "English" and every unmatched name, for example "Japanese", give the
        // English index.
        int id = 0;

        if (language == "German")
        {
            id = 1;
        }
        else if (language == "Spanish")
        {
            id = 2;
        }
        else if (language == "French")
        {
            id = 3;
        }
        else if (language == "Italian")
        {
            id = 4;
        }
        else if (language == "Portuguese")
        {
            id = 5;
        }
        else if (language == "Russian")
        {
            id = 6;
        }

        return id;
    }

    public void InitLanguage()
    {
        if (PlayerPrefs.HasKey("languageIdx"))
        {
            languageIndex = PlayerPrefs.GetInt("languageIdx");
            LocalizationManager.i.init(languages[languageIndex]);
        }
        else
        {
            // With no saved choice, the system language name goes to the localizer and is mapped
            // to an index; a language not in the list is saved as 0.
            LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
            languageIndex = GetLanguageIndex(LocalizationManager.GetApplicationSystemLanguage().ToString());
            PlayerPrefs.SetInt("languageIdx", languageIndex);
        }

        aboutGameNameText.text = Application.productName;
        aboutVersionText.text = Application.version;
        ReloadTexts();
    }

    public void ChangeLanguage(int id) //{english=0, german=1, spanish=2, french=3,  italian=4, portuguese=5, russian=6,
    {
        // Picking the language already in use does nothing, not even the click sound.
        if (id == languageIndex)
        {
            return;
        }

        LocalizationManager.i.init(GetLanguageById(id));

        languageIndex = id;
        ReloadTexts();
        PlayerPrefs.SetInt("languageIdx", languageIndex);

        soundManager.PlaySound(SoundManager.CLICK, 1f);
    }

    public void ReloadTexts()
    {
        // Index 6 is Russian, which uses russianFont; every other language uses normalFont.
        if (languageIndex == 6)
        {
            tapText.font = russianFont;
            ballHeaderText.font = russianFont;
            instructionText.font = russianFont;
            targetScoreText.font = russianFont;
            reachTheTargetScoreText.font = russianFont;
            challengesText.font = russianFont;
            bestText.font = russianFont;

            chal_actualTargetScoreText.font = russianFont;
            chal_bonusText.font = russianFont;
            chal_claimText.font = russianFont;
            chal_totalPercentageText.font = russianFont;

            ms_bestScoreValueText.font = russianFont;

            inGameScoreText.font = russianFont;
            inGametapText.font = russianFont;

            resultScreen_totalPercentageText.font = russianFont;

            scoreContr_scoreText.font = russianFont;
            scoreContr_comboText.font = russianFont;
            scoreContr_ringScoreText.font = russianFont;
            scoreContr_bestScoreText.font = russianFont;

            ballText.font = russianFont;
        }
        else
        {
            tapText.font = normalFont;
            ballHeaderText.font = normalFont;
            instructionText.font = normalFont;
            targetScoreText.font = normalFont;
            reachTheTargetScoreText.font = normalFont;
            challengesText.font = normalFont;
            bestText.font = normalFont;

            chal_actualTargetScoreText.font = normalFont;
            chal_bonusText.font = normalFont;
            chal_claimText.font = normalFont;
            chal_totalPercentageText.font = normalFont;

            ms_bestScoreValueText.font = normalFont;

            inGameScoreText.font = normalFont;
            inGametapText.font = normalFont;

            resultScreen_totalPercentageText.font = normalFont;

            scoreContr_scoreText.font = normalFont;
            scoreContr_comboText.font = normalFont;
            scoreContr_ringScoreText.font = normalFont;
            scoreContr_bestScoreText.font = normalFont;

            ballText.font = normalFont;
        }

        // Only these static words and the seven texts below are translated again here; the other
        // fields only get their font changed.
        claimText = GetText(LString.CLAIM).ToUpper();
        bonusText = GetText(LString.BONUS).ToUpper();
        openText = GetText(LString.OPEN).ToUpper();
        comboText = GetText(LString.COMBO).ToUpper();
        newHighScoreText = GetText(LString.NEWHIGHSCORE).ToUpper();
        scoreText = GetText(LString.SCORE).ToUpper();

        tapText.text = GetText(LString.TAP);
        ballHeaderText.text = GetText(LString.BALLS);
        instructionText.text = GetText(LString.INSTRUCTIONS);
        targetScoreText.text = GetText(LString.TARGETSCORE);
        reachTheTargetScoreText.text = GetText(LString.REACHTHETARGETSCORE);
        challengesText.text = GetText(LString.CHALLENGES);
        bestText.text = GetText(LString.BEST);
    }

}
