/*
 * Tracks the points and combo of a round, shows them in UI text and persists the best score
 * through PlayerPrefs. Start must run first: it loads the static best score and the last ball
 * index. A reset at round start sets the score multiplier and re-arms the one-shot high-score
 * flags. Gameplay then calls AddCombo, AddScore and ShowRingScore for each scoring event, and
 * SaveScore records the result.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ScoreController : MonoBehaviour
{
    public TextMeshProUGUI scoreText, comboText;
    public TextMeshPro ringScoreText;

    [Space(10)]
    public int score;
    public int combo;

    [Space(10)]
    public Transform leftRingScorePos, rightRingScorePos;

    [Space(10)]
    public TextMeshProUGUI bestScoreText;
    [Space(10)]
    public ParticleSystem confettiPS;

    /// <summary>
    /// Static, so it is shared by every instance; Start loads it, and SaveScore and SetBestScore
    /// write it back to PlayerPrefs.
    /// </summary>
    public static int bestScore;

    /// <summary>
    /// Either 1 or 2; it keeps its previous value whenever the "actualBallIndex" key is absent.
    /// </summary>
    private int scoreMultiplier = 1;
    private int lastBallIndex;

    /// <summary>
    /// One-shot flags that let the high-score effects in AddScore and AddCombo fire at most once
    /// per round; both resets set them back to true.
    /// </summary>
    private bool showHighscore1;
    private bool showHighscore2;

    public void Start()
    {
        if (PlayerPrefs.HasKey("bestScore"))
        {
            bestScore = PlayerPrefs.GetInt("bestScore");
        }
        else
        {
            bestScore = 0;
        }

        ringScoreText.gameObject.SetActive(true);
        ringScoreText.text = "456";
        comboText.gameObject.SetActive(true);
        comboText.text = string.Empty;
        bestScoreText.text = bestScore.ToString();

        // Index of the last entry in unlockedBalls, compared against the selected ball in
        // GetScoreMultiplier.
        lastBallIndex = BallShopController.unlockedBalls.Length - 1;
    }

    public void ResetCombo()
    {
        combo = 0;
        comboText.text = string.Empty;
    }

    public void AddCombo()
    {
        combo++;
        // With no saved best (bestScore 0), no new-high-score message is shown. When the message
        // shows, it replaces the combo text for this call only.
        if (score > bestScore && bestScore != 0 && showHighscore2)
        {
            comboText.text = TextManager.newHighScoreText;
            showHighscore2 = false;
            return;
        }

        // A combo of 1 leaves the text empty, so "x2" is the first label shown.
        if (combo >= 2)
        {
            comboText.text = TextManager.comboText + " x" + combo;
        }
    }

    public void ResetScoreAndUpdateText()
    {
        score = 0;
        combo = 0;
        scoreText.text = score.ToString();
        comboText.text = string.Empty;
        showHighscore1 = true;
        showHighscore2 = true;
        GetScoreMultiplier();
    }

    public void ResetScore()
    {
        score = 0;
        combo = 0;
        showHighscore1 = true;
        showHighscore2 = true;
        GetScoreMultiplier();
    }

    void GetScoreMultiplier()
    {
        // A missing key leaves the multiplier unchanged rather than resetting it to 1.
        if (!PlayerPrefs.HasKey("actualBallIndex"))
        {
            return;
        }

        if (PlayerPrefs.GetInt("actualBallIndex") == lastBallIndex)
        {
            scoreMultiplier = 2;
        }
        else
        {
            scoreMultiplier = 1;
        }
    }

    public void AddScore()
    {
        // For example, combo 2 with multiplier 2 adds (1 + 2) * 2 = 6 points.
        score += (1 + combo) * scoreMultiplier;

        scoreText.text = score.ToString();

        if (score > bestScore && bestScore != 0 && showHighscore1)
        {
            showHighscore1 = false;
            // A bigger, longer pulse plays with confetti, and the early return skips the normal
            // pulse below.
            LeanTween.scale(scoreText.gameObject, Vector2.one * 1.55f, 0.17f)
                .setOnStart(() =>
                {
                    scoreText.gameObject.transform.localScale = Vector2.one;
                    confettiPS.Play();
                })
                .setLoopPingPong(4);
            return;
        }

        // Cancelling and resetting the scale stops quick successive scores from stacking pulses on
        // top of each other.
        LeanTween.cancel(scoreText.gameObject);
        scoreText.gameObject.transform.localScale = Vector2.one;
        LeanTween.scale(scoreText.gameObject, Vector2.one * 1.5f, 0.2f)
            .setOnStart(() =>
            {
                scoreText.gameObject.transform.localScale = Vector2.one;
            })
            .setLoopPingPong(1);
    }

    public void ShowRingScore(bool inLeft)
    {
        // Only combo hits get a floating label.
        if (combo == 0)
        {
            return;
        }

        Vector2 endPos;
        if (inLeft)
        {
            ringScoreText.transform.position = leftRingScorePos.position;
            endPos = ((Vector2)leftRingScorePos.position) + Vector2.up * 1.3f;
        }
        else
        {
            ringScoreText.transform.position = rightRingScorePos.position;
            endPos = ((Vector2)rightRingScorePos.position) + Vector2.up * 1.3f;
        }

        ringScoreText.gameObject.SetActive(true);
        // The label shows 1 + combo without scoreMultiplier, so it matches the added points only
        // when the multiplier is 1.
        ringScoreText.text = "+" + (1 + combo);

        // The lambda changes the alpha of this captured copy, and on completion the colour resets
        // to white.
        Color color = ringScoreText.color;
        LeanTween.move(ringScoreText.gameObject, endPos, 0.6f);
        // The fade starts after a 0.4 s delay and lasts 0.2 s, so it ends along with the 0.6 s
        // move.
        LeanTween.value(1f, 0f, 0.2f)
            .setOnUpdate((float a) =>
            {
                color.a = a;
                ringScoreText.color = color;
            })
            .setOnComplete(() =>
            {
                ringScoreText.gameObject.SetActive(false);
                ringScoreText.color = Color.white;
            })
            .setDelay(0.4f);
    }

    public void HideRingScore()
    {
        LeanTween.cancel(ringScoreText.gameObject);
        ringScoreText.gameObject.SetActive(false);
    }

    public void SaveScore(int score)
    {
        // Integer division: a score of 47 adds 4.
        int challangeUpdate = score / 10;
        ChallengesController.AddToTotalPercentage(challangeUpdate);

        if (score > bestScore)
        {
            bestScore = score;
            PlayerPrefs.SetInt("bestScore", bestScore);
            bestScoreText.text = bestScore.ToString();
        }
    }

    public void SaveScore()
    {
        int challangeUpdate = score / 10;
        ChallengesController.AddToTotalPercentage(challangeUpdate);


        if (score > bestScore)
        {
            bestScore = score;
            PlayerPrefs.SetInt("bestScore", bestScore);
            bestScoreText.text = bestScore.ToString();
        }
    }

    /// <summary>
    /// Overwrites the best score unconditionally, even with a lower value.
    /// </summary>
    public void SetBestScore(int score)
    {
        bestScore = score;
        PlayerPrefs.SetInt("bestScore", bestScore);
        bestScoreText.text = bestScore.ToString();
    }


}
