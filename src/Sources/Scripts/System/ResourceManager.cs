using UnityEngine;
using System.IO;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// Thin wrapper over Unity's Resources loading (single, async and all assets) plus a file cache
/// under the app's temporary cache folder. SaveCache writes bytes to the tmp folder first and then
/// moves the file into cache, replacing any older file of the same name; CacheClear deletes the
/// whole cache folder. Both methods log file errors instead of throwing.
/// </summary>
public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
	public static string TemporaryPath
	{
		get
		{
			return Path.Combine(Application.temporaryCachePath, "tmp");
		}
	}
	
	public static string CachePath
	{
		get
		{
			return Path.Combine(Application.temporaryCachePath, "cache");
		}
	}

	public Object LoadResource(string name)
	{
		return LoadResource<Object>(name);
	}

	public T LoadResource<T>(string name) where T : Object
	{
		return Resources.Load<T>(name);
	}

	public ResourceRequest LoadResourceAsync(string name)
	{
		return LoadResourceAsync<Object>(name);
	}

	public ResourceRequest LoadResourceAsync<T>(string name) where T : Object
	{
		return Resources.LoadAsync<T>(name);
	}

	public Object[] LoadResourceAll(string name)
	{
		return LoadResourceAll<Object>(name);
	}

	public T[] LoadResourceAll<T>(string name) where T : Object
	{
		return Resources.LoadAll<T>(name);
	}

	public void SaveCache(string name, byte[] bytes)
	{
		try
		{
			var tmpFilePath = Path.Combine(ResourceManager.TemporaryPath, name);
			var filePath = Path.Combine(ResourceManager.CachePath, name);
			
			if (!Directory.Exists(ResourceManager.TemporaryPath))
			{
				Directory.CreateDirectory(ResourceManager.TemporaryPath);
			}

			if (!Directory.Exists(ResourceManager.CachePath))
			{
				Directory.CreateDirectory(ResourceManager.CachePath);
			}
			
			// Writing to the tmp path first means a failed write leaves any earlier cached file
			// untouched.
			File.WriteAllBytes(tmpFilePath, bytes);
			
			// The existing file is deleted first because File.Move throws when the destination
			// already exists.
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}

			File.Move(tmpFilePath, filePath);
			
			Debug.Log("resource save succeed! ( filePath=" + filePath + " )");
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void CacheClear()
	{	
		try
		{
			if (Directory.Exists(ResourceManager.CachePath))
			{
				// Deletes recursively; the tmp folder is left in place.
				Directory.Delete(ResourceManager.CachePath, true);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}
}
