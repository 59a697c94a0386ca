using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BookMenuSectionQuest_TodoListText : MonoBehaviour
{
	public QuestSaveData questSaveData { get; private set; }

	public void SetQuestSaveData(QuestSaveData questSaveData)
	{
		this.questSaveData = questSaveData;
		// Rows whose quest data cannot be resolved keep the prefab's text and checkbox state.
		QuestData questData = questSaveData.GetQuestData();
		if (questData)
		{
			this.label.text = questData.GetText();
			LayoutRebuilder.ForceRebuildLayoutImmediate(this.label.GetComponent<RectTransform>());
			LayoutRebuilder.ForceRebuildLayoutImmediate(base.GetComponent<RectTransform>());
			this.SetFullfilled(questData.CheckComplete(questSaveData.progress), false);
		}
	}

	public void SetFullfilled(bool fullfilled, bool anim = false)
	{
		if (fullfilled)
		{
			// The animation parameter picks the filling animation over the static filled state;
			// opening the book always uses the static one.
			if (anim)
			{
				this.checkBox.Play(this.checkBoxFilling);
			}
			else
			{
				this.checkBox.Play(this.checkBoxFilled);
			}
		}
		else
		{
			this.checkBox.Play(this.checkBoxEmpty);
		}
	}

	[SerializeField]
	private TextMeshProUGUI label;

	[SerializeField]
	private Image checkIcon;

	[SerializeField]
	private Animator checkBox;

	[SerializeField]
	private string checkBoxEmpty;

	[SerializeField]
	private string checkBoxFilled;

	[SerializeField]
	private string checkBoxFilling;
}
