/*
 * Shows a score popup sprite: InitScore picks one of six sprites by score level, and InitLive
 * shows the live sprite.
 */
using UnityEngine;

public class ItemScoreLogic : MonoBehaviour
{
    public SpriteRenderer Sprite;

    [Space]
    public Sprite SpriteScoreLive;

    [Space]
    public Sprite SpriteScore1;
    public Sprite SpriteScore2;
    public Sprite SpriteScore3;
    public Sprite SpriteScore4;
    public Sprite SpriteScore5;
    public Sprite SpriteScore6;

    public void InitScore(ScoreTypes scoreType)
    {
        // Score types that aren't listed keep SpriteScore1.
        Sprite sprite = SpriteScore1;

        switch (scoreType)
        {
            case ScoreTypes.Score1:
                sprite = SpriteScore1;
                break;
            case ScoreTypes.Score2:
                sprite = SpriteScore2;
                break;
            case ScoreTypes.Score3:
                sprite = SpriteScore3;
                break;
            case ScoreTypes.Score4:
                sprite = SpriteScore4;
                break;
            case ScoreTypes.Score5:
                sprite = SpriteScore5;
                break;
            case ScoreTypes.Score6:
                sprite = SpriteScore6;
                break;
        }

        // Sprite here resolves to the renderer field, not to the Sprite type.
        Sprite.sprite = sprite;
    }

    public void InitLive()
    {
        Sprite.sprite = SpriteScoreLive;
    }
}
