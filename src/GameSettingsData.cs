/*
 * Holds the tunable game values and fills them from a parsed JSON table by reflection: each public
 * field whose name is a key in the table is set from it. Lists of promo items and int arrays are
 * converted from the table's ArrayList. Any other value goes through Convert.ChangeType with the
 * invariant culture, so the device's locale does not affect the conversion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace ScriptableObjects
{
	/// <summary>
	/// The tunable game values that GameSettings loads (GameSettings.Data). Times are in seconds.
	/// </summary>
	public class GameSettingsData : JsonInterface
	{
		public int adRewardJuice;
		public int lifeRefillTime;
		public int chartboostAdGamesPlayedCount;
		public int chartboostAdSessionShow;
		public int chartboostAdTimeDelayAtStart;
		public int chartboostAdTimeInterval;
		public int saveMeFree;
		public int juiceOnStart;
		public int juiceOnSignIn;
		public int juiceOnShare;
		public int storeTimeout;
		public int showRateUsAfterGame;
		public int rateUsRewardJuice;
		public int likeUsRewardJuice;
		public bool pushTimerEnable;
		public int pushTimerHour;
		public int pushTimerMinute;
		public bool pushRewardEnable;
		public bool pushEnergyFullEnable;
		public int lifeNotificationCondition;
		/// <summary>
		/// These collections start empty, so a table without their key leaves an empty collection
		/// instead of null.
		/// </summary>
		public List<PromoItemData> promo = new List<PromoItemData>();
		public float powerUpMineDelay;
		public int[] connectFbLevel = new int[0];
		public int[] chapterGateStarsUnlock = new int[0];

		/// <summary>
		/// Each key is a field's name; a key the table lacks leaves its field unchanged.
		/// </summary>
		public override void FromJson(Hashtable json)
		{
			foreach (FieldInfo field in GetType().GetFields()) {
				if (!json.Contains(field.Name))
					continue;
				object value = json[field.Name];
				// Any other list or array type would reach Convert.ChangeType, which cannot build
				// it.
				if (field.FieldType == typeof(List<PromoItemData>))
					value = ((ArrayList)value).toList<PromoItemData>();
				else if (field.FieldType == typeof(int[]))
					value = ((ArrayList)value).asList<int>().ToArray();
				else
					value = Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture);
				field.SetValue(this, value);
			}
		}
	}
}
