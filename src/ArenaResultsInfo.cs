/*
 * One arena run's waves cleared, time in seconds and score. It is serializable, and every field
 * defaults to zero.
 */
using UnityEngine;

[System.Serializable]
public class ArenaResultsInfo
{
	public int wavesCleared;
	public int timeAccumulated;
	public int score;

	public ArenaResultsInfo( int wavesCleared = 0, int timeAccumulated = 0, int score = 0 )
	{
		this.wavesCleared = wavesCleared;
		this.timeAccumulated = timeAccumulated;
		this.score = score;
	}
}
