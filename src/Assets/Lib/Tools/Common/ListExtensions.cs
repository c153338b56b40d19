/*
 * Sorts a list in place by two keys through List.Sort.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Listの拡張メソッド
/// </summary>
public static class ListExtensions
{
	/// <summary>
	/// 1つ目のキーの昇順、同じなら2つ目のキーの昇順に並び替える
	/// </summary>
	public static void Sort<TSource, TResult>(this List<TSource> self, Func<TSource, TResult> selector1, Func<TSource, TResult> selector2) where TResult : IComparable
	{
		self.Sort((x, y) =>
		{
			int result = selector1(x).CompareTo(selector1(y));
			// The second key is read only when the first keys compare equal. List.Sort is not
			// stable, so items equal on both keys may change order.
			return result != 0 ? result : selector2(x).CompareTo(selector2(y));
		});
	}
}
