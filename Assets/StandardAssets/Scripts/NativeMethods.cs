using System.Runtime.InteropServices;
using UnityEngine;

public class NativeMethods
{
	[DllImport("__Internal")] private static extern string _getBundleId();

	/// <summary>
	/// Returns Bundle ID
	/// </summary>
	/// <returns>The bundle identifier.</returns>
	public static string GetBundleId() {
		string	bundleId = string.Empty;

		// The __Internal function exists only in a built player; editors return empty.
		if (!Application.isEditor) {
			bundleId = _getBundleId();
		}

		return bundleId;
	}
}
