/*
 * Turns an attack distance into a score and into a rating word shown as a gray popup.
 */
using UnityEngine;

public class PlayerAttackDistanceHandler
{
    const int ScoreForOne = 100;
    private static float[][] _wordDistanceRanges = new float[][]
    {
        new float[]{0f, 1.5f},
        new float[]{1.5f, 3f},
        new float[]{3f, 5f},
        new float[]{5f, 5.8f}
    };


    public static int GetScore(float distance)
    {
        // The score is 100 divided by the distance, truncated, so 3 gives 33 and 0.5 gives 200;
        // the distance must be above zero.
        return (int)(ScoreForOne / distance);
    }

    public static void ShowWord (float distance)
    {
        string word = string.Empty;
        int wordInd = -1;

        for (int i = 0; i < _wordDistanceRanges.GetLength(0); i++)
        {
            // Both bounds are exclusive, so a distance of exactly 1.5, 3, 5 or 5.8, or any
            // distance above 5.8, matches no row and shows no word; for example 2 falls in row 1
            // and shows "perfect".
            if (distance > _wordDistanceRanges[i][0] && distance < _wordDistanceRanges[i][1])
            {
                wordInd = i;
            }
        }
        switch (wordInd)
        {
            case 0:
                word = "excellent";
                break;
            case 1:
                word = "perfect";
                break;
            case 2:
                word = "great";
                break;
            case 3:
                word = "nice";
                break;
            default:
                break;
        }
        if (wordInd != -1)
            SingletonNotPersistent<UIGameScreen>.Instance.ShowTextPopup(word, Color.gray, false);
    }
}
