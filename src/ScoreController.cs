using System.Collections.Generic;
using QFramework;

/// <summary>
/// Scores summed per step name; a step never scored reads as 0.
/// </summary>
public class ScoreController : Singleton<ScoreController>
{
    public Dictionary<string, float> scoreDict = new Dictionary<string, float>();

    private ScoreController()
    {
    }

    public void Add(string stepName, float score)
    {
        scoreDict[stepName] = Get(stepName) + score;
    }

    public float Get(string stepName)
    {
        return scoreDict.TryGetValue(stepName, out var score) ? score : 0;
    }
}
