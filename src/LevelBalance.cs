/*
 * Central tuning table holding hero limits, bonus formulas, score values for items and enemies,
 * and lives and speeds for each enemy. Scoring takes two steps: GetItemScore or GetEnemyScore maps
 * a type to a ScoreTypes level, and GetScore turns that level into points.
 */
using System;

public static class LevelBalance
{
    public const float HeroAmmoTimePauseBeforeReloadTotal = 0.5f;
    public const float HeroFiringTimeBeforeFire = 0.3f;

    public static int HeroMaxAmmo
    {
        get { return 6; }
    }

    public static int HeroMaxLives
    {
        get { return 99; }
    }

    public static int HeroStartLives
    {
        get { return 3; }
    }

    public static int BonusScoresForSecrets(int secretsCollected, int secretCountOnLevel)
    {
        // 1000 per secret plus 5000 once all are found; for example, 3 of 4 gives 3000 and 4 of 4
        // gives 9000. A secret count of 0 yields 5000 even with nothing collected.
        int score = secretsCollected* 1000;

        if (secretsCollected >= secretCountOnLevel)
            score += 5000;

        return score;
    }

    //для 0 уровня
    public static int BonusScoresForLevelTime(int levelIndex, TimeSpan playedTime)
    {
        int score = 0;

        switch (levelIndex)
        {
            case 0:
                // The whole played time counts, so 4 min 59 s earns 3000 and 61 minutes earn
                // nothing. Every other level index gets 0.
                score = playedTime.TotalMinutes < 5 ? 3000 : 0;
                break;
        }

        return score;
    }

    public static class Items
    {
        public static int ScoreForLive
        {
            get { return 25000; }
        }

        public static int GetScore(ScoreTypes scoreType)
        {
            // Points double from 100 up to 1600 over the first five levels, and Score6 gives 3000.
            // An unlisted type keeps 100.
            int score = 100;

            switch (scoreType)
            {
                case ScoreTypes.Score1:
                    score = 100;
                    break;
                case ScoreTypes.Score2:
                    score = 200;
                    break;
                case ScoreTypes.Score3:
                    score = 400;
                    break;
                case ScoreTypes.Score4:
                    score = 800;
                    break;
                case ScoreTypes.Score5:
                    score = 1600;
                    break;
                case ScoreTypes.Score6:
                    score = 3000;
                    break;
            }

            return score;
        }

        public static ScoreTypes GetItemScore(ItemTypes itemType)
        {
            // Unlisted items keep Score1 (100 points); Live and ShieldHat both map to Score6,
            // worth 3000.
            ScoreTypes score = ScoreTypes.Score1;

            switch (itemType)
            {
                case ItemTypes.Rubin:
                    score = ScoreTypes.Score1;
                    break;
                case ItemTypes.Sapfire:
                    score = ScoreTypes.Score2;
                    break;
                case ItemTypes.Gold:
                    score = ScoreTypes.Score3;
                    break;
                case ItemTypes.Candle:
                    score = ScoreTypes.Score4;
                    break;
                case ItemTypes.Chest:
                    score = ScoreTypes.Score5;
                    break;
                case ItemTypes.Live:
                    score = ScoreTypes.Score6;
                    break;
                case ItemTypes.ShieldHat:
                    score = ScoreTypes.Score6;
                    break;
            }

            return score;
        }

        public static ScoreTypes GetEnemyScore(EnemyTypes enemyType)
        {
            // Most enemies give Score1 (100). Babka and Heart give Score2 (200), Boss1 gives
            // Score5 (1600), and unlisted types keep Score1.
            ScoreTypes score = ScoreTypes.Score1;

            switch (enemyType)
            {
                case EnemyTypes.Zombie:
                    score = ScoreTypes.Score1;
                    break;
                case EnemyTypes.Head:
                    score = ScoreTypes.Score1;
                    break;
                case EnemyTypes.Ghost:
                    score = ScoreTypes.Score1;
                    break;
                case EnemyTypes.HeadGhost:
                    score = ScoreTypes.Score1;
                    break;
                case EnemyTypes.Babka:
                    score = ScoreTypes.Score2;
                    break;
                case EnemyTypes.Eye:
                    score = ScoreTypes.Score1;
                    break;
                case EnemyTypes.Slug:
                    score = ScoreTypes.Score1;
                    break;
                case EnemyTypes.Sceleton:
                    score = ScoreTypes.Score1;
                    break;
                case EnemyTypes.Boss1:
                    score = ScoreTypes.Score5;
                    break;
                case EnemyTypes.Heart:
                    score = ScoreTypes.Score2;
                    break;
            }

            return score;
        }
    }

    public static class Enemies
    {
        public static int HeadLives
        {
            get { return 3; }
        }

        public static float HeadSpeed
        {
            get { return 2; }
        }

        public static float HeadPursuitSpeed
        {
            get { return 3; }
        }

        public static float HeadPursuitMaxDistance
        {
            get { return 6; }
        }

        public static int HeadGhostLives
        {
            get { return 1; }
        }

        public static float HeadGhostFirstSpeed
        {
            get { return 6.1f; }
        }

        public static float HeadGhostSpeed
        {
            get { return 4.8f; }
        }

        public static int ZombieLives
        {
            get { return 2; }
        }

        public static float ZombieSpeed
        {
            get { return 1; }
        }

        public static int BabkaLives
        {
            get { return 3; }
        }

        public static float BabkaSpeed
        {
            get { return 0.35f; }
        }

        public static int EyeLives
        {
            get { return 1; }
        }

        public static float EyeSpeed
        {
            get { return 4; }
        }

        public static int SlugLives
        {
            get { return 1; }
        }

        public static float SlugJumpSpeed
        {
            get { return 6; }
        }

        public static float SlugMoveSpeed
        {
            get { return 2; }
        }

        public static int SceletonLives
        {
            get { return 1; }
        }

        public static float SceletonSpeed
        {
            get { return 3; }
        }
    }
}
