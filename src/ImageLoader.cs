/*
 * Caches remote images on disk under the image cache path, named by Utils.md5Encrypt of the URL.
 * startLoading reads the cached file when present and downloads otherwise. saveImageToLocal writes
 * with the same naming, so a texture saved under a URL as its name is later found by startLoading.
 */
using System.Collections;
using UnityEngine;
using System;
using System.IO;

public class ImageLoader : MonoBehaviour
{
	
	public static ImageLoader sharedLoader ()
	{
	    return AppDelegate.current.GetComponent<ImageLoader>();
	}

	public void startLoading (string urlStr, Action<WWW> completion, Action downfail, bool isJpg)
	{
		string localFilePath = CommonInfo.imageCachePath () + Utils.md5Encrypt (urlStr);
		
		bool isFileExist = File.Exists (localFilePath);
		
		if (isFileExist == false) {
			StartCoroutine (this.downLoadImage (urlStr, completion, downfail, isJpg));	
		} else {
			StartCoroutine (this.loadLocalImage (urlStr, completion, downfail));	
		}
	}


	private IEnumerator downLoadImage (string urlStr, Action<WWW> completion, Action fail, bool isjpg)
	{
		WWW w = new WWW (urlStr);
		yield return w;
		// Uses the same path rule as startLoading, so the file written here is the one the next
		// call finds.
		string localFilePath = CommonInfo.imageCachePath () + Utils.md5Encrypt (urlStr);
		if (w.isDone && string.IsNullOrEmpty(w.error)) {
				
			byte[] bytes;
			if (isjpg) {
				// The texture is re-encoded in the format the caller chose, rather than saved as
				// the downloaded bytes.
				bytes = w.texture.EncodeToJPG ();
			} else {
				bytes = w.texture.EncodeToPNG ();
			}
			File.WriteAllBytes (localFilePath, bytes);
			completion (w);
		} else {

			if (fail != null) {
				fail ();	
			}
		}
	}

	public IEnumerator loadLocalImage (string urlStr, Action<WWW> completion, Action fail)
	{
		string localFilePath = CommonInfo.imageCachePath () + Utils.md5Encrypt (urlStr);
		string urlString = "file:///" + localFilePath;
		WWW www = new WWW (urlString);
		yield return www;
		if (www.isDone && string.IsNullOrEmpty(www.error)) {
			completion (www);	
		} else {
			if (fail != null) {
				fail ();	
			}
		}
	}
	
	public void saveImageToLocal (Texture2D texture, string name)
	{
		string localFilePath = CommonInfo.imageCachePath () + Utils.md5Encrypt (name);

		if (File.Exists (localFilePath)) {
			File.Delete (localFilePath);	
		}
		// Always encoded as JPG, whatever format the texture came from.
		byte[] bytes = texture.EncodeToJPG ();
		File.WriteAllBytes (localFilePath, bytes);
	}
}
