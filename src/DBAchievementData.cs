/*
 * Maps one achievement row of the SQLite database to fields and back. Fill copies a read row into
 * the fields, and the four query-part properties add this class's columns to the SQL pieces built
 * by DBDataAbstract. The column names, their @parameters and the reader indexes must stay in the
 * same order in all of them.
 */
using System;
using Mono.Data.Sqlite;

/// <summary>
/// The saved state of one achievement: its current stage, that stage's progress and status.
/// </summary>
[Serializable]
public class DBAchievementData : DBDataAbstract
{
    public string achievementGuid;
    public float progress;
    public AchievementStageStatus status;
    public int currentStageIndex;

    public DBAchievementData()
    {
    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);
        // This class's own columns start at reader index 2, so the table must keep them in this
        // order at indexes 2 to 5.
        achievementGuid = reader.GetString(2);
        progress = reader.GetFloat(3);
        status = (AchievementStageStatus)reader.GetInt32(4);
        currentStageIndex = reader.GetInt32(5);
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get { return base.ReadyToFillParamsStringQueryPart + "AchievementGuid = @achievementGuid, Progress = @progress, Status = @status, CurrentStageIndex = @currentStageIndex"; }
    }

    public override string UpdateParamsStringQueryPart
    {
        get { return ReadyToFillParamsStringQueryPart; }
    }

    public override string ParamsListStringQueryPart
    {
        get { return base.ParamsListStringQueryPart + " AchievementGuid, Progress, Status, CurrentStageIndex"; }
    }

    public override string ParamsFillListStringQueryPart
    {
        get { return base.ParamsFillListStringQueryPart + "@achievementGuid, @progress, @status, @currentStageIndex"; }
    }
}
