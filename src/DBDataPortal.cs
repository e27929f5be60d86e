/*
 * Holds three string arrays for a record built with the current level, adding no row-reading or
 * query overrides.
 */
using Mono.Data.Sqlite;
using System;

using UnityEngine;

[System.Serializable]
public class DBDataPortal : DBDataAbstract
{
    public string[] COLLECTED_PARTS_PARAM_ID;
    public string[] PARTS_IN_BAG_PARAM_ID;
    public string[] CREATED_PARTS_PARAM_ID;

    public DBDataPortal()
        : base(LevelController.currentLevel)
	{
	}
}
