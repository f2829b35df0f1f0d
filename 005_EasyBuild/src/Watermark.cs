/*
 * Fills a child TextMeshPro label with the project name, version and build target from the runtime
 * config, and destroys itself in a player when that config is missing or turns the watermark off.
 * Each instance subscribes to the static forceValidate delegate on Start, so other code can
 * refresh every live label with one call.
 */
using UnityEngine;
using TMPro;
using System;

namespace EasyBuild
{
	[ExecuteInEditMode]
	public class Watermark : MonoBehaviour
	{
		TextMeshProUGUI waterMarkText;

		void Start()
		{
			forceValidate += ForceValidate;
			waterMarkText = GetComponentInChildren<TextMeshProUGUI>();
			RuntimeBuildConfig currentBuildParameters = RuntimeBuildConfig.GetInstance();
			if (!Application.isEditor)
			{
				if (currentBuildParameters == null || !currentBuildParameters.ShowWatermark)
				{
					// Removes the whole object, so no watermark text stays on screen.
					Destroy(gameObject);
				}
			}
		}
		public string customPart = "This is a pre-alpha version of <theGame>";

		private void OnValidate()
		{
			waterMarkText = GetComponentInChildren<TextMeshProUGUI>();
			RuntimeBuildConfig currentBuildParameters = RuntimeBuildConfig.GetInstance();
			if (currentBuildParameters)
			{
				// Blank BuildFor adds nothing, so the text then ends with the version and a
				// trailing space.
				string buildFor = string.IsNullOrWhiteSpace(currentBuildParameters.BuildFor) ? "" : "Build for: " + currentBuildParameters.BuildFor;
				waterMarkText.text = customPart.Replace("<theGame>", currentBuildParameters.ProjectName)
				
				+ "\nVersion: " + currentBuildParameters.Version + " " + buildFor;
				;
			}
		}

		public static Action forceValidate;
		public void ForceValidate()
		{
			OnValidate();
		}
		void Update()
		{
		}

		private void OnDestroy()
		{
			forceValidate -= ForceValidate;
		}
	}
}
