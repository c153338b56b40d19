/*
 * Reads, writes and checks files under Application.persistentDataPath, taking paths relative to
 * it. GetFullPath joins each relative path onto that root before any file call.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// データ保存領域(Application.persistentDataPath)のファイル操作. パスは保存領域からの相対パス.
/// </summary>
public static class FileUtil
{
	private static string GetFullPath(string path)
	{
		// Path.Combine returns the second argument unchanged when it is rooted, so an absolute
		// path escapes the data folder.
		return Path.Combine(Application.persistentDataPath, path);
	}

	/// <summary>
	/// 保存領域にファイルがあるか
	/// </summary>
	public static bool IsExistFileInDataPath(string path)
	{
		return File.Exists(GetFullPath(path));
	}

	/// <summary>
	/// 保存領域にフォルダを作る(既にあれば何もしない)
	/// </summary>
	public static void CreateSaveDir(string dirName)
	{
		Directory.CreateDirectory(GetFullPath(dirName));
	}

	/// <summary>
	/// 文字列をファイルに書き込む. フォルダがなければ作る.
	/// </summary>
	public static void WriteFileString(string path, string str)
	{
		string fullPath = GetFullPath(path);
		string dir = Path.GetDirectoryName(fullPath);
		// GetDirectoryName can return null or an empty string, so a folder is created only when
		// there is one; CreateDirectory does nothing if it already exists.
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllText(fullPath, str);
	}

	/// <summary>
	/// ファイルの文字列を読み込む. ファイルがなければnull.
	/// </summary>
	public static string ReadFileString(string path)
	{
		string fullPath = GetFullPath(path);
		if (!File.Exists(fullPath))
		{
			return null;
		}
		return File.ReadAllText(fullPath);
	}
}
