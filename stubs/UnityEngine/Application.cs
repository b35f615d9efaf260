// Stand-in for Unity's Application, Debug, Random and ScreenCapture. The start sets platform, systemLanguage and
// persistentDataPath, and seeds Random.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string persistentDataPath = Path.GetTempPath();

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { Engine.quit = true; }
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Japanese = 22,
		Korean = 23,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
	}

	public static class Random
	{
		static System.Random _random = new System.Random();

		public static void InitState(int seed) { _random = new System.Random(seed); }

		// max exclusive
		public static int Range(int min, int max) { return (max <= min) ? min : min + _random.Next(max - min); }
		// max inclusive
		public static float Range(float min, float max) { return min + (float)(_random.Next(0x1000001) / (double)0x1000000) * (max - min); }
		public static float RandomRange(float min, float max) { return Range(min, max); }
	}

	public static class ScreenCapture
	{
		// a blank 1x1 PNG, under persistentDataPath when the name is relative (as on a phone)
		static readonly byte[] BLANK_PNG = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");

		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
			File.WriteAllBytes(path, BLANK_PNG);
		}
	}
}
