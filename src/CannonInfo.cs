/*
 * Shows a cannon's max level, name and description in three labels. Refresh with a cannon stores
 * it; the parameterless Refresh, run by Start, redraws the stored cannon or does nothing while it
 * is null.
 */
using UnityEngine;

public class CannonInfo : MonoBehaviour {
	
	public UILabel maxLevelLabel;
	public UILabel cannonNameLabel;
	public UILabel descriptionLabel;

	private Cannon cannon;

	void Start () {
		Refresh();
	}

	void Update () {
	}

	public void Refresh() {
		Refresh (cannon);
	}

	public void Refresh (Cannon cannon)
	{
		if (cannon == null) {
			return;
		}
		this.cannon = cannon;
		maxLevelLabel.text = "LV." + cannon.MaxLevel;
		cannonNameLabel.text = cannon.Name;
		descriptionLabel.text = cannon.Description;
	}

	public Cannon Cannon
	{
		get {
			return cannon;
		}
		set {
			cannon = value;
		}
	}
}
