using UnityEngine;

/// <summary>
/// Overview of the medals, one page per side: page 1 shows the man's medals (1-10), page 2 the
/// monster's (11-20). The select left and right buttons turn the page.
/// </summary>
public class MedalsOverviewPanel : MonoBehaviour
{
	public int currentPage = 1;
	/// <summary>One label per medal of a page, in medal order.</summary>
	public UILabel[] medalLabels;

	void OnEnable()
	{
		currentPage = 1;
	}

	/// <summary>
	/// The labels are refreshed every frame, so progress gained while the panel is open shows at
	/// once. Obtained medals are white, the others grey.
	/// </summary>
	void Update()
	{
		if (Scripts.inputManager.UISelectLeftButtonDown) currentPage = 1;
		if (Scripts.inputManager.UISelectRightButtonDown) currentPage = 2;

		for (int i = 0; i < medalLabels.Length; i++)
		{
			int medal = (currentPage - 1) * medalLabels.Length + i + 1;
			medalLabels[i].text = Scripts.medalsManager.GetMedalProgression(medal);
			medalLabels[i].color = Scripts.medalsManager.IsMedalObtained(medal) ? Color.white : Color.grey;
		}
	}
}
