/*
 * Holds the data for one achievement: the progress count that unlocks it, its unlocked and claimed
 * flags, its reward, and an icon and display texts hidden from the Inspector. AchievementEventArg
 * carries one such achievement with an event.
 */
using System;
using UnityEngine;

namespace Common.Managers
{
	[Serializable]
	public class Achievement
	{
		[NonSerialized]
		[HideInInspector]
		public Sprite icon;
		public double countToUnlock;
		public bool isUnlocked;
		public bool isClaimed;
		[HideInInspector]
		public string titleTranslationKey;
		[HideInInspector]
		public string titleTranslationDefaultText;
		[HideInInspector]
		public string descriptionTranslationKey;
		[HideInInspector]
		public string descriptionTranslationDefaultText;
		[HideInInspector]
		public string gpgsAchievementId;
		public int rewardAmount;
	}

	[Serializable]
	public class AchievementEventArg : EventArgs
	{
		public readonly Achievement achievement;
		public AchievementEventArg(Achievement a)
		{
			achievement = a;
		}
	}
}
