// Stand-in for the Android device behind the engine's Java bridge: the activity's package manager
// over a list of installed packages, empty unless a caller adds one.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static List<string> installedPackages = new List<string>();

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(); }

		/// <summary>getLaunchIntentForPackage gives null for a package that isn't installed.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "getLaunchIntentForPackage" && !installedPackages.Contains((string)args[0]))
				return default(T);
			return (T)(object)new AndroidJavaObject();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
