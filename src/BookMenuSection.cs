using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base class for a page of the pause book; subclasses customise it through the Override hooks, and
/// the menu forwards input to UpdateDefault.
/// </summary>
public class BookMenuSection : MonoBehaviour
{
	protected BookMenuUI bookMenu;

	private bool hasInitialized;

	public CanvasGroup canvasGroup;

	public Sprite sectionIcon;

	/// <summary>
	/// Runs once, lazily on the first Open, so subclasses can build their content while the page is
	/// inactive.
	/// </summary>
	private void Init()
	{
		if (!this.hasInitialized)
		{
			this.hasInitialized = true;
			this.canvasGroup = base.GetComponent<CanvasGroup>();
			this.InitOverride();
		}
	}

	protected virtual void InitOverride()
	{
	}

	public void Open(BookMenuUI pauseMenu)
	{
		this.bookMenu = pauseMenu;
		this.Init();
		base.gameObject.SetActive(true);
		pauseMenu.HideBottomButtonLegends();
		this.OpenOverride();
		// The fade uses unscaled time, so it still runs while the game is paused with timeScale at
		// 0; any running fade is killed first so the alpha does not fight.
		this.canvasGroup.alpha = 0f;
		this.canvasGroup.DOKill(false);
		this.canvasGroup.DOFade(1f, 0.25f).SetUpdate(true);
	}

	protected virtual void OpenOverride()
	{
	}

	public void Close()
	{
		this.CloseOverride();
		base.gameObject.SetActive(false);
	}

	protected virtual void CloseOverride()
	{
	}

	public virtual void UpdateDefault()
	{
	}
}
