/*
 * Draws a full-screen debug panel in immediate-mode GUI that drives the static SteamWrapper, with
 * achievement buttons named from MedalsManager.Medal values, stat buttons named from
 * SteamWrapper.Stats values, a leaderboard name and score field pair for a man column and a
 * monster column, and a reset button. Everything is rebuilt on each OnGUI call, so the four
 * text-field strings are the only state kept between calls. SteamWrapperHelper attaches and
 * destroys this component as its debug flag toggles.
 */
using UnityEngine;

public class SteamWrapperTester : MonoBehaviour 
{
	/// <summary>
	/// Starting text of the four fields; TextField returns the edited string, which is written back
	/// here each frame.
	/// </summary>
	string manMission = "Man Mission 1";
	string manScore = "1000";
	string monsterMission = "Monster Mission 1";
	string monsterScore = "1000";

	void OnGUI()
	{
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
	
		GUILayout.BeginArea(new Rect(25f, 25f, 175f, 300f));
		GUILayout.BeginVertical();
			// Medal indices 1 to 10; index 0 gets no button here or in the second medal column.
			for(int i = 1; i < 11; i++)
			{
				string medal = ((MedalsManager.Medal)i).ToString();

				if(GUILayout.Button(medal))
				{
					SteamWrapper.SetAchievement(medal);
				}
			}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect(225f, 25f, 175f, 300f));
		GUILayout.BeginVertical();
			// Stat indices 3 to 5, the range ShowManStats starts reading at.
			for(int i = 3; i < 6; i++)
			{
				string stat = ((SteamWrapper.Stats)i).ToString();

				if(GUILayout.Button(stat))
				{
					SteamWrapper.SetStat(stat);
				}
			}
			GUILayout.Space(15f);

			if(GUILayout.Button("Show Man Stats"))
			{
				SteamWrapper.ShowManStats();
			}

		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(425f, 25f, 175f, 300f));
		GUILayout.BeginVertical();
			// Using the Tab event here stops the text fields below from receiving it, so Tab is
			// never typed into them.
			if( Event.current.keyCode == KeyCode.Tab ||  Event.current.character == '\t')
			{
				Event.current.Use();
			} 
			// The final argument caps the typed length at 25 characters.
			manMission = GUI.TextField(new Rect(0, 0, 150, 20), manMission, 25);
			manScore = GUI.TextField(new Rect(0, 25, 150, 20), manScore, 25);
			if(GUI.Button(new Rect(0, 65, 150, 20), "Upload score"))
			{
				Debug.Log("Upload score: " + manScore + " to Leaderboard: " + manMission);
				// int.Parse throws FormatException on empty or non-numeric text and
				// OverflowException outside the int range, and in that case the upload call never
				// happens.
				SteamWrapper.UploadScoreToLeaderBoard(manMission, int.Parse(manScore));
			}
			if(GUI.Button(new Rect(0, 90, 150, 20), "Show scores"))
			{
				Debug.Log("Show scores: " + manMission);
				SteamWrapper.ShowLeaderBoardScores(manMission);
			}
		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(25f, 325f, 250f, 300f));
		GUILayout.BeginVertical();
			for(int i = 11; i < 21; i++)
			{
				string medal = ((MedalsManager.Medal)i).ToString();

				if(GUILayout.Button(medal))
				{
					SteamWrapper.SetAchievement(medal);
				}
			}
		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(300f, 325f, 150f, 300f));
		GUILayout.BeginVertical();
			// Stat indices 0 to 2, the low range ShowMonsterStats reads from.
			for(int i = 0; i < 3; i++)
			{
				string stat = ((SteamWrapper.Stats)i).ToString();

				if(GUILayout.Button(stat))
				{
					SteamWrapper.SetStat(stat);
				}
			}
		GUILayout.Space(15f);
			if(GUILayout.Button("Show Monster Stats"))
			{
				SteamWrapper.ShowMonsterStats();
			}
		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(475f, 325f, 150f, 300f));
		GUILayout.BeginVertical();
			if( Event.current.keyCode == KeyCode.Tab ||  Event.current.character == '\t')
			{
				Event.current.Use();
			} 
			monsterMission = GUI.TextField(new Rect(0, 0, 150, 20), monsterMission, 25);
			monsterScore = GUI.TextField(new Rect(0, 25, 150, 20), monsterScore, 25);
			if(GUI.Button(new Rect(0, 65, 150, 20), "Upload score"))
			{
				Debug.Log("Upload score: " + monsterScore + " to Leaderboard: " + monsterMission);
				SteamWrapper.UploadScoreToLeaderBoard(monsterMission, int.Parse(monsterScore));
			}
			if(GUI.Button(new Rect(0, 90, 150, 20), "Show scores"))
			{
				Debug.Log("Show scores: " + monsterMission);
				SteamWrapper.ShowLeaderBoardScores(monsterMission);
			}
		GUILayout.EndVertical();
		GUILayout.EndArea();

		// Centres a 150-pixel-wide button 45 pixels above the bottom edge: on a 1920-wide screen,
		// x is 960 - 75 = 885.
		GUILayout.BeginArea(new Rect((Screen.width * 0.5f) - (150*0.5f), Screen.height - 45, 150, 20));
		GUILayout.BeginVertical();
		if(GUILayout.Button("Reset all!!"))
		{
			SteamWrapper.ResetAllStats(true);
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
