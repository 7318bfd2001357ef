/*
 * Sets up a level-select button from saved progress in PlayerPrefs, keyed by levelToLoad plus a
 * suffix. Start shows the golden carrot if its flag is 1 and picks the locked or unlocked
 * material. An unlocked level then shows the star badge for its saved count, or the edge flash,
 * and sends a matching medal message to the main camera. A locked level hides every badge and
 * removes this component. Click passes the level's identifier, title and carrot flag to the main
 * camera.
 */
using System;

[Serializable]
public class LevelButton : UnityEngine.MonoBehaviour
{
	public string levelTitle; // Title of the level
	
	public string levelToLoad; // Level identifier, also used as the saved-progress key prefix
	
	public UnityEngine.Material lockedLevelMat; // "Locked" level material
	
	public UnityEngine.Material unlockedLevelMat; // "Unlocked" level material
	
	public UnityEngine.Renderer star1; // "1 Star" renderer
	
	public UnityEngine.Renderer star2; // "2 Star" renderer
	
	public UnityEngine.Renderer star3; // "3 Star" renderer
	
	public UnityEngine.Renderer goldenCarrot; // Golden carrot renderer
	
	public UnityEngine.Renderer flash; // Edge flash renderer
	
	public bool startUnlocked; // Is the level unlocked from the start?
	
	/// <summary>
	/// Kept as "1" or "0" so it fits the string array Click sends.
	/// </summary>
	private string carrotUnlocked; // Is the golden carrot collected on this level?
	
	public virtual void Start()
	{
		if (UnityEngine.PlayerPrefs.GetInt(this.levelToLoad + "GoldenCarrot") == 1)
		{
			this.goldenCarrot.enabled = true;
			this.carrotUnlocked = "1";
		}
		else
		{
			this.goldenCarrot.enabled = false;
			this.carrotUnlocked = "0";
		}
		// GetInt returns 0 for a missing key; 1 to 3 pick a star badge, and any other value shows
		// the flash instead.
		int stars = UnityEngine.PlayerPrefs.GetInt(this.levelToLoad + "Unlocked");
		// A key that exists but holds 0 still counts as unlocked.
		if (UnityEngine.PlayerPrefs.HasKey(this.levelToLoad + "Unlocked") || this.startUnlocked)
		{
			this.renderer.material = this.unlockedLevelMat;
			if (stars == 1)
			{
				this.star1.enabled = true;
				this.star2.enabled = false;
				this.star3.enabled = false;
				this.flash.enabled = false;
				UnityEngine.Camera.main.SendMessage("AddBronzeMedal");
			}
			else
			{
				if (stars == 2)
				{
					this.star1.enabled = false;
					this.star2.enabled = true;
					this.star3.enabled = false;
					this.flash.enabled = false;
					UnityEngine.Camera.main.SendMessage("AddSilverMedal");
				}
				else
				{
					if (stars == 3)
					{
						this.star1.enabled = false;
						this.star2.enabled = false;
						this.star3.enabled = true;
						this.flash.enabled = false;
						UnityEngine.Camera.main.SendMessage("AddGoldMedal");
					}
					else
					{
						this.star1.enabled = false;
						this.star2.enabled = false;
						this.star3.enabled = false;
						this.flash.enabled = true;
					}
				}
			}
		}
		else
		{
			this.star1.enabled = false;
			this.star2.enabled = false;
			this.star3.enabled = false;
			this.renderer.material = this.lockedLevelMat;
			this.flash.enabled = false;
			// Removes only this component; the object keeps its locked look.
			UnityEngine.Object.Destroy(this);
		}
	}
	
	public virtual void Click()
	{
		UnityEngine.Camera.main.SendMessage("ShowLevel", new string[]
		{
			this.levelToLoad, 
			this.levelTitle, 
			this.carrotUnlocked
		});
	}
}
