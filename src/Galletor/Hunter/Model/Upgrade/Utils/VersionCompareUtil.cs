/*
 * Turns dotted version strings into single numbers using fixed place weights and compares them, so
 * callers can tell whether one version is at least another.
 */
using System;

namespace Galletor.Hunter.Model.Upgrade.Utils
{
	public class VersionCompareUtil
	{
		public VersionCompareUtil(){
		}

		/// <summary>
		/// Returns true when compared is equal to or newer than comparer; for example, "1.2"
		/// against "1.2.0" gives true because both map to 1020000.
		/// </summary>
		public static bool compare(string compared,string comparer){
			bool AisBbB=true;
			long comparedValue=getLongFromVersion(compared);
			long comparerValue = getLongFromVersion(comparer);
			if (comparedValue<comparerValue) AisBbB=false;

			return AisBbB;

		}

		private static long getLongFromVersion(string value){
			if (string.IsNullOrEmpty(value))
				return 0;
			long result=0;
			string[] ss=value.Split('.');
			// Example: "1.2.3" gives 1000000+20000+300 = 1020300. Any part after the fourth gets
			// weight 0, and a null or empty string maps to 0.
			long[] weights={1000000,10000,100,1};
			for (int i = 0; i < ss.Length; i++) {
				long weight = i < weights.Length ? weights[i] : 0;
				result+= (long)Convert.ToInt32(ss[i]) * weight;
			}
			return result;
		}
		public static int getIntFromVerison(string value){
			return (int)getLongFromVersion(value);
		}
	}
}
