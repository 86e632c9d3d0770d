/*
 * Provides a scene-persistent sharing helper that sends a localized message, a store URL and an
 * image from StreamingAssets to the native share sheet. It also lists StreamingAssets files for
 * debugging.
 */
using UnityEngine;
using System.IO;

public class ShareManager : MonoBehaviour {

	public static ShareManager instance;


	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this);
		instance = this;
	}

	public void ListFiles(){
		Debug.Log("ListFiles - start");

		DirectoryInfo d = new DirectoryInfo(Application.streamingAssetsPath);

		FileInfo[] infosFiles = d.GetFiles("*.*");
		foreach(FileInfo info in infosFiles){
			Debug.Log(string.Format("size: {0} , file: {1}", info.Length, info.FullName));
		}

		Debug.Log("ListFiles - end");
	}


	public void ShowShare(){
		string url = Constants.URL_IOS;

		string imgUrl = "file://" + Application.streamingAssetsPath + "/dd_img.jpeg";

		Share(Localization.Get("STR_SHARE_MESSAGE"), url, imgUrl);
	}
	 
	 public void Share(string message, string url = null, string filePath = null){
		NPBinding.Sharing.ShareURL(message, url, filePath, new VoxelBusters.NativePlugins.eShareOptions[1], null);
	}
}
