/*
 * Saves and loads single objects as BinaryFormatter files under Application.persistentDataPath.
 */
using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class CacheUtil
{
	public CacheUtil ()
	{
	}

	/// <summary>
	/// Returns default(T) when the file is missing or cannot be read or cast, so a null or zero
	/// result cannot tell absence from failure.
	/// </summary>
	public static T Load<T>(string fileName)
	{
		T value = default(T);
		string path = GetPath (fileName);
		FileInfo infos = new FileInfo (path);
		if(infos.Exists)
		{
			try
			{
				using (FileStream fs = File.Open (path, FileMode.Open, FileAccess.Read))
				{
					BinaryFormatter bf = new BinaryFormatter();
					value = (T)bf.Deserialize(fs);
				}
			}
			catch(Exception)
			{

			}
		}
		return value;
	}

	public static bool Save<T>(T value, string fileName)
	{
		bool result = false;

		string path = GetPath (fileName);
		try
		{
            // fileName may include subfolders, so the parent directory is created first.
            string dirPath = Path.GetDirectoryName(path);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
			// FileMode.Create replaces any existing file. The result is true only if serialization
			// completes; any I/O or serialization error gives false.
			using (FileStream fs = File.Open (path, FileMode.Create, FileAccess.Write))
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(fs, value);
				result = true;
			}
		}
		catch(Exception)
		{

		}

		return result;
	}

    static string GetPath(string fileName)
    {
		return Path.Combine (Application.persistentDataPath, fileName);
    }
}
