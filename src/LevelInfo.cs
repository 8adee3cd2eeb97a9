/*
 * Serializable per-level settings: name, attacker transforms, objective text, time limit and
 * earnings.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelInfo
{
    public string levelName;
	public Transform[] aiAttackers;
    [TextArea]
    public string levelObjective;
    public int levelTime;
    public int levelEarning;
}
