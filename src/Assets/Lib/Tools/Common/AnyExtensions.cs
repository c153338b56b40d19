/*
 * Small extension helpers for wrapping a string in a rich-text color tag, changing only the alpha
 * of a UI graphic, and adding to a list only when the item is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 型を問わず使う拡張メソッド
/// </summary>
public static class AnyExtensions
{
	/// <summary>
	/// 文字列をリッチテキストの色タグで囲む
	/// </summary>
	public static string Color(this string str, Color color)
	{
		// Converting to Color32 gives bytes from 0 to 255, so each channel prints as two hex
		// digits; for example, opaque red gives #FF0000FF.
		Color32 c = color;
		return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", c.r, c.g, c.b, c.a, str);
	}

	/// <summary>
	/// 色はそのままで透明度だけ変える
	/// </summary>
	public static void SetAlpha(this Graphic graphic, float alpha)
	{
		Color color = graphic.color;
		color.a = alpha;
		graphic.color = color;
	}

	/// <summary>
	/// まだ入っていない時だけ追加する
	/// </summary>
	public static void AddWithoutOverlap<T>(this List<T> list, T item)
	{
		if (!list.Contains(item))
		{
			list.Add(item);
		}
	}
}
