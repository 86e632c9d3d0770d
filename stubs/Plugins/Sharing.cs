// Stand-in for the VoxelBusters native sharing plug-in: no share sheet; it keeps the last share and answers the callback as finished.
using VoxelBusters.NativePlugins;

public static class NPBinding
{
	public static readonly Sharing Sharing = new Sharing();
}

namespace VoxelBusters.NativePlugins
{
	public enum eShareOptions
	{
		MESSAGE,
		MAIL,
		FB,
		TWITTER,
		WHATSAPP
	}

	public enum eShareResult
	{
		CLOSED,
		COMPLETED
	}

	public class Sharing
	{
		public delegate void SharingCompletion(eShareResult result);

		// The last share, for tests to read.
		public static string lastMessage;
		public static string lastURL;
		public static string lastImagePath;
		public static eShareOptions[] lastExcludedOptions;
		public static int shareCount;

		public void ShareURL(string message, string url, eShareOptions[] excludedOptions, SharingCompletion onCompletion)
		{
			ShareURL(message, url, null, excludedOptions, onCompletion);
		}

		// The same share with an image attached (a file path or file URL).
		public void ShareURL(string message, string url, string imagePath, eShareOptions[] excludedOptions, SharingCompletion onCompletion)
		{
			lastMessage = message;
			lastURL = url;
			lastImagePath = imagePath;
			lastExcludedOptions = excludedOptions;
			shareCount++;
			if (onCompletion != null)
				onCompletion(eShareResult.COMPLETED);
		}
	}
}
