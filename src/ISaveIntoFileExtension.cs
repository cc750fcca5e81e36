/*
 * Adds save, load and delete of an ISaveIntoFile's serializableData at a path the instance
 * supplies, using BinaryFormatter. Failures are logged rather than thrown.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
 
public static class ISaveIntoFileExtension
{

    public static void serialize(this ISaveIntoFile instance)
    {
		var filePath = instance.getFilePath ();
		if (filePath == null) {
			return;	
		}

	    UnityEngine.Debug.LogFormat("ISaveIntoFileExtension=> 正在序列化数据到本地文件:{0}", filePath);
	
	    // FileMode.Create truncates any existing file, so a serialize that fails partway leaves a
	    // partial or empty file.
	    var fileStream = new FileStream(filePath, FileMode.Create);
		BinaryFormatter formatter = new BinaryFormatter();
		try {
			formatter.Serialize(fileStream, instance.serializableData);
		} catch (SystemException e) {
			UnityEngine.Debug.LogError("ISaveIntoFileExtension=> Fail to serialize, reason:"+e.Message);
		}
		finally{
			fileStream.Close();
		}
    }

    public static void deserialize(this ISaveIntoFile instance)
    {
		var filePath = instance.getFilePath ();
        // A null, empty or missing path leaves serializableData untouched.
        if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
        {
            var fileStream = new FileStream(filePath, FileMode.Open);
			try {
				BinaryFormatter formatter = new BinaryFormatter();
				instance.serializableData = formatter.Deserialize(fileStream);
			} catch (SystemException e) {
				UnityEngine.Debug.LogError ("ISaveIntoFileExtension=> Fail to deserialize, reason:" + e.Message);
				// Closed before deletion so the open handle does not block File.Delete; the second
				// Close in finally has no further effect. The next load then finds no file.
				fileStream.Close ();
				deleteFile (instance);
			} finally {
				fileStream.Close ();
			}
        }
    }
	
	public static void deleteFile(this ISaveIntoFile instance){
		var filePath = instance.getFilePath();
		// File.Exists returns false for a null path, so in that case nothing happens.
		if (File.Exists(filePath)){
				File.Delete(filePath);
		}
	}
}
