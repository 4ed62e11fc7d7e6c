/*
 * Game-over story screen that runs the base Start and then shows the saved total score.
 */
using UnityEngine;
using UnityEngine.UI;
using IxradexFramework.Helpers;

public class StoryGameOverController : StoryController
{
    public Text TextTotalScores;

    public override void Start()
	{
        base.Start();

        TextTotalScores.text = DrakeLife.UserState.Scores.ToString();
    }
}
