/*
 * Per-scene settings for music, the current Level, tutorial and energy modes and a leaderboard,
 * held as fields without logic.
 */
using UnityEngine;
using WowTools;

public class LevelSettings : SingletonMonobehaviour<LevelSettings>
{
    public AudioClip MusicClip;
    public int MusicStartPositionInSeconds = 0;

    public Level CurrentLevel;
    public bool IsTutorial;

    public bool EnergyEnabled = true;

    public LeaderboardId TimeAttackLeaderboard;
    
    void Start () 
	{
	}
}
