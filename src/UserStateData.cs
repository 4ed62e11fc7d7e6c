/*
 * Player progress for one run: lives, score, level, accuracy, secrets, kills, and whether a level
 * is in progress. It can copy itself into a private snapshot and restore from it later. It also
 * converts to and from a fixed, ordered list of save entries with random filler values placed
 * between the real fields.
 */
using System.Collections.Generic;
using Assets.Scripts.IxradexFramework.FileSystem;
using IxradexFramework.Helpers;

public class UserStateData : FileManagedClass
{
    /// <summary>
    /// With one level, a CurrentLevelIndex of 1 or more already counts as a finished game.
    /// </summary>
    private const int TOTAL_LEVEL_COUNT = 1;

    public bool InLevel;
    public int Lives = LevelBalance.HeroStartLives;
	public bool HasHat;
    public int CurrentLevelIndex;
    public int Scores;
    public int ScoresForLive;
    public int EnemyTotalDied;
    public int AccuracyTotalFires, AccuracySuccess, AccuracyBad;
    public int SecretCollected, SecretCanCollectSoFar;

    /// <summary>
    /// Snapshot made by CreateClone; it is null before that and again after ResetClone.
    /// </summary>
    private UserStateData _clone;

    public UserStateData()
    {
        InLevel = false;
        Lives = LevelBalance.HeroStartLives;
        HasHat = false;
        CurrentLevelIndex = 0;
        Scores = 0;
        ScoresForLive = 0;
        EnemyTotalDied = 0;
        AccuracyTotalFires = AccuracySuccess = AccuracyBad = 0;
        SecretCollected = SecretCanCollectSoFar = 0;
    }

    public static UserStateData DefaultUser()
    {
        return new UserStateData();
    }

    /// <summary>
    /// Replaces any earlier snapshot with a copy of the current values.
    /// </summary>
    public void CreateClone()
    {
        _clone = new UserStateData();
        CloneData(this, _clone);
    }

    /// <summary>
    /// Does nothing when there is no snapshot. The snapshot is kept after use, so it can be
    /// restored more than once.
    /// </summary>
    public void RestoreFromClone()
    {
        if (_clone == null)
            return;

        CloneData(_clone, this);
    }

    public void ResetClone()
    {
        _clone = null;
    }

    public bool IsGameCompleted()
    {
        if (CurrentLevelIndex >= TOTAL_LEVEL_COUNT)
            return true;

        return false;
    }

    /// <summary>
    /// Copies every field one by one, so any new field must be added here or snapshots will not
    /// carry it.
    /// </summary>
    private void CloneData(UserStateData from, UserStateData to)
    {
        to.InLevel = from.InLevel;
        to.Lives = from.Lives;
        to.HasHat = from.HasHat;
        to.CurrentLevelIndex = from.CurrentLevelIndex;
        to.Scores = from.Scores;
        to.ScoresForLive = from.ScoresForLive;
        to.AccuracyTotalFires = from.AccuracyTotalFires;
        to.AccuracySuccess = from.AccuracySuccess;
        to.AccuracyBad = from.AccuracyBad;
        to.SecretCollected = from.SecretCollected;
        to.SecretCanCollectSoFar = from.SecretCanCollectSoFar;
        to.EnemyTotalDied = from.EnemyTotalDied;
    }

    /// <summary>
    /// Twenty entries in a fixed order. Random values sit at positions 0, 3, 6, 7, 11, 13, 16 and
    /// 17; the other positions hold Lives, Scores, ScoresForLive, CurrentLevelIndex, the three
    /// accuracy counters, HasHat, both secret counters, EnemyTotalDied and InLevel.
    /// </summary>
    public override List<FileManagerData> ConvertToSaveData()
    {
        List<FileManagerData> datas = new List<FileManagerData>();
        
        // The first entry is a random number; LoadFromSaveData reads it into a local and drops it.
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber(10,  98)));
        
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   Lives));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   Scores));
        datas.Add(new FileManagerData(FileManagerTypes.Single,  MathHelpers.GetRandomNumber(1.1983f,  3.1976f)));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   ScoresForLive));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   CurrentLevelIndex));

        datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber( 1, 3)));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber( 1, 3)));

        datas.Add(new FileManagerData(FileManagerTypes.Int32,   AccuracyTotalFires));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   AccuracySuccess));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   AccuracyBad));

        datas.Add(new FileManagerData(FileManagerTypes.Single,  MathHelpers.GetRandomNumber(0.2017f,  190.199f)));
        datas.Add(new FileManagerData(FileManagerTypes.Boolean, HasHat));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber(56, 89)));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   SecretCollected));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   SecretCanCollectSoFar));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber(56, 89)));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber(56, 89)));
        datas.Add(new FileManagerData(FileManagerTypes.Int32,   EnemyTotalDied));

        // InLevel is written last, and any field added after it must be read at the same position
        // in LoadFromSaveData.
        datas.Add(new FileManagerData(FileManagerTypes.Boolean, InLevel));
        
        return datas;
    }

    /// <summary>
    /// Reads purely by position, so order and types must match ConvertToSaveData exactly. A list
    /// shorter than twenty entries throws after the earlier fields have already been overwritten.
    /// </summary>
    public override void LoadFromSaveData(List<FileManagerData> datas)
    {
        int i = 0;
        int randomFiller1 = (int)datas[i++].DataValue;
        
        Lives = (int)datas[i++].DataValue;
        Scores = (int)datas[i++].DataValue;
        // Filler values are read into locals only to move the index forward.
        float randomFiller2 = (float)datas[i++].DataValue;
        ScoresForLive = (int)datas[i++].DataValue;
        CurrentLevelIndex = (int)datas[i++].DataValue;

        int randomFiller3 = (int)datas[i++].DataValue;
        int randomFiller4 = (int)datas[i++].DataValue;

        AccuracyTotalFires = (int)datas[i++].DataValue;
        AccuracySuccess = (int)datas[i++].DataValue;
        AccuracyBad = (int)datas[i++].DataValue;

        float randomFiller5 = (float)datas[i++].DataValue;

        HasHat = (bool)datas[i++].DataValue;
        int randomFiller6 = (int)datas[i++].DataValue;
        SecretCollected = (int)datas[i++].DataValue;
        SecretCanCollectSoFar = (int)datas[i++].DataValue;
        int randomFiller7 = (int)datas[i++].DataValue;
        int randomFiller8 = (int)datas[i++].DataValue;
        EnemyTotalDied = (int)datas[i++].DataValue;

        InLevel = (bool)datas[i++].DataValue;
    }
}
