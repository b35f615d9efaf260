// Stand-in for the SocialWorker share plugin (namespace SWorker): prints what it would share.
using System;

namespace SWorker
{
	public static class SocialWorker
	{
		public static void CreateChooser(string message, string imagePath)
		{
			Console.WriteLine("CreateChooser " + message + " " + imagePath);
		}
	}
}
