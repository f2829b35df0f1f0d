/*
 * Scales its transform's x and y by one of five inspector values chosen by SettingsManager's
 * UiScale setting. While enabled it reapplies the scale on data load, UI scale change and settings
 * reload, and applies it at once when data is already loaded.
 */
using UnityEngine;

public class UiScaler : MonoBehaviour
{
	public float CurrentScale
	{
		get
		{
			// Starts at scale2, so a setting outside 0 to 4, such as 7, gives 1.
			var currentScale = this.scale2;

			switch (SettingsManager.instance.UiScale)
			{
				case 0:
					currentScale = this.scale0;
					break;
				case 1:
					currentScale = this.scale1;
					break;
				case 2:
					currentScale = this.scale2;
					break;
				case 3:
					currentScale = this.scale3;
					break;
				case 4:
					currentScale = this.scale4;
					break;
			}

			return currentScale;
		}
	}

	public float scale0 = 0.75f;
	public float scale1 = 0.85f;
	public float scale2 = 1f;
	public float scale3 = 1.15f;
	public float scale4 = 1.25f;
	
	public Vector3 CurrentScaleVec3
	{
		get
		{
			return new Vector3(this.CurrentScale, this.CurrentScale, this.CurrentScale);
		}
	}

	void UpdateScale()
	{
		// Keeps the existing z, unlike CurrentScaleVec3, which scales all three axes.
		this.transform.localScale = new Vector3(this.CurrentScale, this.CurrentScale, this.transform.localScale.z);
	}

	private void OnEnable()
	{
		PlayerPrefsManager.OnDataLoaded += this.UpdateScale;
		// SettingsManager.instance must already exist when this component is enabled.
		SettingsManager.instance.OnUiScaleChanged += this.UpdateScale;
		SettingsManager.onSettingsReloaded += this.UpdateScale;

		if (PlayerPrefsManager.DataLoaded)
		{
			this.UpdateScale();
		}
	}

	private void OnDisable()
	{
		PlayerPrefsManager.OnDataLoaded -= this.UpdateScale;
		SettingsManager.instance.OnUiScaleChanged -= this.UpdateScale;
		SettingsManager.onSettingsReloaded -= this.UpdateScale;
	}
}
