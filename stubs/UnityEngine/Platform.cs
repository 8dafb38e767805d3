// Stand-in for the Unity engine (a host that no registry serves): storage, resources, scenes, the
// platform and the ad service, kept in memory for the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Resources {
		/// <summary>The asset of a file under the build's Resources folder, or null.</summary>
		public static T Load<T>(string path) where T : Object, new() {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir) || !Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Any()) return null;
			return new T { name = Path.GetFileName(path) };
		}
	}

	public static class Application {
		public static bool isMobilePlatform;
		public static string openedURL;

		/// <summary>There is no browser: the URL is kept and logged.</summary>
		public static void OpenURL(string url) {
			openedURL = url;
			Debug.Log("OpenURL " + url);
		}
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
		public static int graphicsDeviceVendorID => 0;
		public static int graphicsDeviceID => 0;
		public static string deviceName => Environment.MachineName;
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) ? (int)v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) ? (string)v : defaultValue;

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static void SetString(string key, string value) {
			values[key] = value;
		}

		public static void Save() {
		}

		public static void DeleteAll() {
			values.Clear();
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string name) {
			foreach (GameObject g in Host.objects.Where(g => g.transform.parent == null && !g.kept).ToList()) g.destroy();
			Host.buildScene?.Invoke(name);
		}
	}
}

namespace UnityEngine.Advertisements {
	/// <summary>The ad service's stand-in: it counts the ads shown.</summary>
	public static class Advertisement {
		public static int shown;

		public static void Show() {
			shown++;
		}
	}
}

namespace UnityEngine.Purchasing {
}
